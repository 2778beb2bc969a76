/*
 * Treats an Escape key press as a click on this object's UIButton.
 */
using UnityEngine;

public class ButtonBackAndroid : MonoBehaviour {
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            GetComponent<UIButton>().OnClick();
        }
    }
}
