/*
 * Gaze buttons: each frame, a ray from the screen centre is cast against objects on this button's
 * layer. While it hits this object, the charge grows by deltaTime/Duration, and at 1 the button
 * fires OnButtonPressed. A static list of live buttons lets every button write the highest charge
 * to the shared crosshair fill, so the result is the same whichever order they update in.
 */
using UnityEngine;
using System.Collections.Generic;

public class VrButton : MonoBehaviour {
    public float Duration;
    public Material NormalMaterial;
    public Material PressingMaterial;
    public MeshRenderer CrosshairFill;
    [HideInInspector]
    public float charge;
    
    MeshRenderer renderer;

    public delegate void VrClickAction(VrButton source);
    public event VrClickAction OnButtonPressed;

    /// <summary>
    /// Static list of all buttons; entries are added in Start and removed in OnDestroy.
    /// </summary>
    static List<VrButton> vrButtons = new List<VrButton>();

    void Start()
    {
        vrButtons.Add(this);
        renderer = GetComponent<MeshRenderer>();
    }

    void OnDestroy()
    {
        vrButtons.Remove(this);
    }

    // Update is called once per frame
    void Update () {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));

        bool isLooking = false;

        // Restricting the mask to this object's layer means only objects on that layer can block
        // the hit.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1<<gameObject.layer))
        {
            if (hit.transform.gameObject == gameObject)
                isLooking = true;
        }

        if (isLooking)
        {
            // With a Duration of 2 at 60 frames per second, the charge grows by about 0.0083 per
            // frame, so it fires after about 2 seconds of steady gaze.
            charge += Time.deltaTime/Duration;
            renderer.material = PressingMaterial;
            if (charge >= 1)
            {
                Press();
            }
        }
        else
        {
            // Looking away drops the charge back to 0, so the gaze must be continuous.
            charge = 0;
            renderer.material = NormalMaterial;
        }

        float max = 0;
        foreach(VrButton vrButton in vrButtons)
        {
            if (vrButton.charge> max)
            {
                max = vrButton.charge;
            }
        }
        CrosshairFill.material.SetFloat("_Progress", max);
	}

    public void Press()
    {
        if (OnButtonPressed != null)
            OnButtonPressed(this);
        // Resetting the charge after firing means a held gaze fires again only after another full
        // Duration.
        charge = 0;
    }
}
