/// <summary>
/// One thing the player did during a level session.
/// </summary>
public class RecordedAction 
{
	public float time;
	public string action;
	
	
	public override string ToString ()
	{
		return time + ":" + action;
	}
}
