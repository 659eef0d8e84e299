/*
 * Holds one dialog asset's id, theme and text, and parses it into linked DialogLine chains on the
 * first Load. Initialize reads JSON that decodes to a non-empty hashtable as a dialog editor file;
 * anything else goes through DialogDataConverter. The result is a list of conversation parts, each
 * a dictionary from DialogDataTypes to the first line of that conversation. Editor files fill the
 * Complete and Incomplete entries only for Quest dialogs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DialogData
{
    public enum DialogDataTypes { Dialog, Complete, Incomplete, Failed };

    #region Constructors

    /// <summary>
    /// A blank theme leaves the field at its default enum value; otherwise the name is parsed with
    /// Default as the fallback.
    /// </summary>
    public DialogData(string id, TextAsset textFile, string theme)
    {
        this.id = id;
        this.textFile = textFile;
        if (!string.IsNullOrEmpty(theme))
        {
            this.theme = HandleData.StringToEnum<ItemInformationData.Themes>(ItemInformationData.Themes.Default, theme);
        }

        textFileName = textFile.name;
    }

    #endregion

    #region Fields

    private string id = string.Empty;
    private string dialogTypeId = string.Empty;
    private List<Dictionary<DialogDataTypes, DialogLine>> conversations;
    private ItemInformationData.Themes theme;
    private string textFileName = string.Empty;

    private TextAsset textFile;
    private bool initialized = false;

    #endregion

    #region Properties

    public string Id { get { return id; } }

    public string DialogTypeId { get { return dialogTypeId; } }

    public List<Dictionary<DialogDataTypes, DialogLine>> Conversations { get { return conversations; } }

    public ItemInformationData.Themes Theme
    {
        get { return theme; }
        set { theme = value; }
    }

    public string TextFileName { get { return textFileName; } }

    #endregion

    #region Loading & Parsing

    public void Initialize()
    {
        // Starts with one part so index 0 exists before either parser runs.
        conversations = new List<Dictionary<DialogDataTypes, DialogLine>>() { new Dictionary<DialogDataTypes, DialogLine>() };

        var hashtable = Prime31.Json.decode(textFile.text).ToHashtable();
        if (hashtable.IsFilled())
        {
            HandleFile(textFile.text);
        }
        else
        {
            DialogDataConverter.Convert(conversations, textFile);
        }

        initialized = true;
    }

    /// <summary>
    /// Loads and returns a new dialog part.
    /// </summary>
    /// <returns>The newly loaded DialogLine.</returns>
    public DialogLine Load(DialogDataTypes type = DialogDataTypes.Dialog, int dialogIndex = 0)
    {
        // Builds the id from the data type name in upper case, with the one-based part number
        // appended for non-Dialog types. Complete at index 1 gives COMPLETE_2, while Dialog gives
        // DIALOG for any index.
        dialogTypeId = (string.Format("{0}{1}", type, type == DialogDataTypes.Dialog ? string.Empty : "_" + (dialogIndex + 1))).ToUpper();

        // Parsing runs only once, so later calls return the same line objects.
        if (!initialized)
        {
            Initialize();
        }

        // A type never added for that part makes the dictionary lookup throw, while a type added
        // with no lines returns null.
        return conversations[dialogIndex][type];
    }

    private void HandleFile(string fileData)
    {
        var dialogEditorFile = new DialogEditorFile(fileData);

        conversations.Update(dialogEditorFile.DialogParts);
        // The base dialog always goes in part 0.
        AddConversation(0, DialogDataTypes.Dialog, dialogEditorFile.BaseDialog);

        // If we are told to create a bigger dialog data, set up that bit like the base (It will only use it for quests).
        if (dialogEditorFile.DialogType == Dialog.DialogTypes.Quest)
        {
            // Each part gets its Complete and Incomplete conversation from the editor file's
            // arrays at the same index.
            for (int i = 0; i < dialogEditorFile.DialogParts; i++)
            {
                AddConversation(i, DialogDataTypes.Complete, dialogEditorFile.CompleteDialogs[i]);
                AddConversation(i, DialogDataTypes.Incomplete, dialogEditorFile.IncompleteDialogs[i]);
            }
        }
    }

    private void AddConversation(int index, DialogDataTypes dialogDataType, DialogEditorConversation conversation)
    {
        // A conversation with no lines is stored as null rather than left out.
        conversations[index].Add(dialogDataType, conversation.Lines.IsFilled() ? HandleConversation(conversation) : null);
    }

    private DialogLine HandleConversation(DialogEditorConversation conversation)
    {
        // Reading restarts at the first line because the same cursor drives all the recursive
        // builders below.
        conversation.CurrentLineReadIndex = 0;

        return AddDialogLine(conversation);
    }
    #endregion

    #region Whole Dialog Interpretation

    /// <summary>
    /// Builds the chain recursively. Each call consumes the current editor line, advances the
    /// cursor and links the rest as its next line. When IsLastLine, checked after advancing, is
    /// true, the line just read ends the chain as a plain line whatever its type. A Question first
    /// consumes its answers, and an unknown type is logged and becomes an empty line.
    /// </summary>
    private DialogLine AddDialogLine(DialogEditorConversation conversation)
    {
        var editorLine = conversation.CurrentLineRead;
        conversation.CurrentLineReadIndex++;

        // Make sure any lines break after the final line in a dialog
        if (!conversation.IsLastLine)
        {
            switch (editorLine.Type)
            {
                case DialogEditorLine.Types.Line:
                    return new DialogLine(editorLine.LineFormatted, AddDialogLine(conversation));

                case DialogEditorLine.Types.Question:
                    string question = editorLine.LineFormatted;
                    var answerLines = AddDialogQuestionLine(conversation);

                    // If the question last line, the answers have to be the last line of the dialog
                    if (!conversation.IsLastLine)
                    {
                        // Lines remaining after the answers become the question's next line.
                        return new DialogQuestionLine(question, answerLines, AddDialogLine(conversation));
                    }
                    else
                    {
                        return new DialogQuestionLine(question, answerLines);
                    }
                default:
                    Debug.LogError(string.Format("Incorrect line [id={0},type={1},file={2}]", editorLine.Id, editorLine.Type, textFile.name));
                    return new DialogLine(string.Empty, AddDialogLine(conversation));
            }
        }

        return new DialogLine(editorLine.LineFormatted);
    }

    /// <summary>
    /// Keeps reading Answer entries, each with its follow-up lines, until AddAnswer meets a
    /// non-answer entry or the cursor reaches the last line.
    /// </summary>
    private DialogAnswerLine[] AddDialogQuestionLine(DialogEditorConversation conversation)
    {
        var answerLines = new List<DialogAnswerLine>();

        bool reading = true;
        while (reading)
        {
            // If the last answer editorline is the last of the conversation it will break out of the loop
            var dialogAnswerLine = !conversation.IsLastLine ? AddAnswer(conversation) : null;
            if (dialogAnswerLine != null)
            {
                answerLines.Add(dialogAnswerLine);
            }
            else
            {
                reading = false;
            }
        }

        return answerLines.ToArray();
    }

    private DialogAnswerLine AddAnswer(DialogEditorConversation conversation)
    {
        var editorLine = conversation.CurrentLineRead;

        // If the line isn't an answer, it means no more answers are necessary
        if (editorLine.Type == DialogEditorLine.Types.Answer)
        {
            conversation.CurrentLineReadIndex++;

            var answerType = editorLine.AnswerType;
            // AddAnswerLine consumes any AnswerLine entries that follow and returns null when
            // there are none.
            var dialogAnswerLine = new DialogAnswerLine(editorLine.LineFormatted, AddAnswerLine(conversation));

            // Set the answer type after the construction to keep the constructor intact
            if (dialogAnswerLine != null)
            {
                dialogAnswerLine.AnswerType = answerType;
            }

            return dialogAnswerLine;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Links consecutive AnswerLine entries into a chain, stopping at the last line or at the first
    /// entry of another type. It returns null without advancing if the current entry is not an
    /// AnswerLine.
    /// </summary>
    private DialogLine AddAnswerLine(DialogEditorConversation conversation)
    {
        var editorLine = conversation.CurrentLineRead;
        if (editorLine.Type != DialogEditorLine.Types.AnswerLine)
        {
            return null;
        }

        conversation.CurrentLineReadIndex++;

        // If it's the last editorline, or the next editorline isn't an answer line means the dialog ends (there is only one)
        if (!conversation.IsLastLine && conversation.CurrentLineRead.Type == DialogEditorLine.Types.AnswerLine)
        {
            return new DialogLine(editorLine.LineFormatted, AddAnswerLine(conversation));
        }
        else
        {
            return new DialogLine(editorLine.LineFormatted);
        }
    }

    #endregion
}
