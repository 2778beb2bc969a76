/*
 * Holds the player's crosshair charge display and line-of-sight checks from the player's position
 * to a bird.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    public static Player I;
    public Renderer CrosshairFill;
	private new Transform transform;
    public LayerMask RaycastLayerMask;
	public LayerMask RaycastLayerMaskPassThrough;
	public int Frags;

    void Awake() {
        I = this;
    }

    void Start() {
		Application.targetFrameRate = 60;
		transform = GetComponent<Transform> ();

    }

	public void UpdateCharge(float charge) {
        CrosshairFill.material.SetFloat("_Progress", charge);
    }
	
	public bool HasLineOfSight(Collider bird, bool passThroughBirds)
	{
		if (!passThroughBirds)
		{
			RaycastHit info;
			// Without pass-through, a ray up to 100 units must hit this bird first.
			if (Physics.Raycast(transform.position, bird.transform.position - transform.position, out info, 100, RaycastLayerMask))
			{
				return info.collider == bird;
			}
			return false;
		}
		else
		{
			// With pass-through, any hit on the other mask blocks the shot.
			return !Physics.Linecast(transform.position, bird.transform.position, RaycastLayerMaskPassThrough);
		}
	}
}
