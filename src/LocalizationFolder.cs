using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A folder of the localization tree: text files and subfolders, mirrored under
/// Data/Localization/&lt;language&gt; in Resources. The tree grows as files are asked for, and a
/// file added after a language was loaded is read from that language's folder at once.
/// </summary>
[Serializable]
public class LocalizationFolder {
	#region Member Variables
	[SerializeField]
	private string folderName = string.Empty;

	[SerializeField]
	private string spreadsheetId = string.Empty;

	[SerializeField]
	private List<LocalizationFolder> folders = new List<LocalizationFolder>();

	[SerializeField]
	private List<LocalizationFile> files = new List<LocalizationFile>();

	// The Resources path of the language last loaded into this folder; empty until then.
	private string loadedPath = string.Empty;
	#endregion

	#region Methods
	public LocalizationFolder(string _folderName) {
		folderName = _folderName;
	}

	/// <summary>
	/// Drops entries the editor left without a name, in the whole tree.
	/// </summary>
	public void Initialize() {
		folders.RemoveAll(f => f == null || string.IsNullOrEmpty(f.folderName));
		files.RemoveAll(f => f == null || string.IsNullOrEmpty(f.FileName));
		folders.ForEach(f => f.Initialize());
	}

	/// <summary>
	/// Returns the file under the folder path, creating the folders and the file where missing.
	/// </summary>
	public LocalizationFile AddLocalizationFile(List<string> _folders, string fileName) {
		LocalizationFolder folder = this;

		foreach(string name in _folders) {
			if(string.IsNullOrEmpty(name)) {
				continue;
			}

			LocalizationFolder subFolder = folder.folders.Find(f => f.folderName == name);
			if(subFolder == null) {
				subFolder = new LocalizationFolder(name);
				if(!string.IsNullOrEmpty(folder.loadedPath)) {
					subFolder.loadedPath = string.Format("{0}/{1}", folder.loadedPath, name);
				}
				folder.folders.Add(subFolder);
			}
			folder = subFolder;
		}

		LocalizationFile file = folder.files.Find(f => f.FileName == fileName);
		if(file == null) {
			file = new LocalizationFile(fileName);
			folder.files.Add(file);

			if(!string.IsNullOrEmpty(folder.loadedPath)) {
				file.UpdateLocalizationObjects(folder.loadedPath);
			}
		}

		return file;
	}

	/// <summary>
	/// Loads every file of the tree from the language folder at path.
	/// </summary>
	public void UpdateLocalizationObjects(string path) {
		loadedPath = path;
		files.ForEach(f => f.UpdateLocalizationObjects(path));
		folders.ForEach(f => f.UpdateLocalizationObjects(string.Format("{0}/{1}", path, f.folderName)));
	}

	/// <summary>
	/// A file asked for the first time is added to the tree and loaded, since the tree holds only
	/// the files used so far.
	/// </summary>
	public LocalizationFile FindLocalizationFile(List<string> _folders, string fileName) {
		return AddLocalizationFile(_folders, fileName);
	}

	/// <summary>
	/// The folder under the path, or null when the tree has none.
	/// </summary>
	public LocalizationFolder FindLocalizationFolder(List<string> _folders) {
		LocalizationFolder folder = this;

		foreach(string name in _folders) {
			if(string.IsNullOrEmpty(name)) {
				continue;
			}

			folder = folder.folders.Find(f => f.folderName == name);
			if(folder == null) {
				return null;
			}
		}

		return folder;
	}

	/// <summary>
	/// Sets result to the folder names leading to the folder filled from the spreadsheet, this
	/// folder's own name last; result stays as it is when no folder matches.
	/// </summary>
	public bool FindLocalizationFilePath(string _spreadsheetId, ref string[] result) {
		if(!string.IsNullOrEmpty(spreadsheetId) && spreadsheetId == _spreadsheetId) {
			result = new string[] { folderName };
			return true;
		}

		foreach(LocalizationFolder folder in folders) {
			string[] subResult = null;
			if(folder.FindLocalizationFilePath(_spreadsheetId, ref subResult)) {
				result = new string[subResult.Length + 1];
				result[0] = folderName;
				subResult.CopyTo(result, 1);
				return true;
			}
		}

		return false;
	}
	#endregion
}
