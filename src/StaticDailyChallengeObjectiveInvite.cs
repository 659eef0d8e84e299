/// <summary>
/// Friend-invite objective, offered only when the base allows it, the build profile has Facebook
/// active and the player is logged in. Viewing opens the invite popup.
/// </summary>
public class StaticDailyChallengeObjectiveInvite : StaticDailyChallengeObjective {

    public StaticDailyChallengeObjectiveInvite() {
    }

    public override bool IsAvailable {
        get {
            return base.IsAvailable && BuildProfile.Instance.FacebookActive && Manager<FacebookManager>.Instance.IsLoggedIn;
        }
    }

    public override bool CanBeViewed {
        get {
            return true;
        }
    }

    public override void HandleView() {
        ((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup")).UpdateInviteInformation(false);
        // The popup's invite information is refreshed first, and the popup is then shown with no
        // transition.
        Manager<MenuManager>.Instance.Set<Popup>("FacebookInviteFriendsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
    }
}
