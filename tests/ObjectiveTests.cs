/*
 * Checks the level objectives and their XML round trip. The first three tests play levels 3, 4 and
 * 1, then read objective state through ObjectiveDone or by calling CheckComplete directly,
 * counting StarRing objects to see a ring appear. The last test serializes elements and objectives
 * to Hashtables, turns each into an XmlElement whose attributes hold the values as strings, and
 * deserializes it into a fresh copy, passing a creation-id lookup only where an objective refers
 * to an element.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Xunit;

public class ObjectiveTests : GameTest
{
	[Fact]
	public void CrossingWiresFailTheCrossedWiresObjective ()
	{
		// Crossing wires still complete level 3 but leave objective 0 undone; the uncrossed
		// pairing passes it.
		Assert.True (Play (3, "1-4", "2-3").levelComplete);
		Assert.False (ObjectiveDone (3, 0));

		Play (3, "1-3", "2-4");
		Assert.True (ObjectiveDone (3, 0));
	}

	[Fact]
	public void SignalCountPassesAtItsTargetAndFailsAbove ()
	{
		// Level 4 allows 1 signal.
		Assert.True (Play (4, "1-2", "1-2").levelComplete);
		// Two wires where one is allowed complete the level but fail the count.
		Assert.False (ObjectiveDone (4, 0));

		GameEngine engine = Play (4);
		Wire (engine, "1-2");
		// Drawing a second wire and removing it before the frame leaves one signal in place, which
		// passes.
		engine.RemoveSignal (Wire (engine, "1-2"));
		engine.gameObject.SendMessage ("Update");
		Assert.True (engine.levelComplete);
		Assert.True (ObjectiveDone (4, 0));
	}

	[Fact]
	public void TargetValuePassesOnceItsReceiverHasItsTargetAndShowsItsRing ()
	{
		// Level 1's objective watches receiver 3.
		int ringsShown = UnityEngine.Object.FindObjectsOfType<StarRing> ().Length;
		GameEngine engine = Play (1, "1-2");
		// Objectives from earlier Play calls are still present, so the match is made on receiver 3
		// of this engine.
		ObjectiveTargetValue objective = Array.Find (UnityEngine.Object.FindObjectsOfType<ObjectiveTargetValue> (), found => found.informationTarget == Receiver (engine, 3));
		Assert.False (objective.CheckComplete (engine));
		// While the target is unmet, no ring is added.
		Assert.Equal (ringsShown, UnityEngine.Object.FindObjectsOfType<StarRing> ().Length);

		Wire (engine, "1-3");
		engine.gameObject.SendMessage ("Update");
		Assert.True (objective.CheckComplete (engine));
		// Meeting the target adds exactly one ring, and level 1's objective at index 1 is recorded
		// as done.
		Assert.Equal (ringsShown + 1, UnityEngine.Object.FindObjectsOfType<StarRing> ().Length);
		Assert.True (ObjectiveDone (1, 1));
	}

	[Fact]
	public void SerializedLayoutDeserializesToTheSameValues ()
	{
		Transmitter transmitter = new GameObject ("Transmitter").AddComponent<Transmitter> ();
		transmitter.startAmount = 4;
		transmitter.groupTransmitter = ElementGroup.Satellite;
		transmitter.angleOffset = 12.5f;
		Transmitter transmitterCopy = new GameObject ("Transmitter").AddComponent<Transmitter> ();
		XmlElement node = ToNode (transmitter.Serialize ());
		transmitterCopy.Deserialize (node, null);
		Assert.Equal (4, transmitterCopy.startAmount);
		Assert.Equal (ElementGroup.Satellite, transmitterCopy.groupTransmitter);
		Assert.Equal (12.5f, transmitterCopy.angleOffset);
		node.RemoveAttribute ("angleOffset");
		// With the attribute removed, deserializing sets the offset to 0 rather than keeping the
		// earlier 12.5.
		transmitterCopy.Deserialize (node, null);
		Assert.Equal (0f, transmitterCopy.angleOffset);

		Receiver receiver = new GameObject ("Receiver").AddComponent<Receiver> ();
		receiver.creationID = 7;
		// The receiver gets its target from a hand-built node and is then round-tripped into a
		// second receiver.
		receiver.Deserialize (ToNode (new Hashtable { { "target", 3 } }), null);
		Receiver receiverCopy = new GameObject ("Receiver").AddComponent<Receiver> ();
		receiverCopy.Deserialize (ToNode (receiver.Serialize ()), null);
		Assert.Equal (3, receiverCopy.informationTarget);

		ObjectiveSignalCount signalCount = new GameObject ("Objective").AddComponent<ObjectiveSignalCount> ();
		signalCount.signalTarget = 2;
		ObjectiveSignalCount signalCountCopy = new GameObject ("Objective").AddComponent<ObjectiveSignalCount> ();
		signalCountCopy.Deserialize (ToNode (signalCount.Serialize ()), null);
		Assert.Equal (2, signalCountCopy.signalTarget);

		Dictionary<int, AbstractElement> elementLookup = new Dictionary<int, AbstractElement> { { 7, receiver } };
		ObjectiveTargetValue targetValue = new GameObject ("Objective").AddComponent<ObjectiveTargetValue> ();
		targetValue.informationTarget = receiver;
		ObjectiveTargetValue targetValueCopy = new GameObject ("Objective").AddComponent<ObjectiveTargetValue> ();
		// The lookup maps 7, the receiver's creationID, back to the same instance, which
		// Assert.Same checks.
		targetValueCopy.Deserialize (ToNode (targetValue.Serialize ()), elementLookup);
		Assert.Same (receiver, targetValueCopy.informationTarget);
	}

	private static XmlElement ToNode (Hashtable values)
	{
		XmlElement node = new XmlDocument ().CreateElement ("element");
		foreach (DictionaryEntry value in values)
			node.SetAttribute ((string)value.Key, value.Value.ToString ());
		return node;
	}
}
