/*
 * Mirrors whether the linked CoverSpot has a target into a capture animation and sound on each
 * final tag layout; instant playback snaps the animation, otherwise the sound plays once per
 * change to captured.
 */
using UnityEngine;

[SelectionBase]
public class CaptureStateController : SelectableBase
{
    [SerializeField] private Animator stateAnimator;
    [SerializeField] private IAudioSourceController captureSFXController;
    private bool wasCaptured;

    public override void LayoutTagsFinal()
    {
        base.LayoutTagsFinal();
        CoverSpot aValue =
           base.GetLinkedEntity () as CoverSpot;
        bool b = !aValue.HasNoTarget();
        if (
           AnimatorUtil.IsValid (stateAnimator))
        {
            stateAnimator.SetBool ( "Captured", b);
            if (
               MatchController2.Instance.IsInstantPlayback())
            {
                if (b) {
                    stateAnimator.SetTrigger ("InstantCapture");
                }
            }
        }
        if (
           !MatchController2.Instance.IsInstantPlayback())
        {
            if (b && !wasCaptured )
            {
                captureSFXController.Play ();
            }
        }
        // Stored even in instant playback, so a later normal update sees no new capture.
        wasCaptured = b;
    }
}
