using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads the older plain-text dialog files (those that are not dialog editor JSON). One entry a
/// line; empty lines and lines starting with "//" are skipped:
///   "#DIALOG", "#COMPLETE_1", "#INCOMPLETE_2", "#FAILED_1" start a part (the number is the quest
///     part, counting from one); lines before any header belong to #DIALOG,
///   "? text" is a question, "> text" or "> StartQuest: text" one of its answers (with its answer
///     type), ">> text" a line said after that answer, and any other line a plain line.
/// Emotion tags ("{Player:Happy}") stay in the text for DialogLine to read.
/// </summary>
public static class DialogDataConverter
{
	/// <summary>
	/// Adds each part of the file to the conversations, which grow to the highest quest part.
	/// </summary>
	public static void Convert(List<Dictionary<DialogData.DialogDataTypes, DialogLine>> conversations, TextAsset textFile)
	{
		DialogData.DialogDataTypes type = DialogData.DialogDataTypes.Dialog;
		int index = 0;
		List<object> lines = new List<object>();

		foreach (string fileLine in textFile.text.Split('\n'))
		{
			string line = fileLine.Trim();
			if (line.Length == 0 || line.StartsWith("//"))
			{
				continue;
			}

			if (line.StartsWith("#"))
			{
				AddConversation(conversations, type, index, lines);

				string[] header = line.Substring(1).Trim().Split('_');
				if (!Enum.TryParse(header[0], true, out type))
				{
					type = DialogData.DialogDataTypes.Dialog;
				}
				index = header.Length > 1 ? Mathf.Max(0, HandleData.StringToInt(1, header[1]) - 1) : 0;
				lines = new List<object>();
			}
			else
			{
				lines.Add(ReadLine(line));
			}
		}

		AddConversation(conversations, type, index, lines);
	}

	private static Dictionary<string, object> ReadLine(string line)
	{
		// In the shape a decoded editor file has, so DialogEditorLine reads both alike.
		Dictionary<string, object> data = new Dictionary<string, object>();
		DialogEditorLine.Types type = DialogEditorLine.Types.Line;

		if (line.StartsWith(">>"))
		{
			type = DialogEditorLine.Types.AnswerLine;
			line = line.Substring(2).Trim();
		}
		else if (line.StartsWith(">"))
		{
			type = DialogEditorLine.Types.Answer;
			line = line.Substring(1).Trim();

			int colon = line.IndexOf(':');
			if (colon > 0 && Enum.IsDefined(typeof(DialogAnswerLine.AnswerTypes), line.Substring(0, colon).Trim()))
			{
				data.Add("answerType", line.Substring(0, colon).Trim());
				line = line.Substring(colon + 1).Trim();
			}
		}
		else if (line.StartsWith("?"))
		{
			type = DialogEditorLine.Types.Question;
			line = line.Substring(1).Trim();
		}

		data.Add("type", type.ToString());
		data.Add("text", line);
		return data;
	}

	private static void AddConversation(List<Dictionary<DialogData.DialogDataTypes, DialogLine>> conversations, DialogData.DialogDataTypes type, int index, List<object> lines)
	{
		if (lines.Count == 0)
		{
			return;
		}

		if (conversations.Count <= index)
		{
			conversations.Update(index + 1);
		}

		DialogEditorConversation conversation = new DialogEditorConversation(new Hashtable() { { "lines", lines } });
		conversations[index][type] = ReadLines(conversation);
	}

	/// <summary>
	/// Links the lines from the read index on; a question takes the answers that follow it.
	/// </summary>
	private static DialogLine ReadLines(DialogEditorConversation conversation)
	{
		if (conversation.IsLastLine)
		{
			return null;
		}

		DialogEditorLine editorLine = conversation.CurrentLineRead;
		conversation.CurrentLineReadIndex++;

		if (editorLine.Type == DialogEditorLine.Types.Question)
		{
			List<DialogAnswerLine> answers = new List<DialogAnswerLine>();

			while (!conversation.IsLastLine && conversation.CurrentLineRead.Type == DialogEditorLine.Types.Answer)
			{
				DialogEditorLine answer = conversation.CurrentLineRead;
				conversation.CurrentLineReadIndex++;

				DialogAnswerLine answerLine = new DialogAnswerLine(answer.LineFormatted, ReadAnswerLines(conversation));
				answerLine.AnswerType = answer.AnswerType;
				answers.Add(answerLine);
			}

			return new DialogQuestionLine(editorLine.LineFormatted, answers.ToArray(), ReadLines(conversation));
		}

		// An answer without a question is said as a plain line.
		return new DialogLine(editorLine.LineFormatted, ReadLines(conversation));
	}

	private static DialogLine ReadAnswerLines(DialogEditorConversation conversation)
	{
		if (conversation.IsLastLine || conversation.CurrentLineRead.Type != DialogEditorLine.Types.AnswerLine)
		{
			return null;
		}

		DialogEditorLine editorLine = conversation.CurrentLineRead;
		conversation.CurrentLineReadIndex++;

		return new DialogLine(editorLine.LineFormatted, ReadAnswerLines(conversation));
	}
}
