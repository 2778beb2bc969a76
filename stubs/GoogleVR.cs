// Stand-in for the Google VR SDK's viewer and spatial audio source: no stereo rendering, head tracking
// or audio. The viewer keeps the VR mode and the back button; the audio source says what it plays.
using UnityEngine;

public class GvrViewer : MonoBehaviour
{
	public enum BackButtonModes { Off, On }

	public static GvrViewer Instance;

	public bool VRModeEnabled;
	public BackButtonModes BackButtonMode;

	/// <summary>Escape sets it while the mode is not Off; it stays set until ResetBackButton or the mode is Off.</summary>
	public bool BackButtonPressed { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		BackButtonPressed = BackButtonMode != BackButtonModes.Off && (BackButtonPressed || Input.GetKeyDown(KeyCode.Escape));
	}

	public void ResetBackButton()
	{
		BackButtonPressed = false;
	}

	/// <summary>Turns the head, the main camera, to face forward again.</summary>
	public void Recenter()
	{
		Camera.main.transform.localRotation = Quaternion.identity;
	}
}

public class GvrAudioSource : MonoBehaviour
{
	public float gainDb;

	public void PlayOneShot(AudioClip clip)
	{
		Debug.Log("Plays " + clip.name);
	}
}
