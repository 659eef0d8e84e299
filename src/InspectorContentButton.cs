/*
 * A serializable record pairing a string id with an integer index and a background color, kept in
 * fields Unity can serialize and exposed through read-write properties.
 */
using UnityEngine;

[System.Serializable]
public class InspectorContentButton
{
	[SerializeField] 	private int index;
	[SerializeField]	private string id = string.Empty;
	[SerializeField]	private Color backgroundColor = Color.white;
	
	public InspectorContentButton (string _id, int _index){
		id = _id;
		index = _index;
	}

	public string ID
	{
		get { return id;}
		set { id = value;}
	}

	public int Index
	{
		get { return index; }
		set { index = value; }
	}

	public Color BackgroundColor 
	{
		get { return backgroundColor; }
		set { backgroundColor = value; }
	}
}
