using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Announcements shown when the game starts (and readable on the bulletin board while they wait):
/// each runs between two dates and is shown once.
/// </summary>
public class StartOfGameMessageManager : Manager<StartOfGameMessageManager>
{
	#region Classes
	[Serializable]
	public class StartOfGameMessage
	{
		[SerializeField] private string id = string.Empty;
		[SerializeField] private string title = string.Empty;
		[SerializeField] private string message = string.Empty;
		[SerializeField] private string startDate = string.Empty;
		[SerializeField] private string endDate = string.Empty;

		public string ID { get { return id; } }

		public string LocalizedTitle
		{
			get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/StartOfGameMessageManager", "StartOfGameMessageManager", id + "_TITLE", title); }
		}

		public string LocalizedMessage
		{
			get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/StartOfGameMessageManager", "StartOfGameMessageManager", id + "_MESSAGE", message); }
		}

		/// <summary>
		/// Empty dates leave that side open.
		/// </summary>
		public bool IsRunning
		{
			get
			{
				return (string.IsNullOrEmpty(startDate) || DateTime.Parse(startDate) <= TimeData.LocalTime) &&
					(string.IsNullOrEmpty(endDate) || DateTime.Parse(endDate) >= TimeData.LocalTime);
			}
		}
	}
	#endregion

	#region Fields
	[SerializeField] private List<StartOfGameMessage> startOfGameMessages = new List<StartOfGameMessage>();

	private List<StartOfGameMessage> activeStartOfGameMessages = new List<StartOfGameMessage>();
	private List<string> shownMessageIDs = new List<string>();
	#endregion

	#region Properties
	/// <summary>
	/// The running messages still to be shown.
	/// </summary>
	public List<StartOfGameMessage> ActiveStartOfGameMessages { get { return activeStartOfGameMessages; } }
	#endregion

	#region Methods
	public override void NewGame()
	{
		base.NewGame();

		shownMessageIDs.Clear();
		UpdateActiveStartOfGameMessages(false);
	}

	/// <summary>
	/// Collects the running messages; with showAgain, messages shown before are included too.
	/// </summary>
	public void UpdateActiveStartOfGameMessages(bool showAgain)
	{
		activeStartOfGameMessages = startOfGameMessages.FindAll(m => m.IsRunning && (showAgain || !shownMessageIDs.Contains(m.ID)));
	}

	/// <summary>
	/// The active messages were shown: they are remembered and not shown again.
	/// </summary>
	public override void Clear()
	{
		activeStartOfGameMessages.ForEach(m => { if (!shownMessageIDs.Contains(m.ID)) shownMessageIDs.Add(m.ID); });
		activeStartOfGameMessages.Clear();
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		shownMessageIDs = Manager<StartOfGameMessageManager>.saveData.GetArrayList("Shown").ToList<string>();
		UpdateActiveStartOfGameMessages(false);
	}

	/// <summary>
	/// Only IDs of messages that still exist are kept.
	/// </summary>
	public override void GetData(Hashtable data)
	{
		shownMessageIDs.RemoveAll(id => !startOfGameMessages.Exists(m => m.ID == id));
		Manager<StartOfGameMessageManager>.saveData.SetIf("Shown", new ArrayList(shownMessageIDs), shownMessageIDs.IsFilled());

		base.GetData(data);
	}
	#endregion
}
