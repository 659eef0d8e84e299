using UnityEngine;

/// <summary>
/// A line that asks the player to pick one of its answers; the dialog goes on with the picked
/// answer's lines and then with the line after the question.
/// </summary>
public class DialogQuestionLine : DialogLine
{
	#region Constructors

	public DialogQuestionLine(string _question, DialogAnswerLine[] _answers, DialogLine _nextLine = null)
		: base(_question, _nextLine)
	{
		lineType = DialogLineType.Question;
		answers = _answers;
	}

	#endregion

	#region Properties

	public DialogAnswerLine[] Answers { get { return answers; } }

	#endregion

	/// <summary>
	/// The answers and their lines are processed with the question.
	/// </summary>
	public override void ProcessLine(NPC npc)
	{
		foreach (DialogAnswerLine answer in answers)
		{
			answer.ProcessLine(npc);
		}

		base.ProcessLine(npc);
	}

	private DialogAnswerLine[] answers;
}
