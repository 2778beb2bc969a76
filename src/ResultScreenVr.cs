/*
 * Shows the same result panel as the touch version but is wired to gaze buttons, whose
 * OnButtonPressed fires after the player looks at them long enough. Each enable adds this run's
 * kills to the saved total, shows won or lost with the matching buttons, centres home after a
 * last-level win and grants the free upgrade once.
 */
using UnityEngine;

public class ResultScreenVr : MonoBehaviour {
    public TextMesh DucksText;
    public TextMesh TotalDucksText;
    public GameObject FreeUpgradeText;
    public MeshRenderer BgRenderer;
    public Material LostMaterial;
    public Material WonMaterial;
    public VrButton RetryButton;
    public VrButton NextButton;
    public VrButton HomeButton;
    public VrButton SkipButton;
    Vector3 homeButtonPosition;

    void Awake() {
        // Subscribing in Awake rather than OnEnable keeps each handler attached exactly once,
        // however often the panel is shown.
        RetryButton.OnButtonPressed += OnRetryClick;
        NextButton.OnButtonPressed += OnNextClick;
        HomeButton.OnButtonPressed += OnHomeClick;
        SkipButton.OnButtonPressed += OnSkipClick;
    }

    void OnEnable() {
        var killed = Level.I.GetBirdsKilled();
        var total = ZPlayerPrefs.GetInt("TotalDucksKilled", 0) + killed;
        ZPlayerPrefs.SetInt("TotalDucksKilled", total);

        DucksText.text = killed + " / " + Level.I.Goal;
        TotalDucksText.text = total.ToString();
        // Kills equal to the goal count as a win, which shows next (unless this is the last level)
        // and hides retry and skip.
        var won = killed >= Level.I.Goal;
        BgRenderer.material = won ? WonMaterial : LostMaterial;
        NextButton.gameObject.SetActive(won && !GameController.I.IsLastLevel());
        RetryButton.gameObject.SetActive(!won);
        SkipButton.gameObject.SetActive(!won && !GameController.I.IsLastLevel());
        // The first position seen is kept as the home button's normal spot and restored on enables
        // that are not last-level wins.
        if (homeButtonPosition == default(Vector3))
            homeButtonPosition = HomeButton.transform.localPosition;
        HomeButton.transform.localPosition = won && GameController.I.IsLastLevel() ? new Vector3(0, homeButtonPosition.y, homeButtonPosition.z) : homeButtonPosition;

        // With a threshold of 50, a total reaching 52 while the flag is still 0 unlocks the next
        // upgrade and sets the flag, so it never repeats.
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

    void OnRetryClick(VrButton source) {
        GameController.I.RestartGame();
    }

    void OnNextClick(VrButton source) {
        GameController.I.PlayNextLevel();
    }

    void OnHomeClick(VrButton source) {
        GameController.I.EndGame();
    }

    /// <summary>
    /// A locked next level goes through the paid skip path; an unlocked one simply starts.
    /// </summary>
    void OnSkipClick(VrButton source) {
        if (!GameController.I.NextLevelUnlocked()) {
            GameController.I.UnlockNextLevel(true, true);
        } else {
            GameController.I.PlayNextLevel();
        }
    }
}
