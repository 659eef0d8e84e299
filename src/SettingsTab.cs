/*
 * Switches the settings tab between three content panels: settings, language selection and
 * vouchers. Each Open method and ResetTab enable one panel and disable the other two.
 * InitializeBase finds the panels by child path, and every Show resets to the settings panel,
 * which refreshes its rows when enabled.
 */
using UnityEngine;

public class SettingsTab : Tab
{
	private SettingsContent settingsContent;
	private LanguageSelectContent languageSelectContent;
	private VouchersTab vouchersTab;
	
	public override void InitializeBase()
	{
		base.InitializeBase();
		settingsContent = CachedTransform.FindChild("Content/Settings").GetComponent<SettingsContent>();
		languageSelectContent = CachedTransform.FindChild("Content/LanguageSelect").GetComponent<LanguageSelectContent>();
		vouchersTab = CachedTransform.FindChild("Content/VouchersTab").GetComponent<VouchersTab>();
	}
	
	public override void Show()
	{
		base.Show();
		ResetTab();
	}
	
	public void OpenLanguageSelect()
	{
		settingsContent.Disable();
		vouchersTab.Disable();
		languageSelectContent.Enable();
	}
	
	public void OpenVouchersTab()
	{
		settingsContent.Disable();
		languageSelectContent.Disable();
		vouchersTab.Enable();
	}
	
	public override void ResetTab()
	{
		base.ResetTab();
		settingsContent.Enable();
		languageSelectContent.Disable();
		vouchersTab.Disable();
	}
}
