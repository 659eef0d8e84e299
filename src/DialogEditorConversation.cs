using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The lines of one conversation in a dialog editor file ({"lines": [...]}), with the read index
/// that DialogData moves through them while it links them up.
/// </summary>
public class DialogEditorConversation
{
	#region Constructors

	public DialogEditorConversation(Hashtable data)
	{
		foreach (object line in data.GetArrayList("lines"))
		{
			lines.Add(new DialogEditorLine(line.ToHashtable()));
		}
	}

	#endregion

	#region Fields

	private List<DialogEditorLine> lines = new List<DialogEditorLine>();
	private int currentLineReadIndex = 0;

	#endregion

	#region Properties

	public List<DialogEditorLine> Lines { get { return lines; } }

	public int CurrentLineReadIndex
	{
		get { return currentLineReadIndex; }
		set { currentLineReadIndex = value; }
	}

	public DialogEditorLine CurrentLineRead { get { return lines[currentLineReadIndex]; } }

	/// <summary>
	/// True once the read index has passed the last line, i.e. the line just read was the last.
	/// </summary>
	public bool IsLastLine { get { return currentLineReadIndex >= lines.Count; } }

	#endregion
}
