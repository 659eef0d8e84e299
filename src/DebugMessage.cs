/*
 * Message subclass that stores a single possible type when UpdateMessage is called and otherwise
 * passes initialization, continuing and closing straight to the base Message.
 */
using UnityEngine;

public class DebugMessage : Message
{
	public enum MessageTypes
	{
		CreateObject
	}
	
	private MessageTypes type;
	
	public override void InitializeBase()
	{
		base.InitializeBase();
	}
	
	protected override void Initialize()
	{
		base.Initialize();
	}

	public void UpdateMessage(MessageTypes _type)
	{
		type = _type;
			
		switch (type) {
			case MessageTypes.CreateObject:
			break;
			default:
			break;
		}
	}
	
	public override void Continue()
	{	
		base.Continue();
	}
	
	public override void Close()
	{	
		base.Close();
	}
}
