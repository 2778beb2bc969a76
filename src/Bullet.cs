/*
 * Each bullet registers in a static list and aims at a bird under the screen centre if the ray
 * finds one. It then flies forward until it touches a trigger or its Lifetime elapses, and Reset
 * destroys every live bullet at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class Bullet : MonoBehaviour
{
	public LayerMask BirdLayer;
	public float Speed;
	public float Lifetime;

	private static List<Bullet> bullets = new List<Bullet>();

	void Awake()
	{
		bullets.Add(this);
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2));
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, BirdLayer))
		{
			transform.LookAt(hit.transform);
		}
		Invoke("Die", Lifetime);
	}

	void Update()
	{
		transform.Translate(new Vector3(0,0,Speed*Time.deltaTime));
	}

	void OnTriggerEnter(Collider trigger)
	{
		// The exact comparison matches only when BirdLayer holds a single layer, and any trigger
		// contact destroys the bullet.
		if (1<<trigger.gameObject.layer == BirdLayer.value)
		{
			Weapon.I.ShootBullet(trigger.GetComponent<BirdBehavior>());
		}
		bullets.Remove(this);
		Destroy(gameObject);
	}

	void Die()
	{
		bullets.Remove(this);
		Destroy(gameObject);
	}

	public static void Reset()
	{
		foreach (Bullet bullet in bullets)
		{
			bullet.CancelInvoke();
			Destroy(bullet.gameObject);
		}
		bullets.Clear();
	}
}
