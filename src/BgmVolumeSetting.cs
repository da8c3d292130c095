/*
 * Records the BGM group's mute flag and volume on load, then sets the group with true in the flag
 * position at that volume. On save it writes the recorded flag and volume back, but only once a
 * load has run.
 */
using UnityEngine;

public class BgmVolumeSetting : HeaderFooterScene
{
    [SerializeField]
    private string bgmGroupName = "BGM";
    private bool wasMuted;
    /// <summary>
    /// -1 means nothing has been recorded yet, so SaveVolumeIfSet skips restoring until
    /// RestoreBgmStateOnLoad has stored a volume.
    /// </summary>
    private float savedVolume = -1f;

    protected override void RestoreBgmStateOnLoad()
    {
        base.RestoreBgmStateOnLoad();
        wasMuted = AudioManager.GetInstance().IsGroupMuted(bgmGroupName);
        savedVolume = AudioManager.GetInstance().GetGroupVolume(bgmGroupName);
        AudioManager.GetInstance().SetGroupState(bgmGroupName, true, savedVolume);
    }

    protected override void SaveVolumeIfSet()
    {
        base.SaveVolumeIfSet();
        if (savedVolume >= 0f)
        {
            AudioManager.GetInstance().SetGroupState(bgmGroupName, wasMuted, savedVolume);
        }
    }
}
