/*
 * Captures the current screen as a texture and passes it to the native share sheet, and logs a
 * share event. UpdateVisibility decides whether the button is shown at all.
 */
using UnityEngine;
using System.Collections;
public class ScreenshotButton : UIObject
{

    public void UpdateVisibility(bool isEnabled = true)
    {
        // The button is hidden while a tutorial chain is active and on FacebookCanvas builds, even
        // when isEnabled is true.
        if (isEnabled
            && !Manager<TutorialManager>.Instance.TutorialChainActive
            && BuildProfile.Instance.StoreVersion != BuildProfile.StoreType.FacebookCanvas)
        {
            Enable();
        }
        else
        {
            Disable();
        }

    }

    public void MakeScreenshot()
    {
        // The coroutine runs on GameManager, so the capture continues even if this button is
        // disabled meanwhile.
        Manager<GameManager>.Instance.StartCoroutine(ScreenshotRoutine());
    }

    private IEnumerator ScreenshotRoutine()
    {
        yield return Manager<GameManager>.Instance.StartCoroutine(ShareScreenshot());
    }

    private IEnumerator ShareScreenshot(bool hideUI = false)
    {
        if (hideUI)
        {
            Manager<MenuManager>.Instance.Menus.Current.gameObject.SetActive(false);
            Manager<MenuManager>.Instance.BaseObjects.gameObject.SetActive(false);
            Manager<MenuManager>.Instance.FloaterObjects.gameObject.SetActive(false);
        }
        // ReadPixels has to wait until rendering of the frame has finished, otherwise the capture
        // may be incomplete.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        // RGB24 with no mipmaps, sized to the full screen.
        Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
        image.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        // Apply uploads the pixels that were read, so the texture holds them before it is shared.
        image.Apply();

        // When hideUI is set, the menus come back right after the pixels are captured, so they are
        // hidden for a single frame only.
        if (hideUI)
        {
            Manager<MenuManager>.Instance.Menus.Current.gameObject.SetActive(true);
            Manager<MenuManager>.Instance.BaseObjects.gameObject.SetActive(true);
            Manager<MenuManager>.Instance.FloaterObjects.gameObject.SetActive(true);
        }

        Manager<NativeSocialManager>.Instance.Share(image);
        Manager<AnalyticsManager>.Instance.ShareActivity("ShareScreenshot");
        // The texture is destroyed right after sharing, so each capture releases its memory.
        DestroyImmediate(image);
    }
}
