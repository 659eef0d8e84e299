/*
 * A dialog line of type Answer that also records which AnswerTypes action choosing it stands for.
 * DialogData sets that type after construction.
 */
using UnityEngine;

public class DialogAnswerLine : DialogLine
{
    public enum AnswerTypes { Default, StartQuest, DeclineQuest, AdvanceQuest, ContinueQuest, CancelQuest, Deliver, Male, Female, CancelDelivery, ContinueReview, CancelReview };

    #region Constructors

    public DialogAnswerLine(string _text, DialogLine _nextLine)
        : base(_text, _nextLine)
    {
        lineType = DialogLineType.Answer;
    }

    #endregion

    #region Properties

    public AnswerTypes AnswerType
    {
        get { return answerType; }
        set { answerType = value; }
    }

    #endregion

    private AnswerTypes answerType;
}
