using System;

///
/// This is the data that stores open graph camera verbs and their past tense form. This is in its own file to ensure it is serializable without dependency hell.
///
[Serializable]
public class OpenGraphGrammarData
{
	public OpenGraph.GraphAction Action;
	public string PastTense;

	public OpenGraphGrammarData() { }
	/// <summary>
	/// The default past tense is just the lowercased action name, for example an action named Catch
	/// gives "catch".
	/// </summary>
	public OpenGraphGrammarData(OpenGraph.GraphAction action) { Action = action; PastTense = action.ToString().ToLower(); }
}
