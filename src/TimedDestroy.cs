/*
 * Destroys its own game object Time seconds after it wakes.
 */
using UnityEngine;

public class TimedDestroy : MonoBehaviour {
    public float Time;

    void Awake() {
        Invoke("destroy", Time);
    }

    void destroy() {
        Destroy(gameObject);
    }
}
