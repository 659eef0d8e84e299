using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A dialog file saved by the dialog editor, as JSON:
/// {"type": "Quest", "dialog": {"lines": [...]}, "complete": [{"lines": [...]}, ...],
/// "incomplete": [{"lines": [...]}, ...]}. Only quest files use "complete" and "incomplete", one
/// conversation per quest part.
/// </summary>
public class DialogEditorFile
{
	#region Constructors

	public DialogEditorFile(string fileData)
	{
		Hashtable data = Prime31.Json.decode(fileData).ToHashtable();

		dialogType = HandleData.StringToEnum(Dialog.DialogTypes.ChitChat, data.Get("type"));
		baseDialog = new DialogEditorConversation(data.GetHashtable("dialog"));

		if (dialogType == Dialog.DialogTypes.Quest)
		{
			AddConversations(completeDialogs, data.GetArrayList("complete"));
			AddConversations(incompleteDialogs, data.GetArrayList("incomplete"));

			// Every part has both branches; a missing one is an empty conversation.
			dialogParts = Mathf.Max(1, Mathf.Max(completeDialogs.Count, incompleteDialogs.Count));
			while (completeDialogs.Count < dialogParts) completeDialogs.Add(new DialogEditorConversation(new Hashtable()));
			while (incompleteDialogs.Count < dialogParts) incompleteDialogs.Add(new DialogEditorConversation(new Hashtable()));
		}
	}

	#endregion

	#region Fields

	private Dialog.DialogTypes dialogType;
	private int dialogParts = 1;
	private DialogEditorConversation baseDialog;
	private List<DialogEditorConversation> completeDialogs = new List<DialogEditorConversation>();
	private List<DialogEditorConversation> incompleteDialogs = new List<DialogEditorConversation>();

	#endregion

	#region Properties

	public Dialog.DialogTypes DialogType { get { return dialogType; } }

	/// <summary>
	/// The number of quest parts, at least one.
	/// </summary>
	public int DialogParts { get { return dialogParts; } }

	public DialogEditorConversation BaseDialog { get { return baseDialog; } }

	public List<DialogEditorConversation> CompleteDialogs { get { return completeDialogs; } }

	public List<DialogEditorConversation> IncompleteDialogs { get { return incompleteDialogs; } }

	#endregion

	private void AddConversations(List<DialogEditorConversation> conversations, ArrayList data)
	{
		foreach (object conversation in data)
		{
			conversations.Add(new DialogEditorConversation(conversation.ToHashtable()));
		}
	}
}
