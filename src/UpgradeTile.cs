/*
 * Shows an upgrade's buy, arm and armed controls from saved flags. Upgrade 0 is always owned,
 * others are owned once "Upgrade" plus their number is 1, and a single saved UpgradeArmed number
 * says which upgrade is armed. Upgrade stores the tile in PendingUpgrade and asks the purchaser,
 * while upgrade() saves ownership and arms the tile.
 */
using UnityEngine;

public class UpgradeTile : MonoBehaviour {
    public static UpgradeTile PendingUpgrade;
    public int UpgradeNum;
    public GameObject UpgradeButton;
    public GameObject ArmButton;
    public GameObject Armed;

	// Use this for initialization
	void Start () {
        if (UpgradeNum == 0 || ZPlayerPrefs.GetInt("Upgrade" + UpgradeNum, 0) == 1) {
            // The null check allows tiles that have no buy button.
            if (UpgradeButton != null)
                UpgradeButton.SetActive(false);
            // Only one armed number is saved, so arming one upgrade leaves the others unarmed. If
            // 2 is armed, tile 2 shows Armed and tiles 0 and 1 show their arm buttons.
            var isArmed = ZPlayerPrefs.GetInt("UpgradeArmed", 0) == UpgradeNum;
            ArmButton.SetActive(!isArmed);
            Armed.SetActive(isArmed);
        }
	}

    public void Upgrade() {
        PendingUpgrade = this;
        Purchaser.I.BuyUpgrade(UpgradeNum);
    }

    public void upgrade() {
        ZPlayerPrefs.SetInt("Upgrade" + UpgradeNum, 1);
        UpgradeButton.SetActive(false);
        ZPlayerPrefs.SetInt("UpgradeArmed", UpgradeNum);
        GameController.I.ArmUpgrade(UpgradeNum);
    }

    public void Arm() {
        ZPlayerPrefs.SetInt("UpgradeArmed", UpgradeNum);
        GameController.I.ArmUpgrade(UpgradeNum);
    }

    public void UpgradeArmed(int upgrade) {
        // Locked tiles are left untouched, so they keep showing their buy button.
        var unlocked = UpgradeNum == 0 || ZPlayerPrefs.GetInt("Upgrade" + UpgradeNum, 0) == 1;
        if (unlocked) {
            var isArmed = upgrade == UpgradeNum;
            Armed.SetActive(isArmed);
            ArmButton.SetActive(!isArmed);
        }
    }
}
