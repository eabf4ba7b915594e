/*
 * Defines a transmitter element that holds information packets and hands them out along its
 * outgoing signals, plus three level objectives checked against the game engine. The transmitter
 * creates its starting packets through the engine in Setup and keeps a list of outgoing signals.
 * On each UpdateSignals call it gives every receiver still short of its target up to what it
 * needs, choosing packets whose angle best matches the signal's direction. The objectives test for
 * crossing signal lines, a maximum signal count, and a target element that has reached its target.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Transmitter : AbstractElement, IElement, ITransmitter 
{	
	//  Public Properties
	//------------------------------
	public int startAmount = 2;
	public float angleOffset;
	public ElementGroup groupTransmitter;
	

	//  Private Varaibles
	//------------------------------
	private List<Signal> _outgoing;
	
	
	//  Events
	//------------------------------
	public event TransmitterEvent EventActivated;
	public event TransmitterEvent EventInformationUpdated;
	

	//  Public Accessors
	//------------------------------
	public bool activated { get; private set; }
	public int informationAvailable { get { return engine.GetPacketsAtElement (this).Length; } }
	public TransmitterType transmitterType { get; private set; }
	public SignalType signalType { get; private set; }
	public ElementGroup transmitterGroup { get; private set; }
	
	
	//  Public Methods
	//------------------------------
	public override void Setup (GameEngine engine)
	{		
		// Setup fixes the type to Many, so after it runs HasSignalsEnabled is true whatever the
		// outgoing count.
		this.transmitterType = TransmitterType.Many;
		this.signalType = SignalType.Cable;
		this.transmitterGroup = groupTransmitter;
		
		_outgoing = new List<Signal> ();
		
		// Creates startAmount packets, with the last argument stepping -20, -40, -60 and so on;
		// base.Setup runs only after the packets exist.
		for (int i = 0; i < startAmount; i++)
		{
			engine.CreatePacket (this, null, null, -20 + i * -20);
		}
		
		base.Setup (engine);
	}

	public bool HasSignalsEnabled
	{
		get
		{
			return transmitterType == TransmitterType.Many || _outgoing.Count == 0;
		}
	}

	/// <summary>
	/// Records only the current packet count at this element, read fresh from the engine.
	/// </summary>
	public Hashtable CaptureState ()
	{
		Hashtable state = new Hashtable ();
		state.Add ("informationAvailable", informationAvailable);
		
		return state;
	}
	
	
	public override Hashtable Serialize ()
	{
		Hashtable values = new Hashtable ();
		values.Add ("amount", startAmount);
		values.Add ("elementGroup", this.groupTransmitter);
		values.Add ("angleOffset", this.angleOffset);
		
		return values;
	}
	
	/// <summary>
	/// amount and elementGroup are required, so a missing attribute throws, and elementGroup must
	/// parse as an ElementGroup; angleOffset is optional and falls back to 0.
	/// </summary>
	public override void Deserialize (XmlNode node, Dictionary<int, AbstractElement> elementLookup)
	{
		this.startAmount = int.Parse (node.Attributes ["amount"].InnerText);
		this.groupTransmitter = (ElementGroup)Enum.Parse (typeof(ElementGroup), node.Attributes ["elementGroup"].InnerText);
		this.angleOffset = node.Attributes ["angleOffset"] != null ? float.Parse (node.Attributes ["angleOffset"].InnerText) : 0f;
	}
	
	public void SetActivated (bool activated)
	{
		// Repeated calls with the same value raise no event, so listeners see only real changes.
		if (activated == this.activated)
			return;
		
		this.activated = activated;
		
		if (EventActivated != null)
			EventActivated (this);
	}
	
	public List<Signal> GetOutgoing ()
	{
		return _outgoing;
	}
	
	/// <summary>
	/// Duplicates are ignored, so a signal appears at most once and is served once per
	/// UpdateSignals.
	/// </summary>
	public void AddOutgoingSignal (Signal signal)
	{
		if (!_outgoing.Contains (signal))
			_outgoing.Add (signal);
	}
	
	public void RemoveOutgoingSignal (Signal signal)
	{
		if (_outgoing.Contains (signal))
			_outgoing.Remove (signal);
	}


	/// <summary>
	/// Outgoing order sets priority, so earlier signals take packets first. Example: with 5 packets
	/// here, the first receiver needs 3 and gets them, the second needs 4 but only 2 remain, and
	/// any later receiver gets none on that call.
	/// </summary>
	public void UpdateSignals (EngineUpdate iteration)
	{
		InformationPacket[] packets = engine.GetPacketsAtElement (this);
		List<InformationPacket> packetsLeft = new List<InformationPacket> (packets);
		
		int pIndex = 0;
		for (int i = 0, l = _outgoing.Count; i < l; i++)
		{
			Signal signal = _outgoing [i];
			IReceiver rec = signal.to;
			
			if (rec.HasInformationTarget)
				continue;
			
			int needAmount = rec.informationTarget - rec.informationRecieved;
			// pIndex counts packets already handed out this call, so the second operand is how
			// many remain.
			int sendAmount = Mathf.Min (needAmount, packets.Length - pIndex);
			
			if (needAmount > 0 && sendAmount > 0)
			{
				InformationPacket[] pToBeSent = new InformationPacket[sendAmount];
				
				for (int j = 0; j < sendAmount; j++)
				{
					InformationPacket packet = GetPacketClosest (packetsLeft, signal);
					pToBeSent [j] = packet;
					// Removing each chosen packet keeps it from being sent twice in the same call.
					packetsLeft.Remove (packet);
					pIndex++;
				}
				
				signal.AddPackets (pToBeSent, iteration, true);
			}
		}
		
		// The event fires on every call, even when no packet was sent.
		if (this.EventInformationUpdated != null)
		{
			EventInformationUpdated (this);
		}
	}
	
	
	/// <summary>
	/// Compares each packet's angle with the direction from sender to receiver, in degrees from
	/// Atan2, and returns the packet with the smallest difference. DeltaAngle wraps around, so 350
	/// and 10 are 20 apart. Ties keep the earlier packet, and an empty list returns null.
	/// </summary>
	public static InformationPacket GetPacketClosest (List<InformationPacket> packets, Signal signal)
	{
		float distance = float.MaxValue;
		InformationPacket closestPacket = null;
		
		Vector3 start = signal.from.transform.position;
		Vector3 finish = signal.to.transform.position;
		
		float angle = Mathf.Atan2 (finish.y - start.y, finish.x - start.x) * Mathf.Rad2Deg;
		
		for (int i = 0, l = packets.Count; i < l; i++)
		{
			InformationPacket pac = packets [i];
			float pDis = Mathf.Abs (Mathf.DeltaAngle (pac.angle, angle));
			if (pDis < distance)
			{
				closestPacket = pac;
				distance = pDis;
			}
		}
		
		return closestPacket;
	}
	
	#region Interface Properties
	/// <summary>
	/// Explicit interface members forward to the base class, so the element can be used through
	/// IElement.
	/// </summary>
	int IElement.packetIndex { get { return packetIndex; } set { packetIndex = value; } }
	Transform IElement.transform { get { return base.transform; } }
	Collider IElement.collider { get { return base.collider; } }
	#endregion
}

public class ObjectiveCrossedWires : AbstractObjective 
{
	/// <summary>
	/// Every ordered pair is tested, with each line trimmed at both ends, 1% for the first and 5%
	/// for the second, so signals meeting at a shared element do not count as crossing. Cell
	/// signals are left out, the first crossing returns false, and with no signals the result is
	/// true.
	/// </summary>
	public override bool CheckComplete (GameEngine engine)
	{
		int signalCount = engine.signals.Count;
		for (int i = 0; i < signalCount; i++)
		{
			Signal s1 = engine.signals [i];
			Vector3 s1s = Vector3.Lerp (s1.from.transform.position, s1.to.transform.position, 0.01f);
			Vector3 s1f = Vector3.Lerp (s1.from.transform.position, s1.to.transform.position, 0.99f);

			for (int j = 0; j < signalCount; j++)
			{
				Signal s2 = engine.signals [j];
				
				if (object.ReferenceEquals (s1, s2))
					continue;
				
				if (s2.type == SignalType.Cell || s1.type == SignalType.Cell)
					continue;
				
				Vector3 s2s = Vector3.Lerp (s2.from.transform.position, s2.to.transform.position, 0.05f);
				Vector3 s2f = Vector3.Lerp (s2.from.transform.position, s2.to.transform.position, 0.95f);
				
				Vector3 result = Vector3.zero;
				if (UtilsMath.LineIntersection (s1s, s1f, s2s, s2f, out result))
				{
					return false;
				}
			}
		}

		return true;
	}

}

public class ObjectiveSignalCount : AbstractObjective 
{
	public int signalTarget;
	
	
	public override bool CheckComplete (GameEngine engine)
	{
		// Met when the engine holds at most the target number of signals; with a target of 3,
		// three signals pass and four fail.
		return engine.signalCount <= signalTarget;
	}

	public override Hashtable Serialize ()
	{
		Hashtable values = base.Serialize ();
		values.Add ("signalTarget", this.signalTarget);
		
		return values;
	}
	
	public override void Deserialize (XmlNode node, Dictionary<int, AbstractElement> elementLookup)
	{
		base.Deserialize (node, elementLookup);
		this.signalTarget = int.Parse (node.Attributes ["signalTarget"].InnerText);
	}
}

public class ObjectiveTargetValue : AbstractObjective 
{
	public AbstractTransmitterReceiver informationTarget;
	
	private AbstractElementDisplay _elementDisplay;
	private StarRing _ring;

	/// <summary>
	/// Depends on Deserialize having run first, since it reads informationTarget and the display
	/// set there.
	/// </summary>
	public override void Setup (GameEngine engine)
	{
		base.Setup (engine);
		
		_ring = UtilsGeneric.InstantiateResource<StarRing> ("Prefabs/Game/Display/PrefabStarRing");
		_ring.transform.position = informationTarget.transform.position;
		_ring.Setup (informationTarget, _elementDisplay);
	}
	
	public override bool CheckComplete (GameEngine engine)
	{
		// The target must report its target reached and still hold at least one packet.
		return informationTarget.HasInformationTarget && informationTarget.informationAvailable > 0;
	}
	
	public override Hashtable Serialize ()
	{
		Hashtable values = base.Serialize ();
		// Stores the target's creationID, or -1 without a target; Deserialize resolves it through
		// elementLookup and leaves the target null for -1 or an unknown id.
		values.Add ("informationTarget", informationTarget != null ? informationTarget.creationID : -1);
		
		return values;
	}
	
	public override void Deserialize (XmlNode node, Dictionary<int, AbstractElement> elementLookup)
	{
		base.Deserialize (node, elementLookup);
		
		int targetID = int.Parse (node.Attributes ["informationTarget"].InnerText);
		if (targetID > -1 && elementLookup.ContainsKey (targetID))
		{
			this.informationTarget = elementLookup [targetID] as AbstractTransmitterReceiver;
			
			_elementDisplay = informationTarget.GetComponent<AbstractElementDisplay> ();
			_elementDisplay.EventUpdated += HandleEventUpdated;
		}
	}
	
	/// <summary>
	/// Unsubscribing stops the display from calling this objective after it is destroyed.
	/// </summary>
	protected void OnDestroy ()
	{
		if (_elementDisplay != null)
		{
			_elementDisplay.EventUpdated -= HandleEventUpdated;
		}
	}

	private void HandleEventUpdated (AbstractElementDisplay sender)
	{
		// The ring is active while the target holds any packet.
		_ring.ToggleActive (informationTarget.informationAvailable > 0);
	}
	

}
