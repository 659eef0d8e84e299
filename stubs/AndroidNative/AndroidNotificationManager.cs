// Stand-in for AndroidNotificationManager (Stan's Assets Android Native plug-in): local notifications; it takes the calls and shows nothing.
public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager> {
	public void ScheduleLocalNotification(string title, string message, int seconds) {
	}

	public void CancelAllLocalNotifications() {
	}
}
