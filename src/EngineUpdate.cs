/// <summary>
/// One step of the engine, passed on to the transmitters and their signals.
/// </summary>
public class EngineUpdate 
{
}
