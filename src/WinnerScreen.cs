using UnityEngine;
using System.Linq;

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
        // Any key or a new touch hides the screen early; a finger already down does not.
        if (Input.anyKeyDown || Input.touches.Any(t => t.phase == TouchPhase.Began)) {
            Hide();
        }
    }

    void Hide() {
        GameController.I.HideWinnerScreen();
    }
}
