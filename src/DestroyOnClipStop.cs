/*
 * Plays one clip once the audio source exists and is active, then destroys the object after the
 * clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(GvrAudioSource))]
public class DestroyOnClipStop : MonoBehaviour
{
	GvrAudioSource source;
	bool wasPlaying;

	void Start()
	{
		source = GetComponent<GvrAudioSource>();
	}

	IEnumerator setUp(AudioClip clip)
	{
		// Waits frame by frame because Play may be called before Start has fetched the source.
		while(source == null || !source.isActiveAndEnabled)
		{
			yield return null;
		}
		source.PlayOneShot(clip);
		Invoke("destroy", clip.length);
	}

	public void Play(AudioClip clip)
	{
		StartCoroutine("setUp", clip);
	}

	void destroy()
	{
		Destroy(gameObject);
	}
}
