/*
 * Pushes the Level value to the Animator's integer parameter each time the object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BurningBuilding : MonoBehaviour {
	public int Level;

	void OnEnable()
	{
		GetComponent<Animator>().SetInteger("Level", Level);
	}
}
