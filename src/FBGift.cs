using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A gift handed out through social requests, set up in the inspector. Initialize draws its type
/// from the allowed types; the drawn gift is saved until it is sent.
/// </summary>
[Serializable]
public class FBGift
{
	[SerializeField]
	private FBRequest.ObjectTypes[] types = new FBRequest.ObjectTypes[] { FBRequest.ObjectTypes.SpeedUp };

	[SerializeField]
	private string targetId = string.Empty;

	[SerializeField]
	private int targetAmount = 1;

	private FBRequest.ObjectTypes randomType = FBRequest.ObjectTypes.SpeedUp;
	private bool isSent;

	public bool IsSent { get { return isSent; } set { isSent = value; } }

	/// <summary>
	/// The type drawn by Initialize.
	/// </summary>
	public FBRequest.ObjectTypes RandomType { get { return randomType; } }

	public FBRequest.ObjectTypes TargetObjectType { get { return randomType; } }

	public string TargetId { get { return targetId; } }

	public int TargetAmount { get { return targetAmount; } }

	/// <summary>
	/// Draws the gift type; without allowed types the current type stays.
	/// </summary>
	public void Initialize()
	{
		if (types.IsFilled())
		{
			randomType = types.RandomEntry();
		}
	}

	/// <summary>
	/// Restores a saved gift; missing values keep the current ones.
	/// </summary>
	public void Initialize(Hashtable data)
	{
		randomType = (FBRequest.ObjectTypes)HandleData.StringToInt((int)randomType, data.Get("Type"));
		targetId = data.ContainsKey("Id") ? data.Get("Id") : targetId;
		targetAmount = HandleData.StringToInt(targetAmount, data.Get("Amount"));
	}

	public Hashtable GetData()
	{
		Hashtable data = new Hashtable();
		data.Add("Type", (int)randomType);
		data.Add("Id", targetId);
		data.Add("Amount", targetAmount);
		return data;
	}
}
