using UnityEngine;

public class WinnerScreen : MonoBehaviour {
    public int HideDelay = 3;

    void OnEnable() {
        // Auto-hides after HideDelay seconds; OnDisable cancels it so a hidden screen does not
        // fire Hide late.
        Invoke("Hide", HideDelay);
    }

    void OnDisable() {
        CancelInvoke("Hide");
    }

    void Update() {
        // Any key or touch hides the screen early.
        if (Input.anyKeyDown || Input.touchCount > 0) {
            Hide();
        }
    }

    void Hide() {
        GameController.I.HideWinnerScreen();
    }
}
