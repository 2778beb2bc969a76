using UnityEngine;
using System.Collections;
using VoxelBusters.NativePlugins;

public class UIController : MonoBehaviour {
    private const string GAME_URL = "http://www.game.example/";

    public static UIController I;
    public GameObject Title;
    public GameObject MainMenu;
    public GameObject Options;
    public GameObject LevelSelect;
    public GameObject VrScreen;
    public GameObject VrPrepare;
    public AudioClip MenuMusic;
    public float MusicVolume = 1;

    void Awake() {
        I = this;
    }
	
    // Use this for initialization
	void Start () {
        MusicController.I.PlayMusic(MenuMusic, MusicVolume, 0);
	}

    public void OnTitleClick() {
        Title.SetActive(false);
        MainMenu.SetActive(true);
    }

    public void OnPlayClick() {
        MainMenu.SetActive(false);
        LevelSelect.SetActive(true);
    }

    public void OnOptionsClick() {
        MainMenu.SetActive(false);
        Options.SetActive(true);
    }

    public void OnShareClick()
    {
        ShareSheet shareSheet = new ShareSheet();
        shareSheet.URL = GAME_URL;
        shareSheet.Text = "Play Cyclops Duck Hunt in VR!";
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(shareSheet, null);
    }

    public void OnLevelSelectBackClick() {
        LevelSelect.SetActive(false);
        MainMenu.SetActive(true);
    }

    public void OnOptionsBackClick() {
        Options.SetActive(false);
        MainMenu.SetActive(true);
    }

    public void ShowVrScreen() {
        LevelSelect.SetActive(false);
        VrScreen.SetActive(true);
    }

    public void OnVrScreenBackClick() {
        VrScreen.SetActive(false);
        LevelSelect.SetActive(true);
    }

    public void OnVrScreenVR() {
        // The flag is 1 here and 0 in OnVrScreenRegular, and in both paths it is saved before
        // StartGame is called.
        PlayerPrefs.SetInt("VrEnabled", 1);
        VrScreen.SetActive(false);
        VrPrepare.SetActive(true);
        // The coroutine is started by its name, so renaming vrPrepare means changing this string
        // too.
        StartCoroutine("vrPrepare");
    }

    public void OnExitGame() {
        // Returning from a game reuses the main menu's play path to land on level select, and then
        // restarts the menu music from the beginning.
        OnPlayClick();
        MusicController.I.PlayMusic(MenuMusic, MusicVolume, 0);
    }

    IEnumerator vrPrepare() {
        yield return new WaitForSeconds(3);
        VrPrepare.SetActive(false);
        GameController.I.StartGame(true);
    }

    public void OnVrScreenRegular() {
        PlayerPrefs.SetInt("VrEnabled", 0);
        VrScreen.SetActive(false);
        GameController.I.StartGame(true);
    }
}
