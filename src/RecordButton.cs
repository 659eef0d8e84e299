/*
 * A UI button that starts or stops gameplay recording through RecordManager and shows a start or
 * stop icon to match. InitializeBase must run first, because it caches both icon children that
 * UpdateRecordingVisibility toggles.
 */
using UnityEngine;
using Extend;

public class RecordButton : UIObject
{
    GameObject startRecordIcon;
    GameObject stopRecordIcon;
    
    public override void InitializeBase()
    {
        base.InitializeBase ();
        
        // FindChild returns null for a missing child, so a prefab without these exact child names
        // throws here.
        startRecordIcon = CachedTransform.FindChild("StartRecordIcon").gameObject;
        stopRecordIcon = CachedTransform.FindChild("StopRecordIcon").gameObject;
    }
    
    //////////////////////////
    // Visibility
    //////////////////////////
    public void UpdateVisibility(bool isEnabled)
    {
        if (isEnabled)
            Enable();
        else
            Disable();
    }
    
    public void UpdateRecordingVisibility()
    {
        // During an active tutorial chain the whole button is disabled and the icons are left as
        // they were.
        UpdateVisibility(!Manager<TutorialManager>.Instance.TutorialChainActive);
        
        if (Manager<TutorialManager>.Instance.TutorialChainActive)
            return;
        
        startRecordIcon.SetActive(!Manager<RecordManager>.Instance.IsRecording);
        stopRecordIcon.SetActive(Manager<RecordManager>.Instance.IsRecording);
    }
    
    public void ToggleRecording()
    {
        // Starting does not call StartRecording. It opens ShareFootagePopup, and only when that
        // popup is not already enabled.
        if (!Manager<RecordManager>.Instance.IsRecording)
        {
            if (!Manager<MenuManager>.Instance.Get<Popup>("ShareFootagePopup").Enabled)
                Manager<MenuManager>.Instance.Set<Popup>("ShareFootagePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide, MenuManager.EnableTypes.Enable, true);
        }
        else
        {
            // Stopping also opens the recorder's full view right away.
            Manager<RecordManager>.Instance.StopRecording();
            Manager<RecordManager>.Instance.ShowView();
        }
    }
}
