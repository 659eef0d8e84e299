/// <summary>
/// Switches between the in-game view and the world map menu. Each switch turns the game camera and
/// the tutorial arrow off or on to match.
/// </summary>
public class WorldMapButton : UIObject
{
    public void ZoomIn()
    {
        // The map opens only while the player is active.
        if (!Manager<GameManager>.Instance.Player.IsInactive)
        {
            Manager<MenuManager>.Instance.Set<Menu>("WorldMapMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
            Manager<GameManager>.Instance.CameraSystem.GameCamera.gameObject.SetActive(false);
            Manager<TutorialArrowManager>.Instance.HideArrow();
        }
    }

    public void ZoomOut()
    {
        // The camera is re-enabled before the in-game menu is set, so the menu opens over a live
        // view.
        Manager<GameManager>.Instance.CameraSystem.GameCamera.gameObject.SetActive(true);
        Manager<MenuManager>.Instance.Set<Menu>("InGameMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);

        if (Manager<DailyChallengeManager>.Instance.TargetFocused)
        {
            // After a daily challenge target was focused on the map, the inventory popup opens on
            // the progress tab next time, and the flag is cleared so this happens once.
            Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.ProgressTab;
            Manager<DailyChallengeManager>.Instance.TargetFocused = false;
        }
        Manager<TutorialArrowManager>.Instance.ShowArrow();
    }
}
