/*
 * Serialized filter entry holding a word, returned lowercased, and whether it matches inside other
 * words or only as a whole word.
 */
using System;
using UnityEngine;

[Serializable]
public class FilteredWord : BaseClass 
{
	#region Member Variables
	[SerializeField]
	private string word = string.Empty;
	[SerializeField]
	private bool partialMatch = true;
	#endregion
	
	#region Member Properties
	public string Word { get { return word.ToLower(); } }

	public bool PartialMatch { get { return partialMatch; } }
	#endregion
}
