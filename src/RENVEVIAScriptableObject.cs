/*
 * Base ScriptableObject carrying a serialized guid and file name hidden from the inspector, plus a
 * runtime assets folder and initialized flag.
 */
using UnityEngine;

public class RENVEVIAScriptableObject : ScriptableObject
{
   	
	[SerializeField, HideInInspector]
	private string guid;
	[SerializeField, HideInInspector]
	private string fileName;
	/// <summary>
	/// These fields are not serialized, so they return to their defaults whenever the asset is
	/// loaded again.
	/// </summary>
	protected bool initialized;
	protected string assetsFolder;
	
	public RENVEVIAScriptableObject()
	{
	}

	public string Guid
	{
		get
		{
			return guid;
		}
		set
		{
			guid = value;
		}
	}

	public string FileName
	{
		get
		{
			return fileName;
		}
	}

	public bool Initialized
	{
		get
		{
			return initialized;
		}
	}

	public virtual string Label
	{
		get
		{
			return fileName;
		}
	}
	
	public virtual string Path
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual void Initialize()
	{
		initialized = true;
	}

	/// <summary>
	/// The folder is stored before Initialize runs, so an override of Initialize already sees the
	/// new assetsFolder.
	/// </summary>
	public virtual void Initialize(string assetsFolder)
	{
		this.UpdateAssetsFolder(assetsFolder);
		this.Initialize();
	}

	protected virtual void UpdateAssetsFolder(string assetsFolder)
	{
		this.assetsFolder = assetsFolder;
	}

}
