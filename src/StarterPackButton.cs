/*
 * Store button for a limited starter pack offer. It is hidden at start and shown only while a pack
 * is assigned. A coroutine switches its banner to a countdown once little time remains.
 */
using System.Collections;

public class StarterPackButton : UIObject
{
    [UnityEngine.SerializeField]
    private int showTimerLimit = 900;

    private StarterPack starterPack;
    public StarterPack StarterPack
    {
        get
        {
            return starterPack;
        }
    }

    private LocalizedObject timeLocalizedObject;

    public override void InitializeBase()
    {
        base.InitializeBase();
        timeLocalizedObject = CachedTransform.FindChild("LimitedOffer/Bar/Text").GetComponent<LocalizedObject>();

        Hide();
    }

    public void HandleFeedback()
    {
        if (gameObject.activeInHierarchy)
        {
            // Started by name, so that Disable can stop it by the same name.
            this.StartCoroutine("UpdateStarterPack");
        }
    }

    public override void Enable()
    {
        base.Enable();
        // Each Enable resets the banner to the offer text; the coroutine later replaces it with
        // the countdown.
        timeLocalizedObject.UpdateLabel("SPECIAL_OFFER");
    }

    public override void Disable()
    {
        base.Disable();
        this.StopCoroutine("UpdateStarterPack");
    }

    private IEnumerator UpdateStarterPack()
    {
        // Ends on its own once the pack is removed or expires, or the button leaves the hierarchy.
        // Until then the label refreshes every half second.
        while (starterPack != null && starterPack.IsActive && gameObject.activeInHierarchy)
        {
            if (starterPack.TimeEvent.TimeLeft <= showTimerLimit)
            {
                timeLocalizedObject.UpdateLabel("TIME_LEFT", starterPack.TimeEvent.TimeFormatted);
            }
            yield return new UnityEngine.WaitForSeconds(0.5f);
        }
    }

    public void UpdateStarterPack(StarterPack _starterPack)
    {
        // Reacts only when the pack changes: a new pack shows the button and starts the countdown,
        // and null hides it.
        if (starterPack != _starterPack)
        {
            starterPack = _starterPack;

            if (starterPack != null)
            {
                Enable();
                HandleFeedback();
            }
            else
            {
                Disable();
            }
        }
    }

    public void Open()
    {
        (Manager<MenuManager>.Instance.Get<Popup>("StarterPackPopup") as StarterPackPopup).StarterPack = starterPack;
        Manager<MenuManager>.Instance.Set<Popup>("StarterPackPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
    }
}
