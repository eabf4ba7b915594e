/*
 * Builds a level's elements and objectives from its level node on Start, then on each Update steps
 * every transmitter and marks the level complete once all receivers reach their targets. Wires go
 * through CreateSignal and RemoveSignal, which keep the engine's list and the transmitter's own
 * list in step. Packets sit in one list with the element each is at, which receivers read through
 * GetPacketsAtElement. levelID must be set before Start.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

public class GameEngine : MonoBehaviour 
{
	//  Public Properties
	//------------------------------
	public int levelID;
	
	
	//  Private Variables
	//------------------------------
	private LevelVO _level;
	private List<AbstractElement> _elements = new List<AbstractElement> ();
	private List<ITransmitter> _transmitters = new List<ITransmitter> ();
	private List<IReceiver> _receivers = new List<IReceiver> ();
	private List<InformationPacket> _packets = new List<InformationPacket> ();
	/// <summary>
	/// Pairs each objective component with its data, whose id CompleteLevel records progress under.
	/// </summary>
	private Dictionary<AbstractObjective, ObjectiveVO> _objectives = new Dictionary<AbstractObjective, ObjectiveVO> ();
	
	
	//  Public Accessors
	//------------------------------
	public List<Signal> signals { get; private set; }
	public int signalCount { get { return signals.Count; } }
	public bool levelComplete { get; private set; }
	
	
	//  MonoBehaviour Methods
	//------------------------------
	protected void Start ()
	{
		signals = new List<Signal> ();
		_level = DataController.GetLevelForID (levelID);
		
		// Every element is created before any is deserialized, so each can look up the others.
		XmlNodeList elementNodes = _level.node.SelectNodes ("element");
		Dictionary<int, AbstractElement> elementLookup = new Dictionary<int, AbstractElement> ();
		foreach (XmlNode node in elementNodes)
		{
			// type must name a class that Type.GetType can load and that derives from
			// AbstractElement; otherwise building the level fails here.
			string type = node.Attributes ["type"].InnerText;
			AbstractElement element = (AbstractElement)new GameObject (type).AddComponent (Type.GetType (type));
			element.creationID = int.Parse (node.Attributes ["id"].InnerText);
			element.transform.position = new Vector3 (float.Parse (node.Attributes ["x"].InnerText), float.Parse (node.Attributes ["y"].InnerText), 0f);
			
			// A duplicate id throws here, as Dictionary.Add does.
			elementLookup.Add (element.creationID, element);
			_elements.Add (element);
			// An element that is both a transmitter and a receiver joins both lists.
			if (element is ITransmitter)
				_transmitters.Add (element as ITransmitter);
			if (element is IReceiver)
				_receivers.Add (element as IReceiver);
		}
		
		// _elements and elementNodes are both in node order, so index i pairs each node with the
		// element made from it.
		for (int i = 0; i < elementNodes.Count; i++)
			_elements [i].Deserialize (elementNodes [i], elementLookup);
		
		foreach (ObjectiveVO objectiveVO in _level.objectives)
		{
			string type = objectiveVO.node.Attributes ["type"].InnerText;
			AbstractObjective objective = (AbstractObjective)new GameObject (type).AddComponent (Type.GetType (type));
			objective.Deserialize (objectiveVO.node, elementLookup);
			_objectives.Add (objective, objectiveVO);
		}
		
		// Setup gives each element this engine, which informationAvailable needs; it runs only
		// after every element and objective is deserialized.
		foreach (AbstractElement element in _elements)
			element.Setup (this);
		foreach (AbstractObjective objective in _objectives.Keys)
			objective.Setup (this);
	}
	
	protected void Update ()
	{
		EngineUpdate iteration = new EngineUpdate ();
		for (int i = 0, l = _transmitters.Count; i < l; i++)
			_transmitters [i].UpdateSignals (iteration);
		
		// The level completes once, when every receiver has its target.
		if (!levelComplete && _receivers.TrueForAll (receiver => receiver.HasInformationTarget))
		{
			levelComplete = true;
			CompleteLevel ();
		}
	}
	
	
	//  Public Methods
	//------------------------------
	/// <summary>
	/// Packets cross a wire within the update they are sent in, so none is ever between elements:
	/// the signal and iteration it is created on are not kept.
	/// </summary>
	public InformationPacket CreatePacket (IElement element, Signal signal, EngineUpdate iteration, float angle)
	{
		InformationPacket packet = new InformationPacket (element, angle);
		_packets.Add (packet);
		
		return packet;
	}
	
	public InformationPacket[] GetPacketsAtElement (IElement element)
	{
		// Matches by reference and returns a new array on each call.
		return _packets.FindAll (packet => packet.element == element).ToArray ();
	}
	
	/// <summary>
	/// Returns null, and wires nothing, where the transmitter takes no more signals.
	/// </summary>
	public Signal CreateSignal (ITransmitter from, IReceiver to)
	{
		// Nothing checks for an existing wire between the same pair, so each accepted call adds
		// another Signal.
		if (!from.HasSignalsEnabled)
			return null;
		
		Signal signal = new Signal (from, to);
		signals.Add (signal);
		from.AddOutgoingSignal (signal);
		
		return signal;
	}
	
	public void RemoveSignal (Signal signal)
	{
		signals.Remove (signal);
		signal.from.RemoveOutgoingSignal (signal);
	}
	
	
	//  Private Methods
	//------------------------------
	private void CompleteLevel ()
	{
		// Objectives are judged only at this moment, so one not met now is not recorded;
		// SetObjectiveComplete records each objective once.
		PlayerController.SetLevelComplete (_level);
		
		foreach (KeyValuePair<AbstractObjective, ObjectiveVO> objective in _objectives)
			if (objective.Key.CheckComplete (this))
				PlayerController.SetObjectiveComplete (objective.Value);
		
		AnalyticsController.TrackLevelEvent (_level, "Complete");
		AchievementController.UpdateAchievements (_level.world);
	}
}
