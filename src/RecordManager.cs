/*
 * Drives gameplay video recording through the static Kamcord API and builds a title for each video
 * from what the player did. Initialize sets the capability flags, and InitializeKamcord then
 * spawns the Kamcord prefab, hooks its events and pushes the inspector settings. StartRecording
 * resets the timer, clears the collected story actions and starts UpdateLoop, which counts
 * unpaused time and stops the recording at MaximumVideoLength. StopRecording ends the coroutine
 * and names the video. AddRecordingAction collects named actions per story type, and
 * GetVideoTitleStory turns up to two types into a sentence. Most calls into Kamcord are skipped
 * while canRecord is false.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Linq;

using System.Collections.Generic;
using Extend;

public class RecordManager : Manager<RecordManager>
{
    ///音声をビデオに録音したい場合は、この設定を有効にする必要があります。
    ///注: あなたのゲームがUnityのMovieTextureを使用している場合、オーバーレイ音声は機能しません。
    [SerializeField]
    private bool _voiceOverlayEnabled = false;
    /// <summary>
    /// Read by InitializeKamcord only. Changing it afterwards updates the field and nothing else.
    /// </summary>
    public bool VoiceOverlayEnabled { get { return _voiceOverlayEnabled; } set { _voiceOverlayEnabled = value; } }

    /// <summary>
    ///人がKamcordのアクティビティフィードでゲームのアクティビティ/ビデオを見れるように、 FaceBookを使用してPlaySpanをFacebook Connectに接続します。
    /// このフィールドはコード内のKamcordインスタンス要素を置き換えます。つまり、実行時に値を変更できません。
    /// </summary>
    [SerializeField]private string facebookAppID = "";
    public string FacebookAppID
    {
        get
        {
            return facebookAppID;
        }
        set
        {
            facebookAppID = value;
        }
    }

    ///最大ビデオの長さ （秒単位）
    [SerializeField]
    private int maximumVideoLength = 600;
    /// <summary>
    /// UpdateLoop reads this every frame, so a change affects the automatic stop. The value given
    /// to Kamcord is the one pushed at initialization.
    /// </summary>
    public int MaximumVideoLength
    {
        get
        {
            return maximumVideoLength;
        }
        set
        {
            maximumVideoLength = value;
        }
    }

    /// <summary>
    /// タイムシフトを使用するとき、クリップボードにビデオをコピーするかどうか。 これはビューにタグを付けませんが、キャプチャされたビデオをFacebookやTwitterなどのソーシャルメディアウェブサイトから見ることができます。 
    /// FlushOnCopyがtrueの場合、Export呼び出しが成功したのちにタイムシフトバッファがビューにリンクされます。
    /// </summary>
    [SerializeField]
    private bool flushOnCopy = false;
    public bool FlushOnCopy
    {
        get
        {
            return flushOnCopy;
        }
    }
    ///キャプチャされたビデオのフレーム・ペア秒数
    [SerializeField]
    private int videoFPS = 30;
    /// <summary>
    /// Cast to uint and passed to Kamcord once, in InitializeKamcord.
    /// </summary>
    public int VideoFPS
    {
        get
        {
            return videoFPS;
        }
        set
        {
            videoFPS = value;
        }
    }
    ///記録検索でデバッグメッセージを表示するように設定するか
    [SerializeField]
    private bool debugMode = false;
    /// <summary>
    /// Checked at each logging call, so it can be toggled at run time.
    /// </summary>
    public bool DebugMode
    {
        get
        {
            return debugMode;
        }
        set
        {
            debugMode = value;
        }
    }

    /// <summary>
    /// Instantiated in InitializeKamcord. It must carry a Kamcord component, whose appName becomes
    /// the fallback video title.
    /// </summary>
    public UnityEngine.GameObject KamcordPrefab;
    /// <summary>
    /// Component of the first spawned prefab. It is used only for its appName.
    /// </summary>
    private Kamcord kamcord;

    /// <summary>
    /// Declaration order matters: titles list story types in this order and stop after two, so
    /// earlier members win a place in the title.
    /// </summary>
    public enum RecordingStoryType
    {
        VIP,
        Level,
        Upgrade,
        Unlock,
        StockMarket,
        CaughtFish,
        CaughtBug,
        Planting,
        Harvesting,
        Quest
    }

    [System.Serializable]
    public class RecordLengthInfo
    {
        public int RecordingLength;
    }
    [SerializeField]
    private List<RecordLengthInfo> recordLengthInfos = new List<RecordLengthInfo>();
    public List<RecordLengthInfo> RecordLengthInfos { get { return recordLengthInfos; } set { recordLengthInfos = value; } }
    /// <summary>
    /// Action names collected per story type during one recording. The list is cleared in
    /// StartRecording and read in StopRecording to build the title. The dictionary is sorted by
    /// enum value, so titles follow RecordingStoryType order.
    /// </summary>
    private readonly SortedDictionary<RecordingStoryType, List<string>> _storyNotifications = new SortedDictionary<RecordingStoryType, List<string>>();

    /// <summary>
    /// Unpaused seconds of the current or last recording. It is reset only in StartRecording, so
    /// after a stop it still holds the last length, which KamcordOnKamcordViewDidDisappear checks.
    /// </summary>
    private float recordingTime = 0f;
    private bool paused;

    /// <summary>
    /// Handle of the running UpdateLoop, or null when none runs. StartRecording starts a loop only
    /// when this is null, and StopRecording clears it.
    /// </summary>
    private Coroutine recordCoroutine;

    private bool isRecording;
    /// <summary>
    /// The public setter changes only the flag. Clearing it this way lets a running UpdateLoop
    /// leave its loop and call StopRecording itself on the next frame.
    /// </summary>
    public bool IsRecording
    {
        get
        {
            return isRecording;
        }
        set
        {
            isRecording = value;
        }
    }

    private bool canShare;
    public bool CanShare
    {
        get
        {
            // Sharing is also blocked while a tutorial chain is active.
            return canShare && !Manager<TutorialManager>.Instance.TutorialChainActive;
        }
    }

    private bool canRecord;
    public bool CanRecord
    {
        get
        {
            // All four conditions must hold. Inside this class, only the private canRecord gates
            // the Kamcord calls, without the tutorial or enabled checks.
            return canRecord && !Manager<TutorialManager>.Instance.TutorialChainActive && deviceSupported && Kamcord.IsEnabled();
        }
    }
    /// <summary>
    /// Only ever set to true, in InitializeBase.
    /// </summary>
    private bool deviceSupported;

    //////////////////////////////
    // Unity callbacks
    //////////////////////////////
    
    public override void Initialize ()
    {
        // Order matters: InitializeBase sets canRecord to true before InitializeKamcord reads it,
        // so InitializeKamcord takes the settings branch.
        base.Initialize ();
        
        InitializeBase();
        InitializeKamcord();
    }

    ///初期化
    private void InitializeBase()
    {
        deviceSupported = true;
        canShare = true;
        canRecord = true;
    }

    private void KamcordOnIsEnabledChanged(bool isEnabled)
    {
        // Kamcord's enabled state becomes canRecord. When Kamcord turns off, later Start, Stop,
        // Pause, Resume and ShowView calls skip Kamcord, while the timer and flags still run.
        canRecord = isEnabled;
        if (DebugMode) Debug.Log("Kamcord KamcordOnIsEnabledChanged: " + isEnabled);
    }
    
    //////////////////////////////
    // Starting Records
    //////////////////////////////
    public void StartRecording()
    {
        if (DebugMode) Debug.Log("StartRecording");
        
        // Without canRecord the rest still runs: the timer, IsRecording and the UI treat this as a
        // recording although Kamcord captures nothing.
        if (canRecord)
            Kamcord.StartRecording();

        paused = false;
        
        StopCoroutine("UpdateLoop");
        
        //update
        recordingTime = 0;
        IsRecording = true;
        // If a loop is already running, for example on a restart without a stop, it is kept and
        // simply continues with the reset timer.
        if (recordCoroutine == null)
        {
            recordCoroutine = StartCoroutine(UpdateLoop());
        }
        
        // Actions from the previous recording must not reach this video's title.
        _storyNotifications.Clear();

        Manager<MenuManager>.Instance.BaseObjects.UpdateRecording();
    }
    
    private IEnumerator UpdateLoop()
    {
        while (isRecording)
        {
            // While paused the timer is frozen, so the maximum length counts only unpaused play
            // time.
            if (paused)
                yield return null;
            else
            {
                recordingTime += Time.deltaTime;
                // Example: with maximumVideoLength 600 and about 0.033 s per frame at 30 fps, the
                // stop comes after about 18,000 unpaused frames, and the full view then opens.
                if (recordingTime >= maximumVideoLength)
                {
                    StopRecording();
                    ShowView();
                    yield break;
                }
                yield return null;
            }
        }
        
        // Reached only when IsRecording was cleared from outside, because StopRecording stops this
        // coroutine before the loop can see the flag change.
        StopRecording();
    }


    //////////////////////////////
    // Stopping Records
    //////////////////////////////
    
    public void StopRecording()
    {
        if (DebugMode) Debug.Log("StopRecording");

        if (canRecord)
        {
            Kamcord.StopRecording();
            // The title is set after stopping. It is the story sentence when any action was
            // recorded, and otherwise the app name of the spawned prefab's Kamcord component.
            Kamcord.SetVideoTitle(_storyNotifications.Count > 0 ? GetVideoTitleStory() : kamcord.appName);
        }

        paused = false;
        if (recordCoroutine != null)
            StopCoroutine(recordCoroutine);
        // Clearing the handle lets the next StartRecording launch a fresh UpdateLoop.
        recordCoroutine = null;
        //update
        IsRecording = false;
        
        // IsRecording is already false when this menu refresh runs.
        Manager<MenuManager>.Instance.BaseObjects.UpdateRecording();
    }

    //////////////////////////////
    // Pausing Records
    //////////////////////////////
    /// <summary>
    /// 現在の記録を一時停止する。 
    /// このメソッドは意図的なポーズであり、ユーザーが録画を再開する必要があることを意味します。 
    /// </summary>
    public void PauseRecording()
    {
        if (DebugMode) Debug.Log("PauseRecording");
        
        if (canRecord)
            Kamcord.Pause();
        // Only freezes the timer in UpdateLoop; IsRecording stays true.
        paused = true;
    }


    ////////////////////////////////
    // Resuming Records
    ////////////////////////////////


    /// <summary>
    ///  現在の録音を再開する。
    /// </summary>
    public void ResumeRecording()
    {
        if (DebugMode) Debug.Log("ResumeRecording");
        
        if (canRecord)
            Kamcord.Resume();
        paused = false;
    }

    //////////////////////////////
    // Showing Kamcord's view
    //////////////////////////////
    /// <summary>
    /// Kamcordのビューを表示する。watchViewOnlyがtrueの場合はウォッチビューのみを表示する。
    /// </summary>
    public void ShowView(bool watchViewOnly = false)
    {
        if (DebugMode) Debug.Log("ShowView");
        
        // Does nothing when canRecord is false, including right after UpdateLoop's automatic stop.
        if (canRecord)
        {
            if (watchViewOnly)
                Kamcord.ShowWatchView();
            else
                Kamcord.ShowView();
        }
    }

    private void KamcordOnKamcordViewDidDisappear()
    {
        // Returns early when the last recording ran under one second of unpaused time, e.g. 0.4 s.
        // This path is not gated by canRecord.
        if (recordingTime < 1) return;
        if (DebugMode) Debug.Log("View closed. Releasing old video by doing Start and Stop recording");
        Kamcord.StartRecording();
        Kamcord.StopRecording();
    }

    public void AddRecordingAction(RecordingStoryType storyType, object actionName = null)
    {
        List<string> notifications;
        // The first action of a type creates its entry even when actionName is null, so types such
        // as Level or VIP still reach the title without any names.
        if (!_storyNotifications.TryGetValue(storyType, out notifications))
        {
            var newList = new List<string>();
            if(actionName != null)
                newList.Add(actionName.ToString());
            _storyNotifications.Add(storyType, newList);
        }
        else
        {
            if(actionName != null)
                notifications.Add(actionName.ToString());
        }
    }

    public string GetVideoTitleStory()
    {
        string story = "I ";
        var stories = new List<string>();
        // The dictionary is already ordered by key, so this sort by enum value leaves the order
        // unchanged.
        var stories2 = _storyNotifications.ToList();
        
        // storyタイプ順に並べ替え
        stories2.Sort((firstPair, nextPair) =>{
            if (firstPair.Key < nextPair.Key)
                return -1;
            if (firstPair.Key > nextPair.Key)
                return 1;
            return 0;
        });
        
        foreach (var pair in stories2)
        {
            stories.Add(GetRecordingStory(pair.Key, pair.Value.ToArray()));
            // Only the first two story types, in enum order, are described.
            if (stories.Count >= 2)
                break;
        }
        
        story += String.Join(_storyNotifications.Count == 2 ? " and " : ", ", stories.ToArray());
        if (_storyNotifications.Count > 2)
            story += " and more!";
        return UppercaseFirst(story);
    }

    private string UppercaseFirst(string s)
    {
        if (string.IsNullOrEmpty(s))
            return string.Empty;
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    private string GetRecordingStory(RecordingStoryType storyType, params string[] objectNames)
    {
        // Counts how often each name occurs, e.g. trout, trout, carp gives trout 2 and carp 1.
        var words = new Dictionary<string, int>();
        foreach (var objectName in objectNames)
        {
            int objectCount;
            if (!words.TryGetValue(objectName, out objectCount))
                words.Add(objectName, 1);
            else
                words[objectName] = objectCount + 1;
        }
        string recordingText = null;
        // Only one or two distinct names are spelled out, as a count word plus the name, joined by
        // " and ". With zero, or three or more, distinct names, recordingText stays null and the
        // counted noun below is used instead.
        switch (words.Count)
        {
            case 1:
            case 2:
                recordingText = string.Empty;
                int index = 0;
                foreach (var keyValue in words)
                {
                    // Each count goes through the ToWord extension. The name is left unchanged, so
                    // no plural is added.
                    recordingText += string.Format("{0} {1}", keyValue.Value.ToWord(), keyValue.Key);
                    index++;
                    if (index < words.Count)
                        recordingText += " and ";
                }
                break;
        }
        switch (storyType)
        {
            case RecordingStoryType.Level:
                // Level and VIP ignore any names passed.
                return string.Format("leveled up");
            case RecordingStoryType.VIP:
                return string.Format("became a VIP");
            case RecordingStoryType.Upgrade:
                // The fallback counts all names, duplicates included, through objectNames.Length.
                return string.Format("upgraded {0}", recordingText ?? GetCorrectNoun("building", "buildings", objectNames.Length));
            case RecordingStoryType.Unlock:
                return string.Format("unlocked {0}", recordingText ?? GetCorrectNoun("quest", "quests", objectNames.Length));
            case RecordingStoryType.Quest:
                return string.Format("finished {0}", recordingText ?? GetCorrectNoun("pack", "packs", objectNames.Length));
            case RecordingStoryType.Planting:
                return string.Format("planted {0}", recordingText ?? GetCorrectNoun("tree", "trees", objectNames.Length));
            case RecordingStoryType.Harvesting:
                return string.Format("harvested {0}", recordingText ?? GetCorrectNoun("crop", "crops", objectNames.Length));
            case RecordingStoryType.CaughtFish:
                return string.Format("caught {0}", recordingText ?? GetCorrectNoun("fish", "fishes", objectNames.Length));
            case RecordingStoryType.CaughtBug:
                return string.Format("caught {0}", recordingText ?? GetCorrectNoun("bug", "bugs", objectNames.Length));
            case RecordingStoryType.StockMarket:
                int totalEarning = 0;
                // StockMarket names are earnings: parsable integers are summed and other names are
                // skipped. For example, "120", "30" and "x" give 150, which becomes "made 150 gems
                // on the stockmarket".
                for (int i = 0; i < objectNames.Length; i++)
                {
                    int tempEarning;
                    if (Int32.TryParse(objectNames[i], out tempEarning))
                        totalEarning += tempEarning;
                }
                return string.Format("made {0} on the stockmarket", GetCorrectNoun("gem", "gems", totalEarning, true));
            default:
                return string.Empty;
        }
    }

    private string GetCorrectNoun(string noun, string plural, int objectCount, bool noNumberWords = false)
    {
        // A count of 0 or 1 reads as "a" plus the singular, so 0 gives "a tree". Above 1 the count
        // is written by ToWord, or as digits when noNumberWords is set, followed by the plural; 4
        // with noNumberWords gives "4 trees".
        return string.Format("{0} {1}", objectCount <= 1 ? "a" : (noNumberWords ? objectCount.ToString() : objectCount.ToWord()), objectCount > 1 ? plural : noun);
    }

    public void InitializeKamcord()
    {
        // Each call spawns another prefab and subscribes both handlers again. Initialize calls it
        // once.
        GameObject kamcordPrefab = Instantiate(KamcordPrefab) as GameObject;
        
        // Keeps the component of the first spawned prefab only.
        if (kamcord == null)
            kamcord = kamcordPrefab.GetComponent<Kamcord>();
        
        Kamcord.kamcordViewDidDisappear += KamcordOnKamcordViewDidDisappear;
        Kamcord.isEnabledChanged += KamcordOnIsEnabledChanged;
        
        // The inspector settings are pushed to Kamcord only here.
        if (canRecord)
        {
            Kamcord.SetVideoFPS((uint) videoFPS);
            Kamcord.SetMaximumVideoLength((uint)maximumVideoLength);
            Kamcord.SetFacebookAppIDAndShareAuth(facebookAppID, true);
            Kamcord.SetFlushOnCopy(FlushOnCopy);
            Kamcord.SetVoiceOverlayEnabled(VoiceOverlayEnabled);
        }
        else
        {
            // When recording is not allowed, Kamcord itself is switched off if it is currently
            // enabled.
            if (Kamcord.IsEnabled())
                Kamcord.Disable();
        }
    }

}
