/// <summary>
/// Transmitters hold their outgoing wires, which GameEngine adds and removes, and step them on each
/// engine Update.
/// </summary>
public delegate void TransmitterEvent (ITransmitter sender);

public enum TransmitterType { Single, Many }

public interface ITransmitter : IElement 
{
	bool HasSignalsEnabled { get; }
	SignalType signalType { get; }
	
	void AddOutgoingSignal (Signal signal);
	void RemoveOutgoingSignal (Signal signal);
	void UpdateSignals (EngineUpdate iteration);
}
