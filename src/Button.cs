/*
 * Polls mouse and touch input each frame, raycasting each point against this object's layer, and
 * swaps between the pressed and released materials as the hit state changes. Press always raises
 * OnButtonPressed. OnButtonReleased fires only when every input ends while the button is pressed,
 * not when a held input slides off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Button : MonoBehaviour
{
	public delegate void ClickAction(Button source);
	public event ClickAction OnButtonPressed;
	public event ClickAction OnButtonReleased;
	public bool isPressed { get; private set; }

	public Material PressedMaterial;
	public Material ReleasedMaterial;

	MeshRenderer renderer;

	void Start()
	{
		renderer = GetComponent<MeshRenderer>();
	}

	void Update()
	{
		if (Input.touchCount > 0 || Input.GetMouseButton(0))
		{
			List<Vector2> inputs = new List<Vector2>();
			if (Input.GetMouseButton(0))
			{
				inputs.Add(Input.mousePosition);
			}
			if (Input.touchCount > 0)
			{
				foreach(Touch touch in Input.touches)
				{
					inputs.Add(touch.position);
				}
			}
			bool pressed = false;
			foreach(Vector2 input in inputs)
			{
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(input);
				// The hit must be this exact object, so another collider on the same layer in
				// front of it blocks the press.
				if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << gameObject.layer) && hit.transform.gameObject == gameObject)
				{
					pressed = true;
					break;
				}
			}
			if (pressed && !isPressed)
			{
				Press();
			}
			else if(!pressed && isPressed)
			{
				Release();
			}
		}
		else if (isPressed)
		{
			Release(true);
		}
	}

	public void Press()
	{
		isPressed = true;
		if (OnButtonPressed != null)
		{
			OnButtonPressed(this);
		}
		renderer.material = PressedMaterial;
	}

	/// <summary>
	/// Callers decide whether the release event fires; the default of false only swaps the
	/// material.
	/// </summary>
	public void Release(bool sendEvent = false)
	{
		isPressed = false;
		if (OnButtonReleased != null && sendEvent)
		{
			OnButtonReleased(this);
		}
		renderer.material = ReleasedMaterial;
	}
}
