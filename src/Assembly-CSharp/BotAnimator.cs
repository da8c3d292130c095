/*
 * Drives a bot model's visuals. ConfigureModel sets the scale, layer, materials and shadows, and
 * picks a static or dynamic animator controller. The setters then push move speed, aiming, shoot
 * and death into the Animator. Each setter goes through EnsureInitialized, which does nothing
 * until AnimatorUtil reports the Animator ready and then runs the OnInitialize hook once.
 * ConfigureModel clears that flag, so reconfiguring makes the hook run again on the next setter
 * call.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

using Gladiabots;

[SelectionBase]
public abstract class BotAnimator : BotBehaviour
{
    [SerializeField]
    protected Animator modelAnimator;

    [SerializeField]
    protected AdvancedAnimator modelAdvAnimator;

    [SerializeField]
    protected RuntimeAnimatorController staticAnimController;

    [SerializeField]
    protected RuntimeAnimatorController dynamicAnimController;

    [SerializeField]
    protected ProceduralAnimation[] proceduralAnimations;

    [SerializeField]
    private string moveSpeedAnimParam = "MoveSpeed";

    [SerializeField]
    private string isAimingAnimParam = "IsAiming";

    [SerializeField]
    private string shootAnimTrigger = "Shoot";

    [SerializeField]
    private string deathAnimTrigger = "Death";

    /// <summary>
    /// Serialized data saved under the name materialsController still loads into this field.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("materialsController")]
    protected MeshColorController meshRndsController;
    /// <summary>
    /// Uniform scale set by ConfigureModel; SetMoveSpeed divides by it, so ConfigureModel must run
    /// with a nonzero scale before speeds are sent.
    /// </summary>
    protected float currentScale;
    private bool isInitialized;

    protected BotAnimator()
    {
    }

    public MeshColorController MeshController
    {
        get
        {
            return meshRndsController;
        }
    }

    public virtual void ConfigureModel(float scale, Material material,
        ShadowCastingMode shadowCastingMode = ShadowCastingMode.On, bool isDynamic = true)
    {
        this.currentScale = scale;
        this.GetTransform().localScale = this.currentScale * Vector3.one;

        LayerSetter.SetLayer(this.gameObject, "GameViewer");
        this.meshRndsController.ReplaceMaterial(SkinCustomizer.Instance.Config.OriginalMaterial, material);
        this.meshRndsController.SetShadowCastingMode(shadowCastingMode);
        // isDynamic false selects the static controller and also disables every procedural
        // animation and the advanced animator below.
        this.modelAnimator.runtimeAnimatorController = (!isDynamic ? this.staticAnimController : this.dynamicAnimController);
        for (int a = 0; a < this.proceduralAnimations.Length; a++)
        {
            ProceduralAnimation proceduralAnimation = this.proceduralAnimations[a];
            proceduralAnimation.enabled = isDynamic;
        }

        if (this.modelAdvAnimator != null)
        {
            this.modelAdvAnimator.SetEnabled(isDynamic);
        }

        // Cleared so the next EnsureInitialized reruns OnInitialize against the newly assigned
        // controller.
        this.isInitialized = false;
    }

    /// <summary>
    /// Returns false, and skips OnInitialize, while the Animator is not ready; every setter then
    /// drops its update.
    /// </summary>
    public bool EnsureInitialized()
    {
        if (!AnimatorUtil.IsReady(this.modelAnimator))
        {
            return false;
        }

        if (!this.isInitialized)
        {
            this.OnInitialize();
            this.isInitialized = true;
        }

        return this.isInitialized;
    }

    protected virtual void OnInitialize()
    {
    }

    public void SetMoveSpeed(float moveSpeed)
    {
        if (!this.EnsureInitialized())
        {
            return;
        }

        // Speed is normalised by scale: with scale 2, a moveSpeed of 4 sets the parameter to 2.
        moveSpeed /= this.currentScale;
        float @float = this.modelAnimator.GetFloat(this.moveSpeedAnimParam);
        // Writes only when the value differs from what the Animator already holds.
        if (moveSpeed != @float)
        {
            this.modelAnimator.SetFloat(this.moveSpeedAnimParam, moveSpeed);
        }
    }

    public void SetAiming(bool isAiming)
    {
        if (!this.EnsureInitialized())
        {
            return;
        }

        bool @bool = this.modelAnimator.GetBool(this.isAimingAnimParam);
        if (isAiming != @bool)
        {
            this.modelAnimator.SetBool(this.isAimingAnimParam, isAiming);
        }
    }

    [ContextMenu("StartAimingAnimation")]
    public virtual void StartAiming()
    {
        this.SetAiming(true);
    }

    [ContextMenu("StopAimingAnimation")]
    public virtual void StopAiming()
    {
        this.SetAiming(false);
    }

    [ContextMenu("TriggerShootAnimation")]
    public virtual void TriggerShoot()
    {
        if (!this.EnsureInitialized())
        {
            return;
        }

        this.modelAnimator.SetTrigger(this.shootAnimTrigger);
    }

    public void PlayDeath()
    {
        if (!this.EnsureInitialized())
        {
            return;
        }

        // Aiming is cleared before the death trigger is set.
        this.SetAiming(false);
        this.modelAnimator.SetTrigger(this.deathAnimTrigger);
    }

    public void RefreshMeshes()
    {
        this.meshRndsController.RefreshMeshes();
    }
}
