using UnityEngine;

/// <summary>
/// The ring around an objective's target, shown while the target holds packets.
/// </summary>
public class StarRing : MonoBehaviour 
{
	//  Public Methods
	//------------------------------
	public void Setup (AbstractTransmitterReceiver target, AbstractElementDisplay display)
	{
		ToggleActive (target.informationAvailable > 0);
	}
	
	public void ToggleActive (bool active)
	{
		gameObject.SetActive (active);
	}
}
