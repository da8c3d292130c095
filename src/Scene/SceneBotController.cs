/*
 * Shows one bot model in a scene slot and runs its idle animation. A Show call activates the
 * object and re-skins the model with a material built from the team. It releases and respawns the
 * locomotion and weapon prefabs only when the bot class differs from the stored one, and it
 * restarts the rotator delay. CALDOHKBAHN and GCFLNCFHKHF schedule each other by name through
 * Invoke, switching aiming on and off for random durations. Each Show call cancels both pending
 * invokes first, so only one cycle runs. The focus methods switch the layer, camera container,
 * collider and label, and a mouse release reports this object's sibling index to TeamSetupScreen.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class SceneBotController : BotBehaviour
{
	/// <summary>
	/// Lower bound in seconds of the random wait that GCFLNCFHKHF and BeginAimedIdle pass to
	/// Invoke; the max field below is the upper bound.
	/// </summary>
	[SerializeField]
	private float sceneBotMinIdleDuration;

	[SerializeField]
	private float sceneBotMaxIdleDuration;

	/// <summary>
	/// Bounds in seconds for how long CALDOHKBAHN keeps the bot aiming before GCFLNCFHKHF switches
	/// it back.
	/// </summary>
	[SerializeField]
	private float sceneBotMinAimingDuration;

	[SerializeField]
	private float sceneBotMaxAimingDuration;

	/// <summary>
	/// Turned on and off through its Behaviour.enabled flag, and its rotation is reset each time it
	/// is switched off.
	/// </summary>
	[SerializeField]
	private CameraRotator rotator;

	[SerializeField]
	private UnityEngine.GameObject botCamContainer;

	/// <summary>
	/// Wait passed to CoroutineRunner.RunDelayed before the delayed rotator enable or disable runs.
	/// </summary>
	[SerializeField]
	private float rotatorDelay;

	/// <summary>
	/// Layer names handed to LayerSetter.SetLayer for this object, picked by the focused argument
	/// of the focus methods.
	/// </summary>
	[SerializeField]
	private string focusedLayer;

	[SerializeField]
	private string unfocusedLayer;

	/// <summary>
	/// Enabled or disabled from the selectable argument of the focus methods.
	/// </summary>
	[SerializeField]
	private Collider selectCollider;

	[SerializeField]
	private Transform teamCamGroupRefTfm;

	[SerializeField]
	private TextLabel aiLabel;

	/// <summary>
	/// Components of the spawned locomotion and weapon prefabs. They are null until a class change
	/// spawns them, and both are released before a different class is spawned.
	/// </summary>
	private CharacterAnimationDriver animationDriver;

	private WeaponFeedback weaponFeedback;

	/// <summary>
	/// Class of the spawned model, compared on each Show call to decide whether to release and
	/// respawn.
	/// </summary>
	private BotClass botClass;

	private SkinPattern currentTeam;

	/// <summary>
	/// Handle of the pending delayed rotator call on CoroutineRunner. It is stopped before a new
	/// one is scheduled, so at most one is pending.
	/// </summary>
	private Coroutine rotatorCoroutine;

	/// <summary>
	/// Returns the serialized team camera group reference, not this object's own transform.
	/// </summary>
	public Transform CamGroupTransform
	{
		get
		{
			return teamCamGroupRefTfm;
		}
	}

	public SkinPattern CurrentTeam
	{
		get
		{
			return currentTeam;
		}
		private set
		{
			currentTeam = value;
		}
	}

	/// <summary>
	/// A null entry clears the label to an empty string.
	/// </summary>
	public void SetLabelFromEntry(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
	}

	/// <summary>
	/// Resetting before disabling means a later enable starts from the reset rotation.
	/// </summary>
	public void SetRotatorActive(bool active)
	{
		if (!active)
		{
			rotator.ResetRotation();
		}
		((Behaviour)rotator).enabled = active;
	}

	private void SetCurrentTeam(SkinPattern value)
	{
		currentTeam = value;
	}

	/// <summary>
	/// Shows the bot in its default pose and starts the idle and aim cycle when the class changes.
	/// </summary>
	public void ShowBot(BotClass botClass, SkinPattern team)
	{
		base.gameObject.SetActive(true);
		// True on a class change. It gates release, respawn and the cycle restart, while
		// re-skinning runs on every call. Spawning happens only here, so the configure calls below
		// need an earlier call with a different class to have created the model.
		bool flag = this.botClass != botClass;
		if (flag)
		{
			if (weaponFeedback != null)
			{
				weaponFeedback.Release();
			}
			if (animationDriver != null)
			{
				animationDriver.Release();
			}
		}
		// Invoke names must match the method names exactly. Cancelling both stops any running
		// cycle before the model is swapped.
		CancelInvoke("CALDOHKBAHN");
		CancelInvoke("GCFLNCFHKHF");
		BotModel botModel = BotModelManager.Instance.FindModel(botClass);
		if (flag)
		{
			// The locomotion prefab spawns at and under this transform. The weapon spawns at and
			// under the driver's WeaponSlot, so it has to come after animationDriver is
			// reassigned.
			GameObject original = SharedConfigManager.Instance.GameConfig.GetLocomotionPrefab(botModel.LocomotionModel);
			GameObject gameObject = FeatureGate.GetInstance().Spawn(original, base.GetTransform().position, base.GetTransform().rotation, base.GetTransform(), true, FeatureGate.SpawnMode.NEFAEPOAFOD);
			animationDriver = gameObject.GetComponent<CharacterAnimationDriver>();
			GameObject original2 = SharedConfigManager.Instance.GameConfig.GetWeaponPrefab(botModel.WeaponModel);
			GameObject gameObject2 = FeatureGate.GetInstance().Spawn(original2, animationDriver.WeaponSlot.position, animationDriver.WeaponSlot.rotation, animationDriver.WeaponSlot, true, FeatureGate.SpawnMode.NEFAEPOAFOD);
			weaponFeedback = gameObject2.GetComponent<WeaponFeedback>();
		}
		// A new material is built on every call and given to both models, so a team change
		// re-skins them without a respawn.
		Material material = SkinCustomizer.Instance.CreateGameMaterial(team);
		animationDriver.ConfigureModel(botModel.LocomotionSpeedScale, material, ShadowCastingMode.On, true);
		weaponFeedback.ConfigureModel(botModel.WeaponSpeedScale, material, ShadowCastingMode.On, true);
		// Restarts the rotator delay only if the rotator was on or a delay was pending; otherwise
		// the rotator is just switched off and reset.
		StartRotatorSequence(((Behaviour)rotator).enabled || rotatorCoroutine != null);
		if (flag)
		{
			// The cycle starts in idle. GCFLNCFHKHF then schedules CALDOHKBAHN, which schedules it
			// back.
			GCFLNCFHKHF();
		}
		// Stored after configuring, so the comparison above always sees the previous class.
		this.botClass = botClass;
		CurrentTeam = team;
	}

	/// <summary>
	/// Same flow as ShowBot, with these differences: the locomotion spawns in mode FJCOLBLLOEI, and
	/// the weapon is parented to the left slot with the anchor's rotation. The locomotion's last
	/// ConfigureModel argument is false, and BeginAimedIdle starts on a class change.
	/// </summary>
	public void ShowBotAimed(BotClass botClass, SkinPattern team)
	{
		base.gameObject.SetActive(true);
		bool flag = this.botClass != botClass;
		if (flag)
		{
			if (weaponFeedback != null)
			{
				weaponFeedback.Release();
			}
			if (animationDriver != null)
			{
				animationDriver.Release();
			}
		}
		CancelInvoke("CALDOHKBAHN");
		CancelInvoke("GCFLNCFHKHF");
		BotModel botModel = BotModelManager.Instance.FindModel(botClass);
		if (flag)
		{
			GameObject original = SharedConfigManager.GetSingleton().GameConfig.GetLocomotionPrefab(botModel.LocomotionModel);
			GameObject gameObject = FeatureGate.GetInstance().Spawn(original, base.GetTransform().position, base.GetTransform().rotation, base.GetTransform(), true, FeatureGate.SpawnMode.FJCOLBLLOEI);
			animationDriver = gameObject.GetComponent<CharacterAnimationDriver>();
			GameObject original2 = SharedConfigManager.Instance.GameConfig.GetWeaponPrefab(botModel.WeaponModel);
			GameObject gameObject2 = FeatureGate.GetInstance().Spawn(original2, animationDriver.WeaponSlot.position, animationDriver.GetWeaponAnchor().rotation, animationDriver.GetLeftWeaponSlot(), true, FeatureGate.SpawnMode.NEFAEPOAFOD);
			weaponFeedback = gameObject2.GetComponent<WeaponFeedback>();
		}
		Material material = SkinCustomizer.GetActiveInstance().CreateGameMaterial(team);
		animationDriver.ConfigureModel(botModel.LocomotionSpeedScale, material, ShadowCastingMode.On, false);
		weaponFeedback.ConfigureModel(botModel.WeaponSpeedScale, material, ShadowCastingMode.On, true);
		StartRotatorSequence(((Behaviour)rotator).enabled || rotatorCoroutine != null);
		if (flag)
		{
			BeginAimedIdle();
		}
		this.botClass = botClass;
		AssignCurrentTeam(team);
	}

	public void SetNameLabel(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
	}

	/// <summary>
	/// Variant of ShowBot that looks the model up with FindNonFlaggedModel and reads prefabs from
	/// GetGameConfigAlt. It spawns the weapon at the pivot with the right slot's rotation under the
	/// left slot, and turns shadows off on both models.
	/// </summary>
	public void ShowBotOnPlatform(BotClass botClass, SkinPattern team)
	{
		base.gameObject.SetActive(true);
		bool flag = this.botClass != botClass;
		if (flag)
		{
			if (weaponFeedback != null)
			{
				weaponFeedback.Release();
			}
			if (animationDriver != null)
			{
				animationDriver.Release();
			}
		}
		CancelInvoke("CALDOHKBAHN");
		CancelInvoke("GCFLNCFHKHF");
		BotModel botModel = BotModelManager.Instance.FindNonFlaggedModel(botClass);
		if (flag)
		{
			GameObject original = SharedConfigManager.Instance.GetGameConfigAlt().GetLocomotionPrefab(botModel.LocomotionModel);
			GameObject gameObject = FeatureGate.GetInstance().Spawn(original, base.GetTransform().position, base.GetTransform().rotation, base.GetTransform(), true, FeatureGate.SpawnMode.NEFAEPOAFOD);
			animationDriver = gameObject.GetComponent<CharacterAnimationDriver>();
			GameObject original2 = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetWeaponPrefab(botModel.WeaponModel);
			GameObject gameObject2 = FeatureGate.GetInstance().Spawn(original2, animationDriver.GetWeaponPivot().position, animationDriver.GetRightWeaponSlot().rotation, animationDriver.GetLeftWeaponSlot(), false, FeatureGate.SpawnMode.NEFAEPOAFOD);
			weaponFeedback = gameObject2.GetComponent<WeaponFeedback>();
		}
		Material material = SkinCustomizer.Instance.CreateGameMaterial(team);
		animationDriver.ConfigureModel(botModel.LocomotionSpeedScale, material, ShadowCastingMode.Off, false);
		weaponFeedback.ConfigureModel(botModel.WeaponSpeedScale, material, ShadowCastingMode.Off, false);
		// Schedules the enable when the rotator is on or when no delay handle is stored.
		ScheduleRotator(((Behaviour)rotator).enabled || rotatorCoroutine == null);
		if (flag)
		{
			GCFLNCFHKHF();
		}
		this.botClass = botClass;
		SetCurrentTeam(team);
	}

	public void ToggleRotator(bool active)
	{
		if (!active)
		{
			rotator.ResetRotation();
		}
		((Behaviour)rotator).enabled = active;
	}

	/// <summary>
	/// Puts the body into aiming while the weapon stays un-aimed, then invokes "Account" after a
	/// random idle duration.
	/// </summary>
	private void BeginAimedIdle()
	{
		if (animationDriver != null && weaponFeedback != null)
		{
			animationDriver.SetAiming(true);
			weaponFeedback.SetAiming(false);
		}
		Invoke("Account", UnityEngine.Random.Range(sceneBotMinIdleDuration, sceneBotMaxIdleDuration));
	}

	/// <summary>
	/// Stops any pending call and turns the rotator on at once. When active is true, it also
	/// schedules EnableRotator after rotatorDelay.
	/// </summary>
	public void SetRotatorRunning(bool active)
	{
		if (rotatorCoroutine != null)
		{
			CoroutineRunner.GetInstance().StopCoroutine(rotatorCoroutine);
		}
		SetRotatorActive(true);
		if (active)
		{
			rotatorCoroutine = CoroutineRunner.GetInstance().RunDelayed(EnableRotator, rotatorDelay);
		}
	}

	private void AssignCurrentTeam(SkinPattern value)
	{
		currentTeam = value;
	}

	public void SetLabelVisible(bool visible)
	{
		aiLabel.SetVisible(visible);
	}

	public void HideBot()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// All four focus methods share the layer, camera container and collider steps and differ only
	/// in the label call. This one and ApplyUnfocusedState show the label when focused;
	/// ApplyIdleState and ApplyUnselectedState show it when not focused.
	/// </summary>
	public void ApplyFocusState(bool focused, bool selectable)
	{
		LayerSetter.SetLayer(base.gameObject, focused ? focusedLayer : unfocusedLayer);
		botCamContainer.SetActive(focused);
		selectCollider.enabled = selectable;
		SetLabelFromFocus(focused == true);
	}

	/// <summary>
	/// Aiming half of the cycle: both models aim, then GCFLNCFHKHF is invoked after a random aiming
	/// duration. The reschedule happens even when no model is spawned.
	/// </summary>
	private void CALDOHKBAHN()
	{
		if (animationDriver != null && weaponFeedback != null)
		{
			animationDriver.SetAiming(true);
			weaponFeedback.SetAiming(true);
		}
		Invoke("GCFLNCFHKHF", UnityEngine.Random.Range(sceneBotMinAimingDuration, sceneBotMaxAimingDuration));
	}

	/// <summary>
	/// Unity calls this when a mouse press is released over this object's collider. The slot is
	/// sent as the sibling index, so the hierarchy order of bot objects decides which slot is
	/// reported. Nothing is sent when SettingsManager.PJGKPDJCJID() returns true.
	/// </summary>
	private void OnMouseUp()
	{
		if (!SettingsManager.Instance.PJGKPDJCJID())
		{
			int siblingIndex = base.GetTransform().GetSiblingIndex();
			TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
			teamSetupScreen.BIEAMKBKAMB(siblingIndex);
		}
	}

	/// <summary>
	/// Turns the rotator on now. When active is true, it schedules DisableRotator, so the rotator
	/// stops and resets after rotatorDelay.
	/// </summary>
	public void SetRotatorDelayed(bool active)
	{
		if (rotatorCoroutine != null)
		{
			CoroutineRunner.GetInstance().StopCoroutine(rotatorCoroutine);
		}
		ApplyRotatorState(true);
		if (active)
		{
			rotatorCoroutine = CoroutineRunner.GetInstance().RunDelayed(DisableRotator, rotatorDelay);
		}
	}

	public void ApplyUnfocusedState(bool focused, bool selectable)
	{
		LayerSetter.SetLayer(base.gameObject, focused ? focusedLayer : unfocusedLayer);
		botCamContainer.SetActive(focused);
		selectCollider.enabled = selectable;
		SetLabelVisible(focused == true);
	}

	/// <summary>
	/// Target of the delayed RunDelayed calls that switch the rotator back on.
	/// </summary>
	private void EnableRotator()
	{
		ApplyRotatorState(true);
	}

	public void ApplyRotatorState(bool active)
	{
		if (!active)
		{
			rotator.ResetRotation();
		}
		((Behaviour)rotator).enabled = active;
	}

	public void ApplyIdleState(bool focused, bool selectable)
	{
		LayerSetter.SetLayer(base.gameObject, focused ? focusedLayer : unfocusedLayer);
		botCamContainer.SetActive(focused);
		selectCollider.enabled = selectable;
		SetLabelVisible(!focused);
	}

	/// <summary>
	/// Does the same as StartRotatorSequence through ToggleRotator: stop the pending call, switch
	/// off and reset, then optionally re-enable after rotatorDelay.
	/// </summary>
	public void ScheduleRotator(bool active)
	{
		if (rotatorCoroutine != null)
		{
			CoroutineRunner.GetInstance().StopCoroutine(rotatorCoroutine);
		}
		ToggleRotator(false);
		if (active)
		{
			rotatorCoroutine = CoroutineRunner.GetInstance().RunDelayed(EnableRotator, rotatorDelay);
		}
	}

	public void SetLabelVisibility(bool visible)
	{
		aiLabel.SetVisible(visible);
	}

	public void ShowBotObject()
	{
		base.gameObject.SetActive(true);
	}

	public void ApplyUnselectedState(bool focused, bool selectable)
	{
		LayerSetter.SetLayer(base.gameObject, focused ? focusedLayer : unfocusedLayer);
		botCamContainer.SetActive(focused);
		selectCollider.enabled = selectable;
		SetLabelVisibility(!focused);
	}

	private void DisableRotator()
	{
		ToggleRotator(false);
	}

	public void SetLabelName(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
	}

	/// <summary>
	/// Example: called with true while the rotator spins, it stops and resets now, then spins again
	/// after rotatorDelay.
	/// </summary>
	public void StartRotatorSequence(bool active)
	{
		if (rotatorCoroutine != null)
		{
			CoroutineRunner.GetInstance().StopCoroutine(rotatorCoroutine);
		}
		ApplyRotatorState(false);
		if (active)
		{
			rotatorCoroutine = CoroutineRunner.GetInstance().RunDelayed(EnableRotator, rotatorDelay);
		}
	}

	public void SetLabelFromFocus(bool visible)
	{
		aiLabel.SetVisible(visible);
	}

	/// <summary>
	/// Idle half of the cycle: aiming goes off on both models, then CALDOHKBAHN follows after a
	/// random idle duration. For example, with bounds 2 and 5 the next aim starts 2 to 5 seconds
	/// later.
	/// </summary>
	private void GCFLNCFHKHF()
	{
		if (animationDriver != null && weaponFeedback != null)
		{
			animationDriver.SetAiming(false);
			weaponFeedback.SetAiming(false);
		}
		Invoke("CALDOHKBAHN", UnityEngine.Random.Range(sceneBotMinIdleDuration, sceneBotMaxIdleDuration));
	}

	/// <summary>
	/// Returns this object's own transform, unlike CamGroupTransform.
	/// </summary>
	public Transform GetSlotTransform()
	{
		return GetTransform();
	}
}
