using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public enum ElementGroup { Telegraph, Telephone, Computer, Broadcast, Satellite, Cellular, Advanced }

public abstract class AbstractElement : MonoBehaviour 
{
	//  Public Properties
	//------------------------------
	/// <summary>
	/// The element's id in the level data, which wires and objectives refer to.
	/// </summary>
	public int creationID;
	
	
	//  Public Accessors
	//------------------------------
	public int packetIndex { get; set; }
	public GameEngine engine { get; private set; }
	
	
	//  Public Methods
	//------------------------------
	public virtual void Setup (GameEngine engine)
	{
		this.engine = engine;
	}
	
	public abstract Hashtable Serialize ();
	
	public abstract void Deserialize (XmlNode node, Dictionary<int, AbstractElement> elementLookup);
}
