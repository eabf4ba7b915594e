public class InformationPacket 
{
	/// <summary>
	/// The element the packet is at.
	/// </summary>
	public IElement element;
	public float angle;
	
	
	public InformationPacket (IElement element, float angle)
	{
		this.element = element;
		this.angle = angle;
	}
}
