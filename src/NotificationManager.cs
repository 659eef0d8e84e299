/*
 * Handles the game's notifications. It registers the device for remote push on Android, and it
 * sends push messages to user, topic or Facebook-friend targets through ConnectionManager
 * coroutines. It joins queued story entries into one message. It also schedules local OS
 * notifications for timed reminders and calendar events. Reminders are kept in
 * scheduledNotificationsSent, and UpdateNotifications cancels every pending local notification and
 * reschedules from that list and the event list. The first reminder request waits in
 * cachedNotification behind an accept popup until HandleCachedNotification answers it. SetData and
 * GetData carry the flags, reminders and per-day sent-target map through saveData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class NotificationManager : Manager<NotificationManager>
{
  /// <summary>
  /// Used by SendStoryNotifications as 6 * 60 = 360 seconds, both for the first delay and for each
  /// later poll.
  /// </summary>
  const int sendStoryAfterMinutes = 6;
  const string defaultUserName = "User";
  
  // Push notification type determined by Enum
  public enum PushNotificationType { User, Topic, Facebook };
  
  // Remote notifications
  public bool firstNotification = true;
  /// <summary>
  /// Loaded with a default of true and saved only while false, so a missing save key means true.
  /// </summary>
  bool notificationReceived = false;
  /// <summary>
  /// Reminders that are scheduled with the OS, one per type when added through the public path.
  /// This is the list that UpdateNotifications reschedules from and GetList serializes.
  /// </summary>
  List<ScheduledNotification> scheduledNotificationsSent = new List<ScheduledNotification>();
  /// <summary>
  /// Reused as the buffer for saving: SetList stores the loaded list here, and GetList clears and
  /// refills it.
  /// </summary>
  System.Collections.ArrayList scheduledNotificationData = new ArrayList();

  [SerializeField]
  List<EventNotification> eventNotifications = new List<EventNotification>();
  /// <summary>
  /// Holds at most one entry per story type, because AddStoryNotification reuses an existing entry
  /// of the same type.
  /// </summary>
  List<StoryNotification> storyNotifications = new List<StoryNotification>();

  // Prevents sending notifications each time we load the game
  Dictionary<string, List<string>> dailySentToUsers = new Dictionary<string, List<string>>();

  [SerializeField]
  string[] scheduledNotificationMessages = new string[Enum.GetValues(typeof(ScheduledNotification.NotificationType)).Length];

  [SerializeField]
  string[] storyNotificationMessages = new string[Enum.GetValues(typeof(StoryNotification.NotificationType)).Length];
  
  public List<EventNotification> EventNotifications
  {
    get { return eventNotifications; }
  }

  public List<StoryNotification> StoryNotifications
  {
    get { return storyNotifications; }
  }

  public string NotificationUserName
  {
    get
    {
      // Uses the logged-in user's display name when there is one. Otherwise it falls back to
      // "User". This name opens every story message.
      return Manager<FacebookManager>.Instance.IsLoggedIn ? Manager<FacebookManager>.Instance.LoggedInUser.DisplayName : defaultUserName;
    }
  }

  public override void Initialize()
  {
    base.Initialize();
    
    // Hooks the registration result so that a successful device registration leads on to the
    // installation step in RegisterAndroidComplete.
    GoogleCloudMessageService.ActionCMDRegistrationResult += RegisterAndroidComplete;
  }
    

  void RegisterAndroidComplete(GP_GCM_RegistrationResult result)
  {
    // The installation is registered only when registration succeeded and a social user is logged
    // in. Otherwise the result is dropped.
    if (result != null && result.isSuccess && Manager<FacebookManager>.Instance.LoggedInUser != null)
    {
      string registrationID = result.RegistrationDeviceId;
      
      StartCoroutine(Manager<ConnectionManager>.Instance.RegisterInstallationWithParse(registrationID));
    }
  }

  void ParseRegistrationCallback(string deviceToken)
  {
    Debug.Log("[ParseRegistrationCallback] Parse Successfully registered device: " + deviceToken);
  }
  
  public override void NewGame()
  {
    // Rebuilds every OS-level notification from the current lists, as happens after a load.
    UpdateNotifications();
  }

  public void RegisterPushNotifications()
  {
    Debug.Log("[RegisterPushNotifications]");
    
    // Android
    if (!SA_Singleton<PlatformManager>.instance.IsKindle()) {
      Debug.Log("[Registering Push Notifications for Android]");
      SA_Singleton<GoogleCloudMessageService>.Instance.RgisterDevice();
    }

    // Story Notifications
    StartCoroutine(SendStoryNotifications());
  }
  
  public void PublishNotification(PushNotificationType pushType, string targetARN, string message, string oneEachDayKey = "")
  {
    PublishNotification(pushType, new List<string> { targetARN }, message, oneEachDayKey);
  }
  
  public void PublishNotification(FBUser facebookUser, string message, string oneEachDayKey = "")
  {
    PublishNotification(new List<FBUser> { facebookUser }, message, oneEachDayKey);
  }
  
  public void PublishNotification(List<FBUser> facebookUsers, string message, string oneEachDayKey = "")
  {
    List<string> _facebookIDs = new List<string>();
    facebookUsers.ForEach(fb => _facebookIDs.Add(fb.ProfileID));
    PublishNotification(PushNotificationType.Facebook, _facebookIDs, message, oneEachDayKey);
  }

  public void PublishNotification(PushNotificationType pushType, List<string> targets, string message, string oneEachDayKey = "")
  {
    if (string.IsNullOrEmpty(message))
      return;

    List<string> _targets = targets;
    // The default empty key turns daily limiting off. With a key, targets that already got that
    // key today are dropped before sending, and the rest are recorded.
    if (oneEachDayKey != string.Empty)
    {
      // This removes entries from the caller's list itself, because _targets refers to the same
      // list as targets.
      _targets.RemoveAll(target => HasReceivedDailyNotification(oneEachDayKey, target));

      if (dailySentToUsers.ContainsKey(oneEachDayKey))
        dailySentToUsers[oneEachDayKey].AddRange(_targets);
      else
        dailySentToUsers.Add(oneEachDayKey, new List<string>(_targets));
    }
      
    StartCoroutine(Manager<ConnectionManager>.Instance.PublishNotification(pushType, _targets.ToArray(), message));
  }

  public void AddStoryNotification(StoryNotification.NotificationType storyType, params object[] objects)
  {
    // A second call for a type that already exists keeps the message it has and only replaces its
    // parameters.
    if (!ContainsStoryOfType(storyType))
      storyNotifications.Add(new StoryNotification(storyType, storyNotificationMessages[(int)storyType]));

    storyNotifications.Find(n => n.Type == storyType).Parameters = objects;
  }

  public bool ContainsStoryOfType(StoryNotification.NotificationType storyType)
  {
    return storyNotifications.Exists(n => n.Type == storyType);
  }
  
  string CreateStoryNotification()
  {
    // An empty result stops PublishNotification early, because it ignores empty messages.
    if (storyNotifications.IsEmpty())
      return string.Empty;

    List<StoryNotification> _storyNotifications = CreateSortedStory();
    string storyMessage = NotificationUserName + " ";
    // Builds text such as "Name msg1, msg2 and msg3", with the localized separator placed before
    // the last item.
    for (int i = 0; i < _storyNotifications.Count; i++)
    {
      storyMessage += _storyNotifications[i].LocalizedMessage;
      if (i + 1 < _storyNotifications.Count)
      {
        string nextMessage = _storyNotifications[i + 1].LocalizedMessage;
        string separator = ((i + 2) == storyNotifications.Count ? " " + Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/" + className,className,"SEPERATOR","and") + " " : ", ");
        // GetBytes counts UTF-16 bytes, two per char, so the limit of 255 allows up to 127 chars.
        // For example, a 120-char message plus a 10-char separator and next part gives 260 bytes.
        // The loop then stops, and the message ends after the current part without a trailing
        // separator.
        if (GetBytes(storyMessage + separator + nextMessage).Length > 255)
          break;
        
        storyMessage += separator;
      }
    }
    return storyMessage;
  }

  // To spell out messages in a certain order.
  List<StoryNotification> CreateSortedStory()
  {
    List<StoryNotification> _storyNotifications = new List<StoryNotification>();
    // Enum.GetNames returns names in enum value order, so the stories are spelled out in that
    // order rather than in the order they were added.
    string[] storyTypeArray = Enum.GetNames(typeof(StoryNotification.NotificationType));
    foreach (string s in storyTypeArray)
    {
      StoryNotification.NotificationType _storyType = (StoryNotification.NotificationType)Enum.Parse(typeof(StoryNotification.NotificationType), s);
      if (ContainsStoryOfType(_storyType))
        _storyNotifications.Add(storyNotifications.Find(n => n.Type == _storyType));
    }
    return _storyNotifications;
  }
  
  public string GetNotificationMessage(ScheduledNotification.NotificationType type)
  {
    return scheduledNotificationMessages[(int)type];
  }
  
  public string GetNotificationMessage(StoryNotification.NotificationType type)
  {
    return storyNotificationMessages[(int)type];
  }
  
  public void SetNotificationMessage(ScheduledNotification.NotificationType type, string msg)
  {
    scheduledNotificationMessages[(int)type] = msg;
  }

  public void SetNotificationMessage(StoryNotification.NotificationType type, string msg)
  {
    storyNotificationMessages[(int)type] = msg;
  }
  
  public string GetNotificationMessage(StoryNotification.NotificationType storyType, params object[] objects)
  {
    // The stored message is used as a string.Format template. Its placeholders must match the
    // number of objects passed in, or Format throws.
    return string.Format(GetNotificationMessage(storyType), objects);
  }
  
  public string GetNotificationMessage(ScheduledNotification.NotificationType scheduleType, params object[] objects)
  {
    return string.Format(GetNotificationMessage(scheduleType), objects);
  }
  
  byte[] GetBytes(string str)
  {
    // Copies the raw UTF-16 chars, so the length is always twice the string length, whatever the
    // characters are.
    byte[] bytes = new byte[str.Length * sizeof(char)];
    System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
    return bytes;
  }

  IEnumerator SendStoryNotifications()
  {
    // Waits once, then polls every 360 seconds until at least one story is queued. It then sends a
    // single message to the friends who have the game installed, with no daily key.
    yield return new WaitForSeconds(sendStoryAfterMinutes * 60);
    
    while (storyNotifications.IsEmpty())
    {
      yield return new WaitForSeconds(sendStoryAfterMinutes * 60);
    }

    PublishNotification(Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.Installed), CreateStoryNotification());
  }

  // Handles all first event notifications
  void ScheduleEventNotifications()
  {
    DateTime notifyTime;
    // Each event fires at the hour and minute of the last load. If that date can't be parsed,
    // nothing is scheduled.
    bool parsed = DateTime.TryParse(HandleData.LastLoadDate, out notifyTime);
    
    if (!parsed)
      return;

    foreach (EventNotification en in eventNotifications)
    {
      DateTime _fireTime = new DateTime(en.Date.Year, en.Date.Month, en.Date.Day, notifyTime.Hour, notifyTime.Minute, 0);
      // Moves a repeating event into the current year. For example, an event dated 2015-12-25 with
      // a last load at 19:30, checked in 2017, fires on 2017-12-25 at 19:30. If that moment has
      // already passed this year, the event is skipped.
      if (en.RepeatEachYear)
        _fireTime = _fireTime.AddYears(TimeData.LocalTime.Year - en.Date.Year);
      
      // Only future events that haven't been sent are scheduled, with the delay cut to whole
      // seconds. Sent stops repeats until UpdateNotifications resets it.
      if (!en.Sent && ((_fireTime - TimeData.LocalTime).TotalSeconds > 0 ))
      {
        SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification(en.LocalizedTitle, en.LocalizedMessage, (int)(_fireTime - TimeData.LocalTime).TotalSeconds);
        en.Sent = true;
      }
    }
  }
  
  public void AddScheduleNotification(ScheduledNotification.NotificationType type, int addSeconds, bool handleLevel = true)
  {
    // While the intro tutorial runs, only TutorialIncomplete gets through.
    if (Manager<TutorialManager>.Instance.IntroTutorial && type != ScheduledNotification.NotificationType.TutorialIncomplete)
      return;
    
    // Other requests are dropped in these cases: after the user declined, below level 2 when
    // handleLevel is set, when the matching option is off, or when a reminder of this type is
    // already listed. SpecialEvent and Announcement follow NotifyFeatures, the other types follow
    // NotifyEvents, and SpecialEvent is exempt from the listed-type check.
    if (ignoreNotifications || (handleLevel && Manager<LevelManager>.Instance.Level < 2) || ((type == ScheduledNotification.NotificationType.SpecialEvent || type == ScheduledNotification.NotificationType.Announcement) && !Manager<DataManager>.Instance.Options.NotifyFeatures) || ( type != ScheduledNotification.NotificationType.SpecialEvent && type != ScheduledNotification.NotificationType.Announcement && !Manager<DataManager>.Instance.Options.NotifyEvents)|| (type != ScheduledNotification.NotificationType.SpecialEvent && scheduledNotificationsSent.Find(n => n.Type == type) != null))
      return;
    
    // Before the first reminder, the request is held back and the accept popup is shown.
    // HandleCachedNotification then decides whether it gets scheduled.
    if (firstNotification)
    {
      cachedNotification = new ScheduledNotification(type, GetNotificationMessage(type), TimeData.LocalTime.AddSeconds(addSeconds));
      Manager<MenuManager>.Instance.Set<Popup>("NotificationAcceptPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide, MenuManager.EnableTypes.Enable, false);
      Manager<AnalyticsManager>.Instance.NotificationsPopupSeen();
    }
    else
    {
      AddScheduleNotification(type, TimeData.LocalTime.AddSeconds(addSeconds));
    }
  }
  
  ScheduledNotification cachedNotification = null;
  bool ignoreNotifications = false;
  /// <summary>
  /// Records the user's answer to the popup. A decline sets ignoreNotifications, which makes the
  /// public AddScheduleNotification drop every later request. On accept, the cached reminder is
  /// scheduled and the popup closed.
  /// </summary>
  public void HandleCachedNotification(bool ignoreNotifications)
  {
    this.ignoreNotifications = ignoreNotifications;
    if (!this.ignoreNotifications)
    {
      Manager<AnalyticsManager>.Instance.NotificationAccepted();
      if (cachedNotification != null)
      {
        firstNotification = false;
        AddScheduleNotification(cachedNotification.Type, cachedNotification.FireDate);
        Manager<MenuManager>.Instance.Popups.Current.Close();
      }
    }
    else
    {
      Manager<AnalyticsManager>.Instance.NotificationDenied();
    }
    cachedNotification = null;
  }

  void AddScheduleNotification(Hashtable data)
  {
    // Restores one saved entry. The type falls back to 0 when unreadable, and DateTime.Parse
    // throws on a malformed FireDate. fromData is true because UpdateNotifications reschedules
    // everything afterwards.
    AddScheduleNotification((ScheduledNotification.NotificationType)HandleData.StringToInt(0, HashtableExtensions.Get(data, "Type")), System.DateTime.Parse(HashtableExtensions.Get(data, "FireDate")), true);
  }
  
  void AddScheduleNotification(ScheduledNotification.NotificationType type, DateTime time, bool fromData = false)
  {
    ScheduledNotification sentNotification = scheduledNotificationsSent.Find(n => n.Type == type);
    // If a reminder of this type exists, its fire date is changed before the past-time check.
    if (sentNotification != null)
      sentNotification.FireDate = time;

    // A time in the past removes the existing entry of this type, if any, and schedules nothing.
    if (time < TimeData.LocalTime)
    {
      scheduledNotificationsSent.Remove(sentNotification);
      return;
    }
    
    ScheduledNotification notification = new ScheduledNotification(type, GetNotificationMessage(type), time);
    scheduledNotificationsSent.Add(notification);
    
    if (!fromData)
      SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Castaway Paradise", notification.LocalizedMessage, Convert.ToInt32((time - TimeData.LocalTime).TotalSeconds));
  }

  public void CancelScheduledNotification(ScheduledNotification.NotificationType type)
  {
    // Removing the entries alone doesn't cancel the OS notification. UpdateNotifications cancels
    // everything and reschedules what remains.
    scheduledNotificationsSent.RemoveAll(n => n.Type == type);
    UpdateNotifications();
  }

  void UpdateNotifications()
  {
    // All pending local notifications are cancelled first, so rescheduling below doesn't leave
    // duplicates. Expired reminders are pruned before their delays are computed.
    SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
    scheduledNotificationsSent.RemoveAll(n => n.FireDate <= TimeData.LocalTime);
    scheduledNotificationsSent.ForEach(n => SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Castaway Paradise", n.LocalizedMessage, (int)(n.FireDate - TimeData.LocalTime).TotalSeconds));
    // Clearing Sent lets ScheduleEventNotifications schedule the event list again after the cancel
    // above.
    eventNotifications.ForEach(en => en.Sent = false);
    ScheduleEventNotifications();
  }

  // Waits for a response, if none given shows a feedback message
  IEnumerator ScheduleNotificationReceived(float checkNotificationTime)
  {
    float startTime = Time.time, elapsed = 0;
    
    // Polls once per frame until checkNotificationTime seconds pass. It exits quietly if
    // notificationReceived becomes true.
    while (elapsed < checkNotificationTime)
    {
      elapsed = (Time.time - startTime);
      if (notificationReceived)
        yield break;
      yield return null;
    }
    
    ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.SecondiOSNotification);
    Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

    // Setting the flag keeps the feedback message from being shown again.
    notificationReceived = true;
    
    yield return true;
  }

  public void AddEventNotification(EventNotification en)
  {
    eventNotifications.Add(en);
  }

  public void RemoveEventNotification(EventNotification en)
  {
    eventNotifications.SafelyRemove(en);
  }
  
  public List<EventNotification> GetEventNotificationsFromYear(int year)
  {
    return eventNotifications.FindAll(en => en.Date.Year == year);
  }

  public List<EventNotification> GetEventNotificationsFromMonth(int year, int month)
  {
    return GetEventNotificationsFromYear(year).FindAll(en => en.Date.Month == month);
  }

  public List<EventNotification> GetEventNotificationsByDate(List<EventNotification> enList)
  {
    // Returns a new list sorted by ascending date and leaves enList unchanged.
    return enList.OrderBy(o => o.Date).ToList();
  }
  
  public EventNotification GetEventNotificationAtDate(DateTime date)
  {
    // Matches an exact date. For repeating events it also matches the same year, month and day
    // while ignoring the time of day.
    return eventNotifications.Find(en => en.Date == date || (en.RepeatEachYear && (en.Date.Year == date.Year && en.Date.Month == date.Month && en.Date.Day == date.Day)));
  }

  void AddDailyNotificationUser(string key, string targetARN)
  {
    if (!dailySentToUsers.ContainsKey(key))
      dailySentToUsers.Add(key, new List<string> { targetARN });
    else
      dailySentToUsers[key].Add(targetARN);
  }

  DateTime dailyLastRefreshed = DateTime.MinValue;
  void AddDailyNotificationUsers(Hashtable table)
  {
    // If parsing fails, the out value becomes DateTime.MinValue. The next GetData then finds a
    // large gap, clears the map and restarts the timer.
    DateTime.TryParse(HashtableExtensions.Get(saveData, "DailyLastRefreshed"), out dailyLastRefreshed);

    foreach (DictionaryEntry notification in table)
    {
      foreach (string str in ObjectExtensions.ToArrayList(notification.Value))
      {
        AddDailyNotificationUser((string)notification.Key, str);
      }
    }
  }

  public bool HasReceivedDailyNotification(string key, string targetARN)
  {
    // A key with no record means no target has received it yet.
    if (!dailySentToUsers.ContainsKey(key))
      return false;
    
    if (dailySentToUsers[key].Contains(targetARN))
      return true;
    
    return false;
  }

  protected override void SetData()
  {
    // Each flag's default here matches the condition GetData uses to save it. FirstNotification is
    // saved only when true and NotificationReceived only when false, so a missing key reads back
    // as the unsaved value.
    firstNotification = HandleData.StringToBool(false, HashtableExtensions.Get(saveData, "FirstNotification"));
    notificationReceived = HandleData.StringToBool(true, HashtableExtensions.Get(saveData, "NotificationReceived"));
    AddDailyNotificationUsers(HashtableExtensions.GetHashtable(saveData, "DailySentToUsers"));

    // Saved reminders are restored only when TimeData.IsToday holds for the last load date. After
    // that, UpdateNotifications prunes expired entries and reschedules the rest.
    if (TimeData.IsToday(HandleData.LastLoadDate))
      SetList(HashtableExtensions.GetArrayList(saveData, "Notifications"));

    UpdateNotifications();
  }

  void SetList(ArrayList scheduledNotificationData)
  {
    this.scheduledNotificationData = scheduledNotificationData;
    foreach (object o in scheduledNotificationData)
    {
      AddScheduleNotification(o.ToHashtable());
    }
  }

  public override void GetData(Hashtable data)
  {
    HashtableExtensions.SetIf(saveData, "FirstNotification", firstNotification, (firstNotification));
    HashtableExtensions.SetIf(saveData, "NotificationReceived", notificationReceived, (!notificationReceived));
    // The reminder list is written only when there is at least one entry.
    HashtableExtensions.SetIf(saveData, "Notifications", GetList(), scheduledNotificationsSent.IsFilled());
    
    // Handle daily sent notifications
    if ((TimeData.LocalTime - dailyLastRefreshed).Days == 0)
      HashtableExtensions.Set(saveData, "DailySentToUsers", dailySentToUsers);
    else
    {
      dailyLastRefreshed = TimeData.LocalTime;
      dailySentToUsers.Clear();
    }
    HashtableExtensions.Set(saveData, "DailyLastRefreshed", dailyLastRefreshed);

    base.GetData(data);
  }
  
  ArrayList GetList()
  {
    // Rebuilt from scheduledNotificationsSent, using each entry's GetData, every time data is
    // saved.
    scheduledNotificationData.Clear();
    for (int i = 0; i < scheduledNotificationsSent.Count; i++)
    {
      scheduledNotificationData.Set(i, scheduledNotificationsSent[i].GetData());
    }
    
    return scheduledNotificationData;
  }
}
