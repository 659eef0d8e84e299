/*
 * Holds a case-insensitive regular expression together with a replacement string, kept as a pair.
 */
using System.Text.RegularExpressions;

public class Plural
{
	private Regex findPattern;
	private string replacePattern;
	
	public Plural (string _findPattern, string _replacePattern)
	{
		findPattern = new Regex(_findPattern, RegexOptions.IgnoreCase);
		replacePattern = _replacePattern;
	}
	
	public Regex FindPattern 
	{
		get {return findPattern;}
		set {findPattern = value;}
	}
	
	public string ReplacePattern 
	{
		get {return replacePattern;}
		set {replacePattern = value;}
	}
}
