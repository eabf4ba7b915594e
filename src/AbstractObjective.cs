/*
 * Base for a level's goals: GameEngine builds each from its objective node, calls Setup after
 * every element's Setup, and asks CheckComplete when the level completes.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public abstract class AbstractObjective : MonoBehaviour 
{
	//  Public Methods
	//------------------------------
	public virtual void Setup (GameEngine engine)
	{}
	
	public abstract bool CheckComplete (GameEngine engine);
	
	public virtual Hashtable Serialize ()
	{
		return new Hashtable ();
	}
	
	public virtual void Deserialize (XmlNode node, Dictionary<int, AbstractElement> elementLookup)
	{}
}
