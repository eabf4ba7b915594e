using System.Xml;

public class ObjectiveVO 
{
	/// <summary>
	/// Unique across the whole game, so progress can be kept by it.
	/// </summary>
	public int id;
	public XmlNode node;
	
	
	public ObjectiveVO (XmlNode node)
	{
		this.id = int.Parse (node.Attributes ["id"].InnerText);
		this.node = node;
	}
}
