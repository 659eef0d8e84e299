using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// One line of a dialog, linked to the line that follows it. A line may start with emotion tags,
/// "{Player:Happy}" and "{NPC:Sad}" (names from Dialog.Emotions), which are taken off the text and
/// played when the line shows. ProcessLine fills the placeholders: "[npc]" with the speaking NPC's
/// name and "[NPCType]" with that NPC's name.
/// </summary>
public class DialogLine
{
	public enum DialogLineType { Line, Question, Answer };

	private static readonly Regex EmotionTag = new Regex(@"^\s*\{(Player|NPC):(\w+)\}", RegexOptions.IgnoreCase);

	#region Constructors

	public DialogLine(string _text, DialogLine _nextLine = null)
	{
		nextLine = _nextLine;
		rawText = ReadEmotions(_text ?? string.Empty);
		text = rawText;
	}

	#endregion

	#region Fields

	protected DialogLineType lineType = DialogLineType.Line;

	private string rawText;
	private string text;
	private string playerEmotion = string.Empty;
	private string npcEmotion = string.Empty;
	private DialogLine nextLine;

	#endregion

	#region Properties

	public DialogLineType LineType { get { return lineType; } }

	/// <summary>
	/// The text to show, without emotion tags; after ProcessLine with its placeholders filled.
	/// </summary>
	public string Text { get { return text; } }

	/// <summary>
	/// The text without NGUI colour and style markup either.
	/// </summary>
	public string CleanText { get { return NGUIText.StripSymbols(text); } }

	public DialogLine NextLine { get { return nextLine; } }

	/// <summary>
	/// The player's emotion animation for this line (lower case), or empty.
	/// </summary>
	public string PlayerEmotion { get { return playerEmotion; } }

	/// <summary>
	/// The NPC's emotion animation for this line (lower case), or empty.
	/// </summary>
	public string NPCEmotion { get { return npcEmotion; } }

	#endregion

	#region Processing

	/// <summary>
	/// Fills the placeholders of this line and all lines after it for the NPC that speaks. The text
	/// as written is kept, so the same lines can be processed again for another conversation.
	/// </summary>
	public virtual void ProcessLine(NPC npc)
	{
		text = rawText.Replace("[npc]", npc.LocalizedDisplayName).ProcessNPCs();

		if (nextLine != null)
		{
			nextLine.ProcessLine(npc);
		}
	}

	private string ReadEmotions(string line)
	{
		Match match = EmotionTag.Match(line);
		while (match.Success)
		{
			string emotion = match.Groups[2].Value.ToLower();
			if (match.Groups[1].Value.ToUpper() == "PLAYER")
			{
				playerEmotion = emotion;
			}
			else
			{
				npcEmotion = emotion;
			}

			line = line.Substring(match.Length);
			match = EmotionTag.Match(line);
		}

		return line.TrimStart();
	}

	#endregion
}
