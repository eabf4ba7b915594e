/*
 * Holds one world read from its node: id, name and the ids of its levels in node order, which
 * PlayerController uses to judge completion.
 */
using System.Xml;

public class WorldVO 
{
	public int id;
	public string name;
	public int[] levels;
	
	
	public WorldVO (XmlNode node)
	{
		this.id = int.Parse (node.Attributes ["id"].InnerText);
		this.name = node.Attributes ["name"].InnerText;
		
		XmlNodeList levelNodes = node.SelectNodes ("level");
		this.levels = new int[levelNodes.Count];
		for (int i = 0; i < levels.Length; i++)
			levels [i] = int.Parse (levelNodes [i].Attributes ["id"].InnerText);
	}
}
