using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Starter packs: discounted offers that become available (e.g. at a level) and then run for a
/// limited time as a time event. A new offer opens its popup; then the starter pack button shows it.
/// </summary>
public class StarterPackManager : Manager<StarterPackManager>
{
	#region Fields
	[SerializeField] private List<StarterPack> starterPacks = new List<StarterPack>();

	private List<StarterPack> activeStarterPacks = new List<StarterPack>();
	#endregion

	#region Properties
	public List<StarterPack> StarterPacks { get { return starterPacks; } }
	public List<StarterPack> ActiveStarterPacks { get { return activeStarterPacks; } }
	#endregion

	#region Methods
	/// <summary>
	/// Starts the offer of every pack that became available; not during the intro tutorial.
	/// </summary>
	public void UpdateStarterPacks()
	{
		if (Manager<TutorialManager>.Instance.IntroTutorial)
			return;

		foreach (StarterPack starterPack in starterPacks)
		{
			if (starterPack.IsAvailable && !activeStarterPacks.Contains(starterPack))
				Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, starterPack.Duration, TimeEvent.TimeEventTypes.StarterPack, starterPack.ID);
		}

		Manager<MenuManager>.Instance.InGameMenu.UpdateStarterPacks();
	}

	/// <summary>
	/// Called by the pack's time event when it is made: the pack counts as offered and runs on
	/// that event.
	/// </summary>
	public void ActivateStarterPack(string id, TimeEvent timeEvent)
	{
		StarterPack starterPack = starterPacks.Find(p => p.ID == id);
		if (starterPack == null)
			return;

		starterPack.TimeEvent = timeEvent;
		if (!activeStarterPacks.Contains(starterPack))
			activeStarterPacks.Add(starterPack);

		Manager<MenuManager>.Instance.InGameMenu.UpdateStarterPacks();

		if (starterPack.IsNewStarterPack)
			StartCoroutine(ShowNewStarterPack(starterPack));
	}

	/// <summary>
	/// A new offer shows its popup once the game is ready and no other popup or message is open;
	/// the popup starts the offer's time, after which the pack's button shows it.
	/// </summary>
	private IEnumerator ShowNewStarterPack(StarterPack starterPack)
	{
		while (!Manager<GameManager>.Instance.GameIsReady || Manager<MenuManager>.Instance.Popups.Assigned || Manager<MenuManager>.Instance.Messages.Assigned)
			yield return null;

		if (!starterPack.IsNewStarterPack)
			yield break;

		((StarterPackPopup)Manager<MenuManager>.Instance.Get<Popup>("StarterPackPopup")).StarterPack = starterPack;
		Manager<MenuManager>.Instance.Set<Popup>("StarterPackPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		Manager<MenuManager>.Instance.InGameMenu.UpdateStarterPacks();
	}

	/// <summary>
	/// Called when the pack's time event ends (a pack whose time ran out is not offered again), or
	/// the pack is bought or turned down.
	/// </summary>
	public void DeactivateStarterPack(string id)
	{
		StarterPack starterPack = activeStarterPacks.Find(p => p.ID == id);
		if (starterPack == null)
			return;

		if (starterPack.TimeEvent.Complete)
			starterPack.HandleExpired();

		starterPack.TimeEvent = null;
		activeStarterPacks.Remove(starterPack);

		Manager<MenuManager>.Instance.InGameMenu.UpdateStarterPacks();
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		foreach (object entry in Manager<StarterPackManager>.saveData.GetArrayList("StarterPacks"))
		{
			Hashtable packData = entry.ToHashtable();
			StarterPack starterPack = starterPacks.Find(p => p.ID == packData.Get("ID"));

			if (starterPack != null)
				starterPack.SetData(packData);
		}
	}

	/// <summary>
	/// Packs with nothing to remember give no data and are left out.
	/// </summary>
	public override void GetData(Hashtable data)
	{
		ArrayList packs = new ArrayList();
		foreach (StarterPack starterPack in starterPacks)
		{
			Hashtable packData = starterPack.GetData();
			if (packData != null)
				packs.Add(packData);
		}

		Manager<StarterPackManager>.saveData.SetIf("StarterPacks", packs, packs.Count > 0);
		base.GetData(data);
	}
	#endregion
}
