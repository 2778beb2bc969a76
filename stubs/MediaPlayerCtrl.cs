// Stand-in for the MediaPlayerCtrl video plug-in: nothing is decoded; when enabled it says which file
// it plays.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public string m_strFileName;

	void OnEnable()
	{
		Debug.Log("Video plays " + m_strFileName);
	}
}
