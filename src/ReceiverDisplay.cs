/// <summary>
/// The receiver's display. Drawing is the engine's; this only tells its listeners.
/// </summary>
public class ReceiverDisplay : AbstractElementDisplay 
{
}
