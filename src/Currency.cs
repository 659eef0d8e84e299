/*
 * Tracks the balance of one currency type and stores it through the SavableHashtable base under
 * the keys "Amount" and "Spend". Set, Add and Spend each change the balance, remember the value it
 * had before, and refresh the credits shown in the menu. Add and Spend also report the change to
 * analytics and queue a sound for Gems and Pearls. HandleTransaction asks CanHandleTransaction
 * first, which shows a feedback message when the balance is too low, and only then spends and
 * optionally saves the game.
 */
using UnityEngine;
using System.Collections;

public class Currency : SavableHashtable
{
	#region Vars
	public enum Types
	{
		Gems,
		Pearls,
		SpeedUps,
		Ad
	}

	private Types type;
	/// <summary>
	/// previousAmount holds the balance from before the latest change, and spendAmount adds up
	/// every amount ever spent and is saved alongside the balance.
	/// </summary>
	private int amount, maxAmount, spendAmount, previousAmount;

	#region Get & Set
	public Types Type
	{
		get { return type; }
	}

	public int Amount
	{
		get { return amount; }
		set { amount = value; }
	}

	public int MaxAmount
	{
		get { return maxAmount; }
	}

	public int SpendAmount
	{
		get { return spendAmount; }
		set { spendAmount = value; }
	}

	public int PreviousAmount
	{
		get { return previousAmount; }
		set { previousAmount = value; }
	}
	#endregion
	#endregion

	#region Create & Destroy
	public Currency(Types _type)
	{
		type = _type;

		// Ad has no case here, so its maxAmount stays at the default 0, the same as Gems and
		// Pearls; only SpeedUps gets 25.
		switch (type)
		{
			case Types.Gems: maxAmount = 0; break;
			case Types.Pearls: maxAmount = 0; break;
			case Types.SpeedUps: maxAmount = 25; break;
		}
	}
	#endregion

	#region General
	public void Set(int value)
	{
		// The result only goes through Max(maxAmount) when maxAmount passes IsPositive; otherwise
		// the value is stored as given.
		amount = IntExtensions.IsPositive(maxAmount) ? value.Max(maxAmount) : value;
		// Set makes previousAmount equal to the new balance, so a loaded or forced value does not
		// show up as a change.
		previousAmount = amount;

		Manager<MenuManager>.Instance.BaseObjects.UpdateCredits();
	}

	public void Add(int value)
	{
		previousAmount = amount;
		amount = IntExtensions.IsPositive(maxAmount) ? (amount + value).Max(maxAmount) : amount + value;

		Manager<MenuManager>.Instance.BaseObjects.UpdateCredits();
		Manager<AnalyticsManager>.Instance.UpdateCurrency(type, value);

		// The sound is skipped when the stored balance did not move, for example when adding 0.
		if (previousAmount != amount)
		{
			switch (type)
			{
				case Types.Gems: Manager<AudioManager>.Instance.PlayQueue("optellen-gems"); break;
				case Types.Pearls: Manager<AudioManager>.Instance.PlayQueue("optellen-pearls"); break;
			}
		}
	}

	public void Spend(int value)
	{
		previousAmount = amount;
		// Spend does no balance check of its own; HandleTransaction is the path that checks
		// CanHandleTransaction first.
		amount -= value;
		spendAmount += value;

		Manager<MenuManager>.Instance.BaseObjects.UpdateCredits();
		Manager<AnalyticsManager>.Instance.SpendCurrency(type, value);

		switch (type)
		{
			case Types.Gems: Manager<AudioManager>.Instance.PlayQueue("aftrekken-gems"); break;
			case Types.Pearls: Manager<AudioManager>.Instance.PlayQueue("aftrekken-pearls"); break;
		}
	}

	public bool HandleTransaction(int amount, bool handleData = false)
	{
		if (CanHandleTransaction(amount))
		{
			Spend(amount);

			// With handleData false the new balance is only written at some later save.
			if (handleData) { HandleData.SaveGame(); }

			return true;
		}

		return false;
	}

	public bool CanHandleTransaction(int amount)
	{
		// The parameter hides the field, so this.amount is the balance; an exact match is enough,
		// for example a balance of 10 covers a cost of 10.
		if (this.amount >= amount) { return true; }
		
		if (BuildProfile.Instance.PearlsActive)
		{
			// The message type is parsed from "NotEnough" plus the currency name, for example
			// "NotEnoughPearls", with NotEnoughGems given as the default.
			FeedbackMessage.MessageTypes messageType = HandleData.StringToEnum(FeedbackMessage.MessageTypes.NotEnoughGems, "NotEnough" + type);
			
			(Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(messageType);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage");
		}
		else
		{
			(Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.NotEnoughGemsPremium);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage");
		}

		return false;
	}
	#endregion

	#region Data
	protected override void SetData()
	{
		// Loading goes through Set, so the credits display updates and previousAmount matches the
		// loaded balance; a missing key gives the default 0.
		Set(HandleData.StringToInt(0, saveData.Get("Amount")));
		spendAmount = HandleData.StringToInt(0, saveData.Get("Spend"));
	}

	public override Hashtable GetData()
	{
		// The current fields are copied into saveData before the base class builds the hashtable
		// it returns.
		saveData.Set("Amount", amount);
		saveData.Set("Spend", spendAmount);

		return base.GetData();
	}
	#endregion
}
