using UnityEngine;
using System.Collections;

/// <summary>
/// One line as the dialog editor saves it:
/// {"id": "...", "type": "Line|Question|Answer|AnswerLine", "text": "...", "playerEmotion": "Happy",
/// "npcEmotion": "Sad", "answerType": "StartQuest"}; every key but "text" may be left out.
/// </summary>
public class DialogEditorLine
{
	/// <summary>
	/// Line: a plain line. Question: asks for the Answer lines that follow it. Answer: one answer;
	/// the AnswerLine lines after it are said when it is picked.
	/// </summary>
	public enum Types { Line, Question, Answer, AnswerLine };

	#region Constructors

	public DialogEditorLine(Hashtable data)
	{
		id = data.Get("id");
		type = HandleData.StringToEnum(Types.Line, data.Get("type"));
		text = data.Get("text");
		playerEmotion = data.Get("playerEmotion");
		npcEmotion = data.Get("npcEmotion");
		answerType = HandleData.StringToEnum(DialogAnswerLine.AnswerTypes.Default, data.Get("answerType"));
	}

	#endregion

	#region Fields

	private string id;
	private Types type;
	private string text;
	private string playerEmotion;
	private string npcEmotion;
	private DialogAnswerLine.AnswerTypes answerType;

	#endregion

	#region Properties

	public string Id { get { return id; } }

	public Types Type { get { return type; } }

	public DialogAnswerLine.AnswerTypes AnswerType { get { return answerType; } }

	/// <summary>
	/// The text with the emotions put in front as the tags DialogLine reads, e.g.
	/// "{Player:Happy}{NPC:Sad}Hello".
	/// </summary>
	public string LineFormatted
	{
		get
		{
			return (string.IsNullOrEmpty(playerEmotion) ? string.Empty : "{Player:" + playerEmotion + "}")
				+ (string.IsNullOrEmpty(npcEmotion) ? string.Empty : "{NPC:" + npcEmotion + "}")
				+ text;
		}
	}

	#endregion
}
