/*
 * Fills in the end-of-level result panel each time it is enabled and turns its button releases
 * into game controller calls. OnEnable adds this run's kills to the saved running total. It then
 * compares kills with the level goal to pick the won or lost background and to decide which of
 * next, retry and skip to show. Once the total reaches the controller's threshold, it grants a
 * one-time free upgrade.
 */
using UnityEngine;

public class ResultScreen : MonoBehaviour {
    public TextMesh DucksText;
    public TextMesh TotalDucksText;
    public GameObject FreeUpgradeText;
    public MeshRenderer BgRenderer;
    public Material LostMaterial;
    public Material WonMaterial;
    public Button RetryButton;
    public Button NextButton;
    public Button HomeButton;
    public Button SkipButton;
    Vector3 homeButtonPosition;

    /// <summary>
    /// Handlers are attached once in Awake, so enabling the screen again does not subscribe them
    /// twice.
    /// </summary>
    void Awake() {
        RetryButton.OnButtonReleased += OnRetryClick;
        NextButton.OnButtonReleased += OnNextClick;
        HomeButton.OnButtonReleased += OnHomeClick;
        SkipButton.OnButtonReleased += OnSkipClick;
    }

    void OnEnable() {
        var killed = Level.I.GetBirdsKilled();
        var total = ZPlayerPrefs.GetInt("TotalDucksKilled", 0) + killed;
        ZPlayerPrefs.SetInt("TotalDucksKilled", total);

        DucksText.text = killed + " / " + Level.I.Goal;
        TotalDucksText.text = total.ToString();
        // Reaching the goal exactly counts as a win, so 10 kills against a goal of 10 wins.
        var won = killed >= Level.I.Goal;
        BgRenderer.material = won ? WonMaterial : LostMaterial;
        NextButton.gameObject.SetActive(won && !GameController.I.IsLastLevel());
        RetryButton.gameObject.SetActive(!won);
        SkipButton.gameObject.SetActive(!won && !GameController.I.IsLastLevel());
        // The home button's layout position is captured the first time so later enables can put it
        // back after a last-level win has moved it.
        if (homeButtonPosition == default(Vector3))
            homeButtonPosition = HomeButton.transform.localPosition;
        // After winning the last level, next and retry are both hidden, so the home button is
        // centred at x = 0 while keeping its y and z.
        HomeButton.transform.localPosition = won && GameController.I.IsLastLevel() ? new Vector3(0, homeButtonPosition.y, homeButtonPosition.z) : homeButtonPosition;

        // The FreeUpgrade flag makes the grant happen once. With a threshold of 50, a total going
        // from 45 to 52 unlocks the next upgrade and sets the flag, and every later result hides
        // the hint.
        if (ZPlayerPrefs.GetInt("FreeUpgrade", 0) == 0 && total >= GameController.I.AmountForFreeUpgrade) {
            FreeUpgradeText.SetActive(false);
            GameController.I.UnlockNextUpgrade();
            ZPlayerPrefs.SetInt("FreeUpgrade", 1);
        } else if (ZPlayerPrefs.GetInt("FreeUpgrade", 0) == 0) {
            FreeUpgradeText.SetActive(true);
        } else {
            FreeUpgradeText.SetActive(false);
        }
    }

    void OnRetryClick(Button source) {
        GameController.I.RestartGame();
    }

    void OnNextClick(Button source) {
        GameController.I.PlayNextLevel();
    }

    void OnHomeClick(Button source) {
        GameController.I.EndGame();
    }

    void OnSkipClick(Button source) {
        // Skipping to a locked next level goes through the paid skip, which unlocks and starts it;
        // if the next level is already unlocked, it simply starts.
        if (!GameController.I.NextLevelUnlocked()) {
            GameController.I.UnlockNextLevel(true, true);
        } else {
            GameController.I.PlayNextLevel();
        }
    }
}
