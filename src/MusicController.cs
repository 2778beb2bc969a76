/*
 * Wraps the required AudioSource. PlayMusic swaps clip, volume and start time and plays only when
 * the Music pref is 1 (the default). Mute stops the source or starts it again.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicController : MonoBehaviour {
    public static MusicController I;
    private AudioSource audioSource;

    void Awake() {
        audioSource = GetComponent<AudioSource>();
        I = this;
    }

    public void PlayMusic(AudioClip clip, float volume = 1, float time = 0) {
        audioSource.clip = clip;
        audioSource.volume = volume;
        audioSource.time = time;
        if (PlayerPrefs.GetInt("Music", 1) == 1) {
            audioSource.Play();
        }
    }

    public void Mute(bool mute) {
        // Acts only on a state change, so repeated calls don't restart playback.
        if (mute && audioSource.isPlaying) {
            audioSource.Stop();
        } else if (!mute && !audioSource.isPlaying) {
            audioSource.Play();
        }
    }
}
