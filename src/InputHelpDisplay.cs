/*
 * Drives every BotAnimator found under this object through three commands, start aiming, stop
 * aiming and trigger a shot, which are exposed as inspector buttons and context-menu entries. It
 * also writes the current time scale to a label each frame. Awake must run before any command,
 * since it fills the array the commands loop over.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatorBroadcaster : MonoBehaviour
{
    [SerializeField] private Text timeScaleLabel;

    [EditorButton("StartAimingAnimations", "StartAimingAnimations", true)]
    public bool StartAimingOnTrigger;
    [EditorButton("StopAimingAnimations", "StopAimingAnimations", true)]
    public bool StopAimingOnTrigger;
    [EditorButton("TriggerShootAnimations", "TriggerShootAnimations", true)]
    public bool ShootOnTrigger;
    
    /// <summary>
    /// Filled once in Awake, so animators added afterwards are not reached by the commands.
    /// </summary>
    private BotAnimator[] simpleWeaponAnimationControllers;

    [ContextMenu("TriggerShootAnimations")]
    public void TriggerShootAnimations()
    {
        for (int i = 0; i < simpleWeaponAnimationControllers.Length; i++)
            simpleWeaponAnimationControllers[i].TriggerShoot();
    }

    [ContextMenu("StopAimingAnimations")]
    public void StopAimingAnimations()
    {
        for (int i = 0; i < simpleWeaponAnimationControllers.Length; i++)
            simpleWeaponAnimationControllers[i].StopAiming();
    }

    [ContextMenu("StartAimingAnimations")]
    public void StartAimingAnimations()
    {
        for (int i = 0; i < simpleWeaponAnimationControllers.Length; i++)
            simpleWeaponAnimationControllers[i].StartAiming();
    }

    void Update()
    {
        timeScaleLabel.text = $"Time scale: {Time.timeScale}";
    }

    void Awake()
    {
        // This overload also searches this GameObject itself and skips inactive children.
        simpleWeaponAnimationControllers = GetComponentsInChildren<BotAnimator>();
    }
}
