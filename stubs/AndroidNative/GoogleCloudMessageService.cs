// Stand-in for GoogleCloudMessageService (Stan's Assets Android Native plug-in): Google push messages; it takes the calls and registers nothing.
using System;

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService> {
	public static Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult = delegate { };

	public void InitParsePushNotifications() {
	}

	public void RgisterDevice() {
	}
}
