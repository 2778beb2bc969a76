/*
 * Builds a flock at spawn points in front of the player. Spawn filters the requested indices with
 * SpawnVisible, substitutes other forward points for the rejected ones, and pads any shortfall
 * from the requested list. It then creates one bird per chosen point under the flock and
 * initialises the flock with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

public class BirdSpawner : MonoBehaviour
{
	public static BirdSpawner I;

	public GameObject FlockPrefab;

	public Transform[] spawns;

	void Awake()
	{
		I = this;
	}

	public void Spawn(int[] spawnIDs)
	{
		BirdFlock flock = Instantiate(FlockPrefab).GetComponent<BirdFlock>();
		List<BirdBehavior> birds = new List<BirdBehavior>();
		Transform playerTransform = Player.I.transform;
		List<int> availableSpawns = new List<int>();
		foreach(int spawn in spawnIDs)
		{
			if (SpawnVisible(spawn, playerTransform))
			{
				availableSpawns.Add(spawn);
			}
		}
		int remainingSpawns = spawnIDs.Length - availableSpawns.Count;
		// Each pass adds at most one unrequested forward point, taking the lowest index not
		// already chosen; if no such point exists, the pass adds nothing.
		for (int i = 0; i < remainingSpawns; i++)
		{
			for (int s = 0; s < spawns.Length; s++)
			{
				if (availableSpawns.Contains(s))
				{
					continue;
				}
				if (SpawnVisible(s, playerTransform))
				{
					availableSpawns.Add(s);
					break;
				}
			}
		}
		remainingSpawns = spawnIDs.Length - availableSpawns.Count;
		if (remainingSpawns > 0)
		{
			// The shortfall is filled with the first requested IDs in order, so for {2,5,7} with
			// only 5 forward and no substitutes, the list becomes 5, 2, 5.
			for (int i = 0; i < remainingSpawns; i++)
			{
				availableSpawns.Add(spawnIDs[i]);
			}
		}

		foreach (int spawn in availableSpawns)
		{
			BirdBehavior bird = Instantiate(Level.I.BirdPrefab, spawns[spawn].position, spawns[spawn].rotation).GetComponent<BirdBehavior>();
			birds.Add(bird);
			bird.transform.parent = flock.transform;
		}

		flock.Init(birds);
	}

	bool SpawnVisible(int spawn, Transform playerTransform)
	{
		Vector3 direction = spawns[spawn].position - playerTransform.position;
		// A positive dot product means the point lies in the player's forward half-space; distance
		// and occlusion are not considered.
		float d = Vector3.Dot(direction, playerTransform.forward);
		return d > 0;
	}
}
