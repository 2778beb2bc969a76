using UnityEngine;

/// <summary>
/// Charges while a bird in sight is under the crosshair and fires a bullet from the eye when full.
/// </summary>
public class Weapon : MonoBehaviour
{
	public static Weapon I;

	public LayerMask BirdLayer;
	public Transform Eye;
	public GameObject BulletPrefab;
	public AudioClip ShotClip;
	public AudioClip DeathClip;
	/// <summary>
	/// Indexed by upgrade number; upgrade 0 is the plain weapon.
	/// </summary>
	public Upgrade[] Upgrades;

	private Upgrade upgrade;
	private float charge;

	[System.Serializable]
	public class Upgrade
	{
		public float ChargeTime;
		public bool PassThroughBirds;
	}

	void Awake()
	{
		I = this;
	}

	void Update()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2));
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, BirdLayer) && Player.I.HasLineOfSight(hit.collider, upgrade.PassThroughBirds))
		{
			charge += Time.deltaTime / upgrade.ChargeTime;
			if (charge >= 1)
			{
				// Bullet.Awake aims from the eye at the bird under the crosshair.
				Instantiate(BulletPrefab, Eye.position, Eye.rotation);
				playClip(Eye.position, ShotClip);
				charge = 0;
			}
		}
		else
		{
			charge = 0;
		}
		Player.I.UpdateCharge(charge);
		ChargeFlare.Charge(charge);
	}

	public void ShootBullet(BirdBehavior bird)
	{
		Level.I.BirdKilled(bird.transform.position);
		playClip(bird.transform.position, DeathClip);
		Destroy(bird.gameObject);
	}

	public void reset()
	{
		charge = 0;
		Bullet.Reset();
		upgrade = Upgrades[ZPlayerPrefs.GetInt("UpgradeArmed", 0)];
	}

	public void CleanUp()
	{
		Bullet.Reset();
		charge = 0;
		Player.I.UpdateCharge(0);
		ChargeFlare.Charge(0);
	}

	void playClip(Vector3 position, AudioClip clip)
	{
		// Effects play only while the FX setting is on.
		if (PlayerPrefs.GetInt("FX", 1) == 1)
		{
			GameController.I.SpawnOneShotClip(position, clip);
		}
	}
}
