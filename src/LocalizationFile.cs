/*
 * Loads one localization text asset from Resources into a key/value dictionary; the asset path is
 * the given folder plus the stored file name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class LocalizationFile {
	#region Member Variables
	[SerializeField]
	private string fileName = string.Empty;
	
	private Dictionary<string, string> objects = new Dictionary<string, string>();
	#endregion
	
	#region Member Properties
	public string FileName {
		get { return fileName; }
		set { fileName = value; }
	}

	public Dictionary<string, string> Objects { 
		get { return objects; } 
	}
	#endregion
	
	#region Methods
	public LocalizationFile (string _fileName) {
		fileName = _fileName;
	}

	public void UpdateLocalizationObjects (string path) {
		path = string.Format("{0}/{1}", path, fileName);
		TextAsset ta = Resources.Load(path) as TextAsset;
		
		// A missing asset keeps the previous dictionary. With folder "Localization" and file "en",
		// the asset loaded is "Localization/en".
		if (ta != null) {
			var br = new ByteReader(ta);
			objects = br.ReadDictionary();
		}
	}
	#endregion
}
