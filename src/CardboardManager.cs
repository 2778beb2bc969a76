/*
 * Persists the VR mode flag in PlayerPrefs, defaulting to on, and applies it to the GvrViewer on
 * enable and whenever it is toggled.
 */
using UnityEngine;

public class CardboardManager : MonoBehaviour
{
	GvrViewer cardboard;

	public bool VrEnabled {
		get
		{
			return PlayerPrefs.GetInt("VrEnabled", 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("VrEnabled", value ? 1 : 0);
			cardboard.VRModeEnabled = value;
		}
	}

	void OnEnable()
	{
		if (cardboard == null)
		{
			cardboard = GetComponent<GvrViewer>();
		}
		cardboard.VRModeEnabled = VrEnabled;
	}

	public void OnVrToggle()
	{
		VrEnabled = !VrEnabled;
	}
}
