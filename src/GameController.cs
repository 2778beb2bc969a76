/*
 * Runs the session flow between the menu UI and the game. StartGame(int) only picks the level
 * index, and StartGame(bool) then activates that level, swaps UI for Game, configures the VR
 * viewer and restarts the countdown. When a level ends, ShowResults shows the winner screen, a VR
 * result panel or a regular one. RestartGame, PlayNextLevel and EndGame clear flocks and one-shot
 * clips and restore the hidden state. Lifetime kills and the free-upgrade flag live in
 * ZPlayerPrefs, while the VR and music settings are read from plain PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {
    public static GameController I;

    public GameObject UI;
    public GameObject Game;
    public Animator CountdownAnimator;
    public GameObject RegularResultScreen;
    public GameObject VrResultScreen;
    public GameObject WinnerScreen;
    public GameObject CrosshairVrResult;
    public GameObject RegularCrosshair;
    public GameObject OneShotClipPrefab;
    public Level[] Levels;
    public LevelTile[] LevelTiles;
    public UpgradeTile[] UpgradeTiles;
    public int AmountForFreeUpgrade = 500;
    /// <summary>
    /// Indexes both Levels and LevelTiles, so the two arrays are expected to line up.
    /// </summary>
    private int currentLevel;
    /// <summary>
    /// Original parent of the VR result screen, restored by HideResults.
    /// </summary>
    private Transform cachedParent;

    void Awake() {
        I = this;
        cachedParent = VrResultScreen.transform.parent;

        // Initialize runs before any ZPlayerPrefs read below. A SecureVersion of 0 wipes all
        // stored prefs once and then writes 1, so later launches skip the wipe.
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", SystemInfo.deviceUniqueIdentifier);
        if (ZPlayerPrefs.GetInt("SecureVersion", 0) == 0) {
            ZPlayerPrefs.DeleteAll();
            ZPlayerPrefs.SetInt("SecureVersion", 1);
        }
        FixFreeUpgrade();
    }

    void FixFreeUpgrade() {
        int totalKills = ZPlayerPrefs.GetInt("TotalDucksKilled", 0);
        // Repairs the state where the free-upgrade flag is 1 and kills have reached the threshold
        // but Upgrade1 is still 0; for example, with 600 kills and FreeUpgrade 1, the next pending
        // upgrade is granted.
        if (ZPlayerPrefs.GetInt("FreeUpgrade", 0) == 1 
            && totalKills >= AmountForFreeUpgrade 
            && ZPlayerPrefs.GetInt("Upgrade1", 0) == 0) {
            UnlockNextUpgrade();
        }
    }

    public void StartGame(bool resetVr = true) {
        GameObject levelContainer = Levels[currentLevel].LevelContainer;
        levelContainer.SetActive(true);
        Levels[currentLevel].reset();
        // Only the current Level object stays active; other containers are hidden unless they are
        // the same object as the current one, so a shared container stays on.
        for (int i = 0; i < Levels.Length; i++) {
            Levels[i].gameObject.SetActive(i == currentLevel);
            if (Levels[i].LevelContainer != levelContainer) {
                Levels[i].LevelContainer.SetActive(false);
            }
        }
        UI.SetActive(false);
        Game.SetActive(true);
        if (resetVr) {
            GvrViewer.Instance.Recenter();
        }
        // VR mode comes from plain PlayerPrefs and defaults to on.
        GvrViewer.Instance.VRModeEnabled = PlayerPrefs.GetInt("VrEnabled", 1) == 1;
        GvrViewer.Instance.BackButtonMode = GvrViewer.BackButtonModes.On;
        CountdownAnimator.SetTrigger("Restart");
        if (Weapon.I != null) {
            Weapon.I.reset();
        }

    }

    void Update() {
        // The back-button flag is cleared before EndGame so one press ends the game only once.
        if (Game.activeSelf && GvrViewer.Instance.BackButtonPressed) {
            GvrViewer.Instance.ResetBackButton();
            EndGame();
        }
    }

    public void StartGame(int level) {
        // Only stores the index; StartGame(bool) must follow to actually load it.
        currentLevel = level;
    }

    public void RestartGame() {
        GameObject[] flocks = GameObject.FindGameObjectsWithTag("Flock");
        foreach (GameObject flock in flocks) {
            Destroy(flock);
        }
        // clean up clips
        GameObject[] clips = GameObject.FindGameObjectsWithTag("OneShotClip");
        foreach (GameObject clip in clips) {
            Destroy(clip);
        }
        // Resets Level.I, the Level most recently enabled, which StartGame made the current one.
        Level.I.reset();
        HideResults();
        CountdownAnimator.SetTrigger("Restart");
        if (Weapon.I != null) {
            Weapon.I.reset();
        }
    }

    public void ShowResults() {
        if (Level.I.LastLevel && Level.I.GetBirdsKilled() >= Level.I.Goal) {
            ShowWinnerScreen();
            return;
        }
        bool vrEnabled = PlayerPrefs.GetInt("VrEnabled", 1) == 1;
        if (vrEnabled) {
            StartCoroutine("ShowVrResults");
        } else {
            RegularResultScreen.SetActive(true);
        }
    }

    IEnumerator ShowVrResults() {
        VrResultScreen.transform.localPosition = new Vector3(0, 0, 0.3f);
        VrResultScreen.transform.localRotation = Quaternion.identity;
        yield return null;
        // Assigning parent keeps the world pose, so the panel stays where it was placed 0.3 units
        // ahead under its original parent and stops following that parent.
        VrResultScreen.transform.parent = VrResultScreen.transform.parent.parent.parent;
        yield return null;
        VrResultScreen.SetActive(true);
        CrosshairVrResult.SetActive(true);
        RegularCrosshair.SetActive(false);
    }

    public void HideResults() {
        RegularResultScreen.SetActive(false);
        VrResultScreen.SetActive(false);
        // Restoring cachedParent matters because ShowVrResults climbs three levels from the
        // current parent; without this, each call would climb further.
        VrResultScreen.transform.parent = cachedParent;
        CrosshairVrResult.SetActive(false);
        RegularCrosshair.SetActive(true);
    }

    public void ShowWinnerScreen() {
        RegularCrosshair.SetActive(false);
        WinnerScreen.SetActive(true);
        int newKills = Level.I.GetBirdsKilled();
        int oldKills = ZPlayerPrefs.GetInt("TotalDucksKilled", 0);
        // Example: 450 stored plus 60 this run gives 510, which meets the default 500.
        int totalKills = oldKills + newKills;
        ZPlayerPrefs.SetInt("TotalDucksKilled", totalKills);
        // Granted at most once. The flag is set after the unlock, so FixFreeUpgrade can repair a
        // missing upgrade.
        if (ZPlayerPrefs.GetInt("FreeUpgrade", 0) == 0 && totalKills >= AmountForFreeUpgrade) {
            UnlockNextUpgrade();
            ZPlayerPrefs.SetInt("FreeUpgrade", 1);
        }
    }

    public void HideWinnerScreen() {
        WinnerScreen.SetActive(false);
        // EndGame's HideResults turns RegularCrosshair back on afterwards.
        RegularCrosshair.SetActive(false);
        EndGame();
    }

    public void EndGame() {
        GameObject[] flocks = GameObject.FindGameObjectsWithTag("Flock");
        foreach (GameObject flock in flocks) {
            Destroy(flock);
        }
        // clean up clips
        GameObject[] clips = GameObject.FindGameObjectsWithTag("OneShotClip");
        foreach (GameObject clip in clips) {
            Destroy(clip);
        }

        UI.SetActive(true);
        Game.SetActive(false);
        GvrViewer.Instance.BackButtonMode = GvrViewer.BackButtonModes.Off;
        GvrViewer.Instance.VRModeEnabled = false;
        HideResults();
        UIController.I.OnExitGame();
        Levels[currentLevel].LevelContainer.SetActive(false);
        Levels[currentLevel].gameObject.SetActive(false);
        CountdownAnimator.SetTrigger("Restart");
        Weapon.I.CleanUp();
    }

    public bool IsLastLevel() {
        // Based on LevelTiles, not Levels: with 5 tiles, index 4 is last.
        return currentLevel == LevelTiles.Length - 1;
    }

    public bool NextLevelUnlocked() {
        // The bound check keeps currentLevel + 1 in range and returns false on the last level.
        return currentLevel < LevelTiles.Length - 1 ? LevelTiles[currentLevel + 1].IsUnlocked() : false;
    }

    public void UnlockNextLevel(bool skip = false, bool paid = false) {
        // Does nothing on the last level; paid unlocks go through Unlock(skip), others through
        // unlock().
        if (currentLevel < LevelTiles.Length - 1) {
            if (paid) {
                LevelTiles[currentLevel + 1].Unlock(skip);
            } else {
                LevelTiles[currentLevel + 1].unlock();
            }
        }
    }

    public void UnlockLevel(int num) {
        LevelTiles[num].unlock();
    }

    public void UnlockUpgrade(int num) {
        foreach (UpgradeTile tile in UpgradeTiles) {
            // Only the first tile with a matching number is upgraded; no match does nothing.
            if (tile.UpgradeNum == num) {
                tile.upgrade();
                break;
            }
        }
    }

    public UpgradeTile GetNextUpgrade() {
        foreach (UpgradeTile tile in UpgradeTiles) {
            // Walks tiles in array order, skipping number 0 and any whose "Upgrade" + number pref
            // is 1. For example, with Upgrade1 set and Upgrade2 not, tile 2 is returned; null
            // means none remain.
            if (tile.UpgradeNum == 0 || ZPlayerPrefs.GetInt("Upgrade" + tile.UpgradeNum, 0) == 1) {
                continue;
            }
            return tile;
        }
        return null;
    }

    public void UnlockNextUpgrade() {
        UpgradeTile tile = GetNextUpgrade();
        if (tile) {
            tile.upgrade();
        }
    }

    public void ArmUpgrade(int num) {
        foreach (UpgradeTile tile in UpgradeTiles) {
            // Every tile receives the number and decides for itself how to react.
            tile.UpgradeArmed(num);
        }
    }

    public void PlayNextLevel() {
        HideResults();
        // On the last level the index is not advanced, so the same level is replayed; false skips
        // recentering the view.
        if (currentLevel < LevelTiles.Length - 1) {
            StartGame(currentLevel + 1);
        }
        StartGame(false);

    }

    public void SpawnOneShotClip(Vector3 position, AudioClip clip, int gain = 0) {
        GameObject clipGo = GameObject.Instantiate(OneShotClipPrefab);
        // Parented to the main camera first, then placed at the world position.
        clipGo.transform.parent = Camera.main.transform;
        clipGo.transform.position = position;
        clipGo.GetComponent<DestroyOnClipStop>().Play(clip);
        clipGo.GetComponent<GvrAudioSource>().gainDb = gain;
    }
}
