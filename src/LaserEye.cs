/*
 * Toggles the eye at random each frame: a visible eye hides with chance 1/HideChance, and a hidden
 * one shows with chance 1/ShowChance.
 */
using UnityEngine;

public class LaserEye : MonoBehaviour
{
	public int HideChance;
	public int ShowChance;

	public GameObject Eye;

	bool active = true;

    void Update()
	{
		if(active)
		{
			if (Random.Range(0,HideChance) == 0)
			{
				active = false;
				Eye.SetActive(false);
			}
		}
		else
		{
			if (Random.Range(0,ShowChance) == 0)
			{
				active = true;
				Eye.SetActive(true);
			}
		}
	}
}
