public enum SignalType { Cable, Cell }

/// <summary>
/// A wire from a transmitter to a receiver.
/// </summary>
public class Signal 
{
	public ITransmitter from;
	public IReceiver to;
	public SignalType type;
	
	
	public Signal (ITransmitter from, IReceiver to)
	{
		this.from = from;
		this.to = to;
		this.type = from.signalType;
	}
	
	
	//  Public Methods
	//------------------------------
	/// <summary>
	/// The packets arrive at the receiver within the update they are sent in. Only when
	/// notifyReceiver is set is the receiver told of them.
	/// </summary>
	public void AddPackets (InformationPacket[] packets, EngineUpdate iteration, bool notifyReceiver)
	{
		for (int i = 0; i < packets.Length; i++)
			packets [i].element = to;
		
		if (notifyReceiver)
			to.ReceivePackets (packets);
	}
}
