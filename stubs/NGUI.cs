// Stand-in for NGUI's button and sprite: no drawing or touch routing. A scene fills a button's click
// list; OnClick calls it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<Action> onClick = new List<Action>();

	public void OnClick()
	{
		onClick.ForEach(handler => handler());
	}
}

public class UISprite : MonoBehaviour { }
