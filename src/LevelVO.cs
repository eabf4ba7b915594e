/*
 * Holds one level read from its node: id, name, its world's id and its objectives in node order,
 * with the node kept for GameEngine to build the level from.
 */
using System.Xml;

public class LevelVO 
{
	public int id;
	public string name;
	public int world;
	public ObjectiveVO[] objectives;
	/// <summary>
	/// The level's element and objective nodes, which GameEngine loads.
	/// </summary>
	public XmlNode node;
	
	
	public LevelVO (XmlNode node, int world)
	{
		this.id = int.Parse (node.Attributes ["id"].InnerText);
		this.name = node.Attributes ["name"].InnerText;
		this.world = world;
		this.node = node;
		
		XmlNodeList objectiveNodes = node.SelectNodes ("objective");
		this.objectives = new ObjectiveVO[objectiveNodes.Count];
		for (int i = 0; i < objectives.Length; i++)
			objectives [i] = new ObjectiveVO (objectiveNodes [i]);
	}
}
