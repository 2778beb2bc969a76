/*
 * Scales the assigned transform between zero and full size by a charge fraction, through a static
 * handle held while enabled.
 */
using UnityEngine;

public class ChargeFlare : MonoBehaviour
{
	private static ChargeFlare i;

	[SerializeField]
	private Transform thisTm;

    private void OnEnable()
    {
	    i = this;
    }

    private void OnDisable()
    {
	    // Any disabled instance clears the handle, so Charge does nothing afterward.
	    i = null;
    }

    public static void Charge(float t)
    {
	    if (i != null)
	    {
		    i.SetCharge(t);
	    }
    }

    public void SetCharge(float t)
    {
	    // Lerp clamps t, so 0.5 gives half scale.
	    thisTm.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t);
    }
}
