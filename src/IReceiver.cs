public interface IReceiver : IElement 
{
	bool HasInformationTarget { get; }
	int informationTarget { get; }
	int informationRecieved { get; }
	
	/// <summary>
	/// Called by a signal once the packets are at this receiver.
	/// </summary>
	void ReceivePackets (InformationPacket[] packets);
}
