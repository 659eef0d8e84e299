/*
 * Fills one chat bubble with a sender name and message text, and resizes its background sprite to
 * fit the text. InitializeBase finds the three child widgets and records the padding between the
 * sprite and the label. UpdateInformation then reuses that padding for each message.
 */
using UnityEngine;

public class ChatMessageFieldInformation : UIObject
{
    private UILabel nameLabel;
    private UILabel messageLabel;
    private UISprite messageSprite;
    private int baseHeight;

    public override void InitializeBase()
    {
        base.InitializeBase();
        nameLabel = this.CachedTransform.FindChild("Name").GetComponent<UILabel>();
        messageLabel = this.CachedTransform.FindChild("Message").GetComponent<UILabel>();
        messageSprite = this.CachedTransform.FindChild("Background").GetComponent<UISprite>();
        // Padding is the sprite height minus the label's printed height, scaled into sprite space:
        // a sprite height of 100 with a 40-unit label at scale 1 gives a baseHeight of 60.
        baseHeight = messageSprite.height - Mathf.RoundToInt(messageLabel.printedSize.y / messageSprite.cachedTransform.localScale.y);
    }

    public void UpdateInformation(ChatMessage chatMessage)
    {
        nameLabel.text = chatMessage.Realname;
        messageLabel.text = chatMessage.Message;
        // Keeps the same padding for the new text: with a baseHeight of 60, a message printing 80
        // units tall makes the sprite 140.
        messageSprite.height = baseHeight + Mathf.RoundToInt(messageLabel.printedSize.y / messageSprite.cachedTransform.localScale.y);
        Enable();
    }

    public bool IsVisible(UIScrollView scrollView)
    {
        Vector3[] corners = messageSprite.worldCorners;
        // Passes all four world corners of the background sprite, so visibility is judged by the
        // whole bubble and not only by the label.
        return scrollView.panel.IsVisible(corners[0], corners[1], corners[2], corners[3]);
    }
}
