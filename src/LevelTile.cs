/*
 * Shows either a level's play button or its unlock button, based on a saved per-level flag, and
 * sends unlock taps to the purchaser. Unlock stores this tile in the static PendingLevel first,
 * because Purchaser's purchase handling calls unlock() on that stored tile when a skip purchase
 * completes.
 */
using UnityEngine;

public class LevelTile : MonoBehaviour {
    public static LevelTile PendingLevel;
    public int LevelNum;
    public GameObject PlayButton;
    public GameObject UnlockButton;
    
	// Use this for initialization
	void Start () {
	    if(IsUnlocked()) {
            UnlockButton.SetActive(false);
            PlayButton.SetActive(true);
        }
	}

    public void Play() {
        GameController.I.StartGame(LevelNum);
        UIController.I.ShowVrScreen();
    }

    public void Unlock(bool skip = false) {
        PendingLevel = this;
        if (skip) {
            Purchaser.I.SkipLevel(LevelNum);
        } else {
            Purchaser.I.BuyLevel(LevelNum);
        }
    }

    public void unlock() {
        // The key includes the level number, so level 3 uses "Level3Unlocked", the same key that
        // IsUnlocked reads.
        ZPlayerPrefs.SetInt("Level" + LevelNum + "Unlocked", 1);
        UnlockButton.SetActive(false);
        PlayButton.SetActive(true);
    }

    /// <summary>
    /// Level 0 is always open; the others once unlock() has saved their flag.
    /// </summary>
    public bool IsUnlocked() {
        return LevelNum == 0 || ZPlayerPrefs.GetInt("Level" + LevelNum + "Unlocked", 0) == 1;
    }
}
