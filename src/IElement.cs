/*
 * Met by AbstractElement through its packetIndex and Component's transform and collider.
 */
using UnityEngine;

public interface IElement 
{
	int packetIndex { get; set; }
	Transform transform { get; }
	Collider collider { get; }
}
