using UnityEngine;

/// <summary>
/// Flies forward from its spawn point. While its vision trigger touches something it climbs away;
/// after FlyTime it escapes without counting as a kill.
/// </summary>
public class BirdBehavior : MonoBehaviour
{
	public float Speed;
	public float FlyTime;

	private bool obstacle;

	void Start()
	{
		Invoke("escape", FlyTime);
	}

	void Update()
	{
		if (obstacle)
		{
			transform.position += Vector3.up * Speed * Time.deltaTime;
		}
		transform.Translate(new Vector3(0, 0, Speed * Time.deltaTime));
	}

	public void OnObstacleStay()
	{
		obstacle = true;
	}

	public void OnObstacleExit()
	{
		obstacle = false;
	}

	void escape()
	{
		Destroy(gameObject);
	}
}
