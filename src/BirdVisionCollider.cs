/*
 * Relays trigger stay and exit events, from any collider, to the linked bird.
 */
using UnityEngine;

public class BirdVisionCollider : MonoBehaviour
{
	public BirdBehavior Bird;

	void OnTriggerStay(Collider trigger)
	{
		Bird.OnObstacleStay();
	}

	void OnTriggerExit(Collider trigger)
	{
		Bird.OnObstacleExit();
	}
}
