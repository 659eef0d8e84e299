/*
 * Shows one chat message using one of two child layouts, "User" or "Player", each a
 * ChatMessageFieldInformation. InitializeBase must run first: it registers both layouts in the
 * content map. UpdateInformation then hides both and fills the one that matches the message's
 * IsPlayer flag. IsVisible asks that same layout whether its bubble lies inside a scroll view.
 */
using System.Collections.Generic;

public class ChatMessageField : UIObject
{
    private ChatMessage chatMessage;

    private Dictionary<string, ChatMessageFieldInformation> content = new Dictionary<string, ChatMessageFieldInformation>();
    public Dictionary<string, ChatMessageFieldInformation> Content
    {
        get
        {
            return content;
        }
    }

    public override void InitializeBase()
    {
        base.InitializeBase();
        AddContent("User");
        AddContent("Player");
    }

    private void AddContent(string id)
    {
        // Dictionary.Add throws on a duplicate key, so InitializeBase may run only once per
        // instance.
        content.Add(id, CachedTransform.FindChild(id).GetComponent<ChatMessageFieldInformation>());
        content[id].InitializeBase();
    }

    private void DisableContent()
    {
        foreach (UIObject u in content.Values)
        {
            u.Disable();
        }
    }

    public void UpdateInformation(ChatMessage chatMessage)
    {
        // Stored so that IsVisible can later pick the same layout that was filled here.
        this.chatMessage = chatMessage;

        DisableContent();
        content[chatMessage.IsPlayer ? "Player" : "User"].UpdateInformation(chatMessage);

        Enable();
    }

    public bool IsVisible(UIScrollView scrollView)
    {
        // Needs UpdateInformation to have run first, because chatMessage is only set there.
        return content[chatMessage.IsPlayer ? "Player" : "User"].IsVisible(scrollView);
    }
}
