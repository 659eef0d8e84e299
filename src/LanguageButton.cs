/*
 * Button for one interface language. Assigning Language stores it and writes its display name into
 * the Title label. Pressing the button starts a coroutine only when that language differs from the
 * current one. The coroutine shows a progress message, switches language, keeps the message up for
 * at least 1.5 seconds, relabels every active localised object, and re-enables the inventory's
 * selected tab.
 */
using System.Collections;
using UnityEngine;

public class LanguageButton : Button
{
	#region Variable(s)

	private LocalizationManager.Languages language;

	#endregion

	#region Properties

	/// <summary>
	/// LocalizationLanguages is indexed by the enum's integer value, so list positions must line up
	/// with the enum values.
	/// </summary>
	public LocalizationManager.Languages Language { set { language = value; CachedTransform.FindChild("Title").GetComponent<UILabel>().text = Manager<LocalizationManager>.Instance.LocalizationLanguages[(int)language].DisplayName; } get { return language; } }

	#endregion

	public void UpdateLanguage()
	{
		if(Manager<LocalizationManager>.Instance.Language != language)
		{
			StartCoroutine(HandleLanguage());
		}
	}

	IEnumerator HandleLanguage()
	{
		float timeStarted = Time.realtimeSinceStartup; 

		((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.ChangingLanguage);
		Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		// Gives the progress message a frame before the language switch runs.
		yield return new WaitForSeconds(Time.deltaTime);

		Manager<LocalizationManager>.Instance.UpdateLanguage(language);
		yield return new WaitForSeconds(Time.deltaTime);

		// Wait at least 1.5 sec in total
		float elapsed = Time.realtimeSinceStartup - timeStarted;
		// For example, 0.4 s elapsed gives a further 1.1 s wait, while 2 s elapsed gives no wait.
		if(elapsed < 1.5f)
		{
			yield return new WaitForSeconds(1.5f - elapsed);
		}
	
		Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

		// Every active localised object is refreshed so already visible text takes the new
		// language.
		foreach(LocalizedObject localizedObject in Manager<LocalizationManager>.Instance.ActiveLocalizedObjects)
		{
			localizedObject.RefreshLabel();
		}

		Manager<MenuManager>.Instance.InventoryPopup.SelectedTab.Enable();

		yield break;
	}
}
