using UnityEngine;

/// <summary>
/// Used to hide gameobjects not meant for native android builds
/// </summary>
public class IosOnly : MonoBehaviour 
{
	/// <summary>
	/// Runs on every activation, so the object switches itself straight back off.
	/// </summary>
	private void OnEnable()
	{
		gameObject.SetActive(false);
	}
}
