/*
 * Shows either the gem deposit options or the withdrawal view of the bank, choosing by the bank
 * system's CanStore flag each time the popup is enabled. InitializeBase caches child transforms
 * and records the starting pose of four bag icons. Initialize then places the fly target on the
 * credits button's gem icon and sets up one BankOption per banking option, so it relies on the
 * "DepositContent" entry added earlier. While a deposit is still locked, UpdateBankInfo polls
 * every half second until withdrawal becomes possible. Withdrawing plays the vault animation and
 * flies the bags one by one toward the target. Gems are retrieved either when the last bag shrinks
 * or when the popup is disabled mid-animation, and the opening flag is shared between those two
 * paths.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A popup for banking gems.
/// </summary>
public class BankPopup : Popup
{
    #region Fields

    /// <summary>
    /// These references come from cached children in InitializeBase, so they stay null until that
    /// method has run.
    /// </summary>
    private UILabel withdrawTimerLabel;
    private UILabel withdrawalInfoLabel;
    private Button withdrawalButton;

    /// <summary>
    /// True from OpenVault until the last bag arrives or Disable runs; it keeps the bag loop
    /// running and tells Disable whether gems still have to be retrieved.
    /// </summary>
    private bool opening = false;

    /// <summary>
    /// Parallel lists indexed 0 to 3 for BagIcon1 to BagIcon4: bags holds the live transforms and
    /// bagOrigins their poses captured in InitializeBase, which ResetBags restores.
    /// </summary>
    private List<OriginalTransform> bagOrigins = new List<OriginalTransform>();
    private List<Transform> bags = new List<Transform>();
    /// <summary>
    /// The bag currently flying; it becomes null once no bag with a y scale above 100 remains.
    /// </summary>
    private Transform animationTargetBag;
    /// <summary>
    /// Local-space destination of the bags; Initialize replaces this default with the Target
    /// child's local position.
    /// </summary>
    private Vector3 target = new Vector3( 800.0f , 700.0f , -22.0f );

    private LocalizedObject withdrawalTitleLocalizedObject;
    #endregion

    /// <summary>
    /// Set the LocalizedObjects.
    /// </summary>
    public override void InitializeBase()
    {
        base.InitializeBase();

        // Later lookups build on earlier keys (Profit from WithdrawalContent, Price from Profit,
        // BackgroundInactive from WithdrawButton), so these additions must keep their order.
        cachedTransforms.Add( "DepositContent" , cachedTransforms[ "PopupPanel" ].FindChild( "Content/DepositContent" ) );
        cachedTransforms.Add( "WithdrawalContent" , cachedTransforms[ "PopupPanel" ].FindChild( "Content/WithdrawalContent" ) );
        cachedTransforms.Add( "BankWithdrawTimeLabel" , cachedTransforms[ "WithdrawalContent" ].FindChild( "TimeContent/TimeLabel" ));
        cachedTransforms.Add( "Profit" , cachedTransforms[ "WithdrawalContent" ].FindChild("ProfitInfo/ProfitContent"));
        cachedTransforms.Add( "BankWithdrawInfoLabel" , cachedTransforms[ "Profit" ].FindChild( "Price" ));
        cachedTransforms.Add( "WithdrawButton" , cachedTransforms[ "WithdrawalContent" ].FindChild( "WithdrawButton" ));
        cachedTransforms.Add("ContinueButton", cachedTransforms["WithdrawalContent"].FindChild("ContinueButton"));
        cachedTransforms.Add("WithdrawalInactive",cachedTransforms["WithdrawButton"].FindChild("BackgroundInactive"));

        withdrawTimerLabel = cachedTransforms[ "BankWithdrawTimeLabel" ].GetComponent<UILabel>();
        withdrawalInfoLabel = cachedTransforms[ "BankWithdrawInfoLabel" ].GetComponent<UILabel>();
        withdrawalTitleLocalizedObject = cachedTransforms["WithdrawalContent"].FindChild("Text_Collect").GetComponent<LocalizedObject>();
        withdrawalButton = cachedTransforms[ "WithdrawButton" ].GetComponent<Button>();

        cachedTransforms.Add("BankVault", cachedTransforms["WithdrawalContent"].FindChild("Vault/Object"));
        cachedTransforms.Add("Clock", cachedTransforms["WithdrawalContent"].FindChild("TimeContent/Icon"));
        cachedTransforms.Add("WithdrawalTimeContent", cachedTransforms["WithdrawalContent"].FindChild("TimeContent"));
        cachedTransforms.Add("Bag1", cachedTransforms["WithdrawalContent"].FindChild("BagIcon1"));
        cachedTransforms.Add("Bag2", cachedTransforms["WithdrawalContent"].FindChild("BagIcon2"));
        cachedTransforms.Add("Bag3", cachedTransforms["WithdrawalContent"].FindChild("BagIcon3"));
        cachedTransforms.Add("Bag4", cachedTransforms["WithdrawalContent"].FindChild("BagIcon4"));
        cachedTransforms.Add("Target", cachedTransforms["WithdrawalContent"].FindChild("Target"));

        // Bag1 to Bag4 are added in order so that bags[i] and bagOrigins[i] always refer to the
        // same icon.
        for (int i = 1; i <= 4; i++)
        {
            bags.Add(cachedTransforms["Bag" + i]);
            bagOrigins.Add(new OriginalTransform(cachedTransforms["Bag" + i], true));
        }
    }

    /// <summary>
    /// Set up the BankOptions when the popup is initialized.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        // Target is moved onto the gem icon in world space and its local position is then read;
        // because Target and the bags share the WithdrawalContent parent, the bags can fly to that
        // point in local coordinates.
        cachedTransforms["Target"].position = Manager<MenuManager>.Instance.BaseObjects.CreditsButton.CachedTransform.FindChild("Content/Gems/Icon").position;
        target = cachedTransforms["Target"].localPosition;

        /// Initialize the BankOptions.
        for (int i = 0; i < Manager<GameManager>.Instance.BankSystem.BankingOptions.Count; i++)
        {
            // Option index 0 maps to the child BankOption1, index 1 to BankOption2 and so on, so
            // each banking option needs a matching child under DepositContent.
            var emptyName = "BankOption" + ( i + 1 );
            cachedTransforms.Add( emptyName , cachedTransforms[ "DepositContent" ].FindChild( emptyName ) );
            cachedTransforms[ emptyName ].GetComponent<BankOption>().Initialize( Manager<GameManager>.Instance.BankSystem.BankingOptions[ i ] );
        }
    }

    /// <summary>
    /// Enable the popup, and update the BankOptions if saving may be done.
    /// </summary>
    public override void Enable()
    {
        base.Enable();

        // Exactly one of the two panels is active: deposits while storing is allowed, the
        // withdrawal view otherwise.
        cachedTransforms[ "DepositContent" ].gameObject.SetActive( Manager<GameManager>.Instance.BankSystem.CanStore );
        cachedTransforms[ "WithdrawalContent" ].gameObject.SetActive( !Manager<GameManager>.Instance.BankSystem.CanStore );

        if (!Manager<GameManager>.Instance.BankSystem.CanStore)
        {
            // The profit row is re-centered after its text changes, because the label width
            // depends on the number.
            withdrawalInfoLabel.text = Manager<GameManager>.Instance.BankSystem.SelectedOption.Profit.ToString();
            cachedTransforms["Profit"].GetComponent<CenterContent>().Center();
            // A locked deposit gets the come-back text, a disabled button and the polling
            // coroutine to keep the timer current. A ready deposit gets the collect text and the
            // remaining time at once.
            if (!Manager<GameManager>.Instance.BankSystem.CanWithdraw)
            {
                withdrawalTitleLocalizedObject.UpdateLabel( "COME_BACK_MESSAGE" );
                SetWithdrawalButtonEnabled( false );
                StartCoroutine( "UpdateBankInfo" );
            }
            else
            {
                withdrawalTitleLocalizedObject.UpdateLabel( "COLLECT_MESSAGE" );
                withdrawTimerLabel.text = Manager<GameManager>.Instance.BankSystem.TimeRemaining;
                SetWithdrawalButtonEnabled( true );
            }
        }
        else
        {
            for (int i = 0; i < Manager<GameManager>.Instance.BankSystem.BankingOptions.Count; i++)
            {
                var name = "BankOption" + (i + 1);
                cachedTransforms[name].GetComponent<BankOption>().UpdateOption();
            }
        }
    }
    /// <summary>
    /// Enable or disable the withdrawal button.
    /// </summary>
    /// <param name="enabled">True if gem withdrawal is active, otherwise False</param>
    public void SetWithdrawalButtonEnabled( bool enabled )
    {
        // An enabled button is put in the Hover state. Either way the withdraw button is shown and
        // the continue button hidden, which undoes the swap made in WithdrawGems.
        withdrawalButton.UpdateState( enabled ? Button.States.Hover : Button.States.Disabled );
        cachedTransforms["WithdrawButton"].gameObject.SetActive(true);
        cachedTransforms["ContinueButton"].gameObject.SetActive(false);
    }

    public override void Disable()
    {
        // Both coroutines are started by name, which is what lets these string-based StopCoroutine
        // calls stop them.
        StopCoroutine( "UpdateBankInfo" );
        StopCoroutine("OpenVaultCoroutine");

        // If the popup closes mid-animation, the deposit is still paid out here. Clearing opening
        // keeps a later Disable from retrieving the gems again.
        if (opening && !Manager<GameManager>.Instance.BankSystem.CanStore)
        {
            Manager<GameManager>.Instance.BankSystem.RetrieveGems();
            opening = false;
        }

        // Rewind followed by Sample puts the vault back on its first frame right away instead of
        // at the next animation update.
        cachedTransforms["BankVault"].GetComponent<Animation>().Rewind();
        cachedTransforms["BankVault"].GetComponent<Animation>().Sample();
        base.Disable();
        ((DialogMenu)Manager<MenuManager>.Instance.Menus.Current).Dialog.SetDialog(Dialog.DialogTypes.Bank);
        ((DialogMenu)Manager<MenuManager>.Instance.Menus.Current).UpdateDialog(((DialogMenu)Manager<MenuManager>.Instance.Menus.Current).Dialog.CurrentLine);
        ResetBags();
    }

    /// <summary>
    /// Updates the withdrawl timer and check if new banking was selected.
    /// </summary>
    private IEnumerator UpdateBankInfo()
    {
        // The loop ends when storing becomes allowed again. It also ends when withdrawal becomes
        // possible, after switching to the collect text and enabling the button.
        var timeContent = cachedTransforms["WithdrawalTimeContent"].GetComponent<CenterContent>();
        while ( !Manager<GameManager>.Instance.BankSystem.CanStore )
        {
            if (Manager<GameManager>.Instance.BankSystem.CanWithdraw)
            {
                withdrawalTitleLocalizedObject.UpdateLabel( "COLLECT_MESSAGE" );
                SetWithdrawalButtonEnabled( true );
                yield break;
            }
            // The timer is refreshed only while a TimeEvent exists, and the time row is
            // re-centered to fit the new text.
            if ( Manager<GameManager>.Instance.BankSystem.TimeEvent != null )
            {
                withdrawTimerLabel.text = Manager<GameManager>.Instance.BankSystem.TimeRemaining;
                timeContent.Center();
            }
            // Not running per frame
            yield return new WaitForSeconds( 0.5f );
        }
    }

    public void OpenVault()
    {
        // The coroutine first reads opening only after its initial waits, so setting the flag
        // after StartCoroutine still takes effect in time.
        cachedTransforms["BankVault"].GetComponent<Animation>().Play();
        SetWithdrawalButtonEnabled(false);
        StartCoroutine("OpenVaultCoroutine");
        opening = true;
    }

    private IEnumerator OpenVaultCoroutine()
    {
        // Bags start moving half a second before the open clip ends; for example, a 2 s clip gives
        // a 1.5 s wait.
        yield return new WaitForSeconds(cachedTransforms["BankVault"].GetComponent<Animation>()["open"].length - 0.5f);
        animationTargetBag = bags[0];
        animationTargetBag.FindChild("GUISparkle").GetComponent<ParticleEmitter>().emit = true;
        yield return new WaitForSeconds( 0.2f );
        float distanceToTarget = (animationTargetBag.localPosition - target).sqrMagnitude;

        while (opening)
        {
            UpdateBag(animationTargetBag, distanceToTarget);

            // A y scale under 100 marks the current bag as arrived. It is hidden, its sparkle
            // stops, and the first bag still above 100 in list order is picked next.
            if (animationTargetBag.localScale.y < 100)
            {
                animationTargetBag.gameObject.SetActive(false);
                animationTargetBag.FindChild("GUISparkle").GetComponent<ParticleEmitter>().emit = false;
                animationTargetBag = bags.Find(t => t.localScale.y > 100);
                if (animationTargetBag != null)
                {
                    animationTargetBag.FindChild("GUISparkle").GetComponent<ParticleEmitter>().emit = true;
                    yield return new WaitForSeconds( 0.2f );
                }
                else
                {
                    // opening is cleared before the popup is set again, so a Disable run during
                    // that re-set does not retrieve the gems a second time.
                    opening = false;
                    Manager<GameManager>.Instance.BankSystem.RetrieveGems();
                    // With no deposit left the popup shows the deals again.
                    Manager<MenuManager>.Instance.Set<Popup>("BankPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                    yield break;
                }
            }
            // Waiting Time.deltaTime seconds paces the loop at about one step per frame.
            yield return new WaitForSeconds( Time.deltaTime );
        }
    }

    /// <summary>
    /// Attmept to withdraw gems.
    /// </summary>
    public void WithdrawGems()
    {
        // Nothing happens unless the deposit is ready. The button swap must come after OpenVault,
        // because OpenVault shows the withdraw button through SetWithdrawalButtonEnabled.
        if (Manager<GameManager>.Instance.BankSystem.CanWithdraw)
        {
            OpenVault();
            cachedTransforms["WithdrawButton"].gameObject.SetActive(false);
            cachedTransforms["ContinueButton"].gameObject.SetActive(true);
        }
    }

    private void ResetBags()
    {
        // The count of four matches the four bags collected in InitializeBase.
        for(int i = 0; i < 4; i++)
        {
            bagOrigins[i].RestoreLocal(bags[i]);
            bags[i].gameObject.SetActive(true);
            bags[i].FindChild("GUISparkle").GetComponent<ParticleEmitter>().emit = false;
        }
    }

    private void UpdateBag(Transform bag, float startDistance)
    {
        // velocity restarts at zero on every call, so each step moves the bag a
        // frame-time-dependent fraction of the remaining gap instead of building up speed.
        Vector3 velocity = Vector3.zero;

        bag.localPosition = Vector3.SmoothDamp(bag.localPosition, target, ref velocity,0.075f );
        float distanceToTarget = (bag.localPosition - target).sqrMagnitude;

        // Shrinking starts once the squared distance drops under 150000, about 387 units. The
        // scale goes from 629 at that edge down to 99 at the target; for example, 75000 gives 99 +
        // 0.5 × 530 = 364. It falls below 100 once the squared distance is under about 283, which
        // is the arrival check the coroutine uses. x is kept negative, so the icon stays mirrored.
        if (distanceToTarget < (150000.0f))
        {
            if (bag.localScale.y > 100)
            {
                Vector3 newScale = bag.localScale;
                float scaleUpdate = 99.0f + (distanceToTarget / (150000.0f)) * (629.0f - 99.0f);
                newScale.x = -scaleUpdate;
                newScale.y = scaleUpdate;
                newScale.z = scaleUpdate;
                bag.localScale = newScale;
            }
        }
    }
}
