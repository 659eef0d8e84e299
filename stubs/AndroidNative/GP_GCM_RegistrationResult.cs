// Stand-in for GP_GCM_RegistrationResult (Stan's Assets Android Native plug-in): the answer of a push registration.
public class GP_GCM_RegistrationResult {
	public bool isSuccess { get; private set; }

	public string RegistrationDeviceId { get; private set; }
}
