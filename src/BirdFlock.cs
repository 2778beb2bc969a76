using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one spawn event's birds. Once the last is shot or has escaped, the next spawn event is
/// brought forward and the flock goes.
/// </summary>
public class BirdFlock : MonoBehaviour
{
	/// <summary>
	/// Flocks spawned in the current level; Level.reset starts the count again.
	/// </summary>
	public static int Spawned;

	private int index;
	private List<BirdBehavior> birds;

	public void Init(List<BirdBehavior> birds)
	{
		this.birds = birds;
		index = Spawned++;
	}

	void Update()
	{
		birds.RemoveAll(bird => bird == null);
		if (birds.Count == 0)
		{
			Level.I.ForceSpawn(index + 1);
			Destroy(gameObject);
		}
	}
}
