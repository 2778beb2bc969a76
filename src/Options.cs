/*
 * Drives the options panel, where each setting has an on object and an off object and only one of
 * each pair is shown. Start reads both settings from PlayerPrefs, treating a missing value as on.
 * Each click handler swaps the pair and writes 0 or 1 back.
 */
using UnityEngine;

public class Options : MonoBehaviour {
    public GameObject Music;
    public GameObject MusicOff;
    public GameObject Fx;
    public GameObject FxOff;

	// Use this for initialization
	void Start () {
	    var music = PlayerPrefs.GetInt("Music", 1) == 1;
        var fx = PlayerPrefs.GetInt("FX", 1) == 1;
        Music.SetActive(music);
        MusicOff.SetActive(!music);
        Fx.SetActive(fx);
        FxOff.SetActive(!fx);
	}
	
	public void OnMusicClick() {
        Music.SetActive(false);
        MusicOff.SetActive(true);
        // Start treats any stored value other than 1 as off.
        PlayerPrefs.SetInt("Music", 0);
        // Only music has a live mute here; the FX setting is read when an effect plays.
        MusicController.I.Mute(true);
    }

    public void OnMusicOffClick() {
        Music.SetActive(true);
        MusicOff.SetActive(false);
        PlayerPrefs.SetInt("Music", 1);
        MusicController.I.Mute(false);
    }

    public void OnFxClick() {
        Fx.SetActive(false);
        FxOff.SetActive(true);
        PlayerPrefs.SetInt("FX", 0);
    }

    public void OnFxOffClick() {
        Fx.SetActive(true);
        FxOff.SetActive(false);
        PlayerPrefs.SetInt("FX", 1);
    }

    public void OnDevClick() {
        Application.OpenURL("http://www.developer.example");
    }

    public void OnRestoreClick()
    {
        // Restoring only proceeds once the purchaser has finished store initialization; before
        // that it only logs.
        Purchaser.I.RestorePurchases();
    }
}
