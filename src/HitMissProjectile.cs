/*
 * Shows a bullet as a projectile that flies along a visual path from the launcher's shield anchor
 * to the target's body point, or to an estimated point, shifted by a random offset. It spawns an
 * impact effect when the projectile reaches the ground or leaves the match bounds.
 * BindEntityHidden sets the logical and visual endpoints, aims and colours the model, and clears
 * the impact flag. GetLivePosition maps logical progress onto the visual path, and LayoutTagsFinal
 * checks for impact until the projectile hits.
 */
using UnityEngine;

[SelectionBase]
public class HitMissProjectile : EntityColorViewer
{
    [SerializeField]
    float hitRandomTargetPositionOffsetMin;
    [SerializeField]
    float hitRandomTargetPositionOffsetMax;
    [SerializeField]
    float missRandomTargetPositionOffsetMin;
    [SerializeField]
    float missRandomTargetPositionOffsetMax;
    [SerializeField]
    float randomTargetPositionAngleMin;
    [SerializeField]
    float randomTargetPositionAngleMax;
    [SerializeField]
    Renderer[] bulletTypeRenderers;
    [SerializeField]
    Material[] bulletTypeMaterials;
    [SerializeField, Header("VFXs")]
    GameObject impactVFXPfb;
    Vector3 startPosition;
    Vector3 targetPosition;
    Vector3 visualStartPosition;
    Vector3 visualTargetPosition;
    bool hasImpacted;
    Vector3 randomTargetOffset;

    public override void LayoutTagsFinal()
    {
        base.LayoutTagsFinal();

        if (!hasImpacted)
        {
            var impactPrefab = impactVFXPfb;

            // Ground contact means a local height at or below zero; the bounds check uses the same
            // 1000 factor as the conversions in BindEntityHidden.
            var hitGround = base.GetRootTransform().localPosition.y <= 0;
            var shouldImpact = hitGround || MatchController2.Instance.IsOutOfBounds(new ColorPalette.Vector3L(base.GetRootTransform().localPosition, 1000));

            if (shouldImpact)
            {
                var impactPosition = modelTfm.position;
                var impactObject = MatchController2.Instance.SpawnEffect(impactPrefab, impactPosition, Quaternion.identity);
                var impactTransform = impactObject.GetComponent<Transform>();
                // A ground hit faces the effect straight up; any other hit faces it back against
                // the flight direction.
                impactTransform.forward = hitGround ? Vector3.up : -modelTfm.forward;

                modelTfm.gameObject.SetActive(false);
                // The flag stops the effect from spawning again on later frames; BindEntityHidden
                // clears it.
                hasImpacted = true;
            }
        }
    }

    protected override Vector3 GetLivePosition()
    {
        var livePosition = base.GetLivePosition();
        var visualPath = visualTargetPosition - visualStartPosition;

        var logicPath = targetPosition - startPosition;
        // Progress is the share of the logical path already travelled. For example, with start
        // (0,0,0), target (10,0,0) and live (5,0,0), progress is 0.5, so the visual position is
        // halfway along the visual path.
        var progress = Mathf.Sqrt((livePosition - startPosition).sqrMagnitude / logicPath.sqrMagnitude);

        return visualStartPosition + progress * visualPath;
    }

    public override void BindEntityHidden(Entity entity)
    {
        base.BindEntityHidden(entity);

        var bullet = base.GetEntity() as Bullet;
        startPosition = bullet.StartPosition.ToVector3(1000);
        targetPosition = bullet.TargetPosition.ToVector3(1000);
        visualStartPosition = startPosition;

        // If the launcher has a BotViewer, the visual start moves from the logical start to its
        // next shield anchor, converted to local space.
        var sourceViewer = MatchController2.Instance.GetViewer(bullet.SourceLauncher.GetId()) as BotViewer;
        if (sourceViewer != null)
        {
            var anchor = sourceViewer.NextShieldAnchor();
            visualStartPosition = MatchController2.Instance.WorldToLocal(anchor.position);
        }

        var targetViewer = MatchController2.Instance.GetViewer(bullet.TargetLauncher.GetId()) as BotViewer;
        if (targetViewer != null)
        {
            visualTargetPosition = MatchController2.Instance.WorldToLocal(targetViewer.GetBodyTargetPoint().position);
        }
        else
        {
            // make an estimation
            var heightOffset = (visualStartPosition - startPosition).y * Vector3.up;
            // The height gap between the visual and logical start carries over to the target. An
            // anchor 2 units above the start lifts the estimated target by 2 units.
            visualTargetPosition = targetPosition + heightOffset;
        }

        randomTargetOffset = Vector3.zero;
        if (sourceViewer != null)
        {
            // Returning bullets use the hit offset range; all other bullets use the miss range.
            var offsetMin = bullet.IsReturning ? hitRandomTargetPositionOffsetMin : missRandomTargetPositionOffsetMin;
            var offsetMax = bullet.IsReturning ? hitRandomTargetPositionOffsetMax : missRandomTargetPositionOffsetMax;
            var offsetLength = Random.Range(offsetMin, offsetMax);
            var sideDirection = sourceViewer.GetModelTransform().right;
            randomTargetOffset = offsetLength * sideDirection;
            var offsetAngle = Random.Range(randomTargetPositionAngleMin, randomTargetPositionAngleMax);
            // The offset starts along the launcher's right side and is then spun by a random angle
            // about its forward axis.
            randomTargetOffset = Quaternion.AngleAxis(offsetAngle, sourceViewer.GetModelTransform().forward) * randomTargetOffset;
        }

        visualTargetPosition += randomTargetOffset;

        base.GetRootTransform().localPosition = visualStartPosition;
        // The root is placed at the visual start, and the model is aimed along the visual path.
        modelTfm.forward = visualTargetPosition - visualStartPosition;

        // set order layer
        base.ApplySortingOrder();

        // apply the type
        var typeMaterial = bulletTypeMaterials[(int)bullet.Owner];
        for (var index = 0; index < bulletTypeRenderers.Length; ++index)
        {
            var typeRenderer = bulletTypeRenderers[index];
            typeRenderer.material = typeMaterial;
        }

        // The model is shown again and the flag cleared, so a rebound viewer can fly and impact
        // again.
        modelTfm.gameObject.SetActive(true);
        hasImpacted = false;
    }
}
