/*
 * Holds plain serializable settings for stamina regeneration: an amount, an interval and a
 * feedback message type, with defaults of 1, 30 and FirstTimeNoStamina. The copy constructor
 * copies all three values through their properties, and ItemStaminaData builds a copy this way
 * only when its regeneration flag is on. The class has no logic of its own beyond the accessors,
 * so these values mean only what the code reading them makes of them.
 */
using UnityEngine;
using System;

//-------------------------------------------------------------------------------------------------

[Serializable]
public class ItemStaminaRegenerationData : ItemBaseData
{
  /* MEMBERS */
  //----------------------------------------------------------------------------
  [SerializeField]
  private int count = 1;

  [SerializeField]
  private int interval = 30;

  [SerializeField]
  private FeedbackMessage.MessageTypes messageType = FeedbackMessage.MessageTypes.FirstTimeNoStamina;

  //----------------------------------------------------------------------------
  /* CONSTRUCTORS */
  public ItemStaminaRegenerationData()
  {
  }
  /// <summary>
  /// Copies field by field, so the new record shares nothing mutable with the source.
  /// </summary>
  public ItemStaminaRegenerationData(ItemStaminaRegenerationData originalData)
  {
    count = originalData.Count;
    interval = originalData.Interval;
    messageType = originalData.MessageType;
  }

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  public int Count
  {
    get { return count; }
    set { count = value; }
  }
  public int Interval
  {
    get { return interval; }
    set { interval = value; }
  }
  public FeedbackMessage.MessageTypes MessageType
  {
    get { return messageType; }
    set { messageType = value; }
  }
  //============================================================================
}
//-------------------------------------------------------------------------------------------------
