/*
 * Counts the packets delivered to an element against its target; HasInformationTarget holds once
 * the count reaches the target, so a target of 0 is met before anything arrives.
 */
using UnityEngine;

public abstract class AbstractTransmitterReceiver : AbstractElement, IElement, IReceiver 
{
	//  Public Accessors
	//------------------------------
	public int informationTarget { get; protected set; }
	public int informationRecieved { get; private set; }
	public int informationAvailable { get { return engine.GetPacketsAtElement (this).Length; } }
	public bool HasInformationTarget { get { return informationRecieved >= informationTarget; } }
	
	
	//  Public Methods
	//------------------------------
	public void ReceivePackets (InformationPacket[] packets)
	{
		informationRecieved += packets.Length;
		// Throws where the object has no AbstractElementDisplay; Receiver's RequireComponent
		// supplies one.
		GetComponent<AbstractElementDisplay> ().UpdateDisplay ();
	}
}
