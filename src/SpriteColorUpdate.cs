using UnityEngine;

/// <summary>
/// The purpose of this class is to be a hacky fix for a Unity bug that prevented panel tint color saved in
/// a saved gameobject from being applied to the scene.
/// </summary>
public class SpriteColorUpdate : MonoBehaviour 
{
	private UISprite sprite;

	// Use this for initialization
	void Start () 
	{
		// Requires a UISprite on this object, or Update throws.
		sprite = GetComponent<UISprite>();		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Causes the sprite's color to be updated, fixing the tint problem.
		sprite.enabled = false;
		// Disable must come first so the sprite ends each frame enabled.
		sprite.enabled = true;
	}
}
