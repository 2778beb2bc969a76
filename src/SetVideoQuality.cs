/*
 * Picks one of three video files by screen height, gives it to the media player and enables the
 * player, then disables itself so the choice is made per enable.
 */
using UnityEngine;

[RequireComponent(typeof(MediaPlayerCtrl))]
public class SetVideoQuality : MonoBehaviour {
    public string LowQualityVideo;
    public string MediumQualityVideo;
    public string HighQualityVideo;

    public int CutOffMediumHeight;
    public int CutOffHighHeight;

    void OnEnable() {
        // With cut-offs 720 and 1080, a 900-pixel screen gets the medium video, and a height equal
        // to a cut-off gets the higher tier.
        var vid = Screen.height < CutOffHighHeight ? (Screen.height < CutOffMediumHeight ? LowQualityVideo : MediumQualityVideo) : HighQualityVideo;
        var mp = GetComponent<MediaPlayerCtrl>();
        mp.m_strFileName = vid;
        mp.enabled = true;
        enabled = false;
    }
}
