/*
 * A receiver whose packet target comes from its node's target attribute; RequireComponent gives it
 * the ReceiverDisplay that ReceivePackets updates, and Serialize returns the target under
 * "target".
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(ReceiverDisplay))]
public class Receiver : AbstractTransmitterReceiver 
{
	//  Public Methods
	//------------------------------
	public override Hashtable Serialize ()
	{
		Hashtable values = new Hashtable ();
		values.Add ("target", this.informationTarget);
		
		return values;
	}
	
	public override void Deserialize (XmlNode node, Dictionary<int, AbstractElement> elementLookup)
	{
		this.informationTarget = int.Parse (node.Attributes ["target"].InnerText);
	}
}
