/*
 * Switches the view between a freely dragged camera and a Cinemachine focus mode that frames
 * chosen match entities. Number keys or the focus button lead to SwitchCameraWithFocus or
 * FocusActiveVirtualCamera. These gather targets into the TargetGroupController at camIndex, snap
 * the support transform to the matching virtual camera and hand control to the brain. While
 * focused, targets are rebuilt every late update. ExitFocusMode reverses this and resets the drag
 * bounds from the current map.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;

public class CameraDirector : FocusBehaviourBase
{
	/// <summary>
	/// These are compared against camIndex, so the order of vCams decides which targeting mode each
	/// camera uses. Modes 1 and 2 are handled identically.
	/// </summary>
	private const int ModeAll = 0;

	private const int ModeSelected = 1;

	private const int ModeSelectedAlt = 2;

	private const int ModeSelectedWithTargets = 3;

	private static CameraDirector instance;

	[SerializeField]
	[Header("Focus")]
	private CinemachineBrain focusCMBrain;

	[SerializeField]
	private ActionButton focusButton;

	[SerializeField]
	private CinemachineVirtualCamera[] vCams;

	[SerializeField]
	private TargetGroupController[] targetGroups;

	[SerializeField]
	[Header("Screen Shake")]
	private ScreenShake screenShake;

	[SerializeField]
	private Animator[] screenShakeAnims;

	[SerializeField]
	[Header("Audio listener")]
	private Transform micSlot;

	/// <summary>
	/// Lower end of the audio listener's local Y, used when the camera is at minCamDist; micMaxDist
	/// is used at maxCamDist.
	/// </summary>
	[SerializeField]
	private float micMinDist;

	[SerializeField]
	private float micMaxDist;

	private List<Entity> entities;

	private List<Transform> targets;

	/// <summary>
	/// Starts at 0, which is ModeAll.
	/// </summary>
	private int camIndex;

	private bool isInFocus;

	public void FocusCurrentCamera()
	{
		FocusActiveVirtualCamera(true);
	}

	public static CameraDirector Instance
	{
		get
		{
			return instance;
		}
		private set
		{
			instance = value;
		}
	}

	protected override void ReleaseFocus()
	{
		base.ReleaseFocus();
		ExitFocusMode();
	}

	/// <summary>
	/// In focus mode the ScreenShake component is disabled, so the shake goes to the animators
	/// through their "Shake" trigger instead.
	/// </summary>
	public void PlayShake()
	{
		if (IsFocused)
		{
			for (int i = 0; i < screenShakeAnims.Length; i++)
			{
				screenShakeAnims[i].SetTrigger("Shake");
			}
		}
		else
		{
			screenShake.JKKEPAHLOGL();
		}
	}

	/// <summary>
	/// Calls the base CanStopFocus rather than this class's override. When that returns false, the
	/// result is true without consulting the tutorial.
	/// </summary>
	protected override bool IsFocusAllowed()
	{
		return !base.CanStopFocus() || TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.LockedFeature4);
	}

	protected override void ReleaseFocusOnDisable()
	{
		base.OnResetFocus();
		ExitFocusMode();
	}

	public void OnFocusButtonClick()
	{
		FocusActiveVirtualCamera();
	}

	public void ExitFocusMode()
	{
		// The guard makes repeated calls harmless.
		if (IsFocused)
		{
			focusButton.SetInteractable(true);
			IsFocused = false;
			focusCMBrain.enabled = false;
			// HDAKNHNNCKE's world position is saved and restored around moving camSupportTfm to
			// the focus target. This keeps it in place even if moving camSupportTfm would shift
			// it.
			Vector3 position = HDAKNHNNCKE.position;
			camSupportTfm.position = focusCMBrain.ActiveVirtualCamera.LookAt.position;
			HDAKNHNNCKE.position = position;
			screenShake.enabled = true;
			MarkerLayout layout = MatchController2.Instance.GetCurrentMap();
			if (layout != null)
			{
				// Example: Seed 20000 and Checksum 10000 give a 20 by 10 rect centred on the
				// origin, starting at (-10, -5).
				float takeDistance = layout.Seed / 1000;
				float takeDistance2 = layout.Checksum / 1000;
				dragSupportBounds = new Rect(-takeDistance / 2, -takeDistance2 / 2, takeDistance, takeDistance2);
			}
		}
	}

	public void FocusActiveVirtualCamera(bool instant = false)
	{
		// If the selected mode has no selected entity, RefreshTargets calls
		// SwitchCameraWithFocus(0), which re-enters this method. camIndex is then 0 when vCams is
		// read below.
		RefreshTargets(instant);
		focusButton.SetInteractable(false);
		IsFocused = true;
		CinemachineVirtualCamera cinemachineVirtualCamera = vCams[camIndex];
		Transform transform = cinemachineVirtualCamera.transform;
		HDAKNHNNCKE.SetPositionAndRotation(transform.position, transform.rotation);
		focusCMBrain.enabled = true;
		screenShake.enabled = false;
	}

	protected override bool CanStartFocus()
	{
		return base.CanStartFocus() && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.EIHAIFNNHPE);
	}

	protected override bool CanStopFocus()
	{
		return base.CanStopFocus() && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.DLKBKMOEAAA);
	}

	protected override void OnResetFocus()
	{
		base.OnResetFocus();
		ExitFocusMode();
	}

	public CameraDirector()
	{
		// Whichever director is constructed last is what Instance and GetInstance return.
		Instance = this;
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		// Rebuilding every frame lets the framed group follow entities as the match changes.
		if (IsFocused)
		{
			RefreshTargets(false);
		}
	}

	public static CameraDirector GetInstance()
	{
		return instance;
	}

	public void FocusFromButton()
	{
		FocusActiveVirtualCamera();
	}

	private void Update()
	{
		for (int i = 0; i < vCams.Length; i++)
		{
			if (Input.GetKeyDown(KeyCode.Alpha1 + i))
			{
				SwitchCameraWithFocus(i);
				// Only the first pressed camera key is handled each frame.
				break;
			}
		}
		// Mathf.Lerp clamps its t, so the mic stays at an end outside the camera height range.
		// Example: heights 10 to 50 and a camera at 30 give t = 0.5, the midpoint.
		micSlot.localPosition = GridMath.SetY(micSlot.localPosition, Mathf.Lerp(micMinDist, micMaxDist, (HDAKNHNNCKE.position.y - minCamDist) / (maxCamDist - minCamDist)));
	}

	private void RefreshTargets(bool instant = false)
	{
		// In headless matches the target group is left untouched.
		if (MatchController2.Instance.IsHeadless())
		{
			return;
		}
		ListUtility.Reset<Entity>(ref entities, null);
		int mode = camIndex;
		if (mode == ModeAll)
		{
			if (MatchController2.Instance.IsSimulating())
			{
				MatchController2.Instance.CollectFromAllTeams<Bot>(ref entities, true);
				// The count is taken before targets are appended, so added targets are not scanned
				// for targets of their own. AddUnique keeps each entity in the list only once.
				int count = entities.Count;
				for (int i = 0; i < count; i++)
				{
					Bot bot = entities[i] as Bot;
					if (!CollectionUtil.IsNullOrEmpty(bot.CurrentTargets))
					{
						for (int j = 0; j < bot.CurrentTargets.Count; j++)
						{
							Entity linked = bot.CurrentTargets[j];
							CollectionUtil.AddUnique<Entity>(entities, linked, null);
						}
					}
				}
			}
			else
			{
				MatchController2.Instance.CollectFromAllTeams<Bot>(ref entities, false);
				MatchController2.Instance.CollectFromAllTeams<DominationBase>(ref entities, false);
				MatchController2.Instance.CollectFromAllTeams<TeamSetupNode>(ref entities, false);
				MatchController2.Instance.CollectFromAllTeams<CoverSpot>(ref entities, false);
				MatchController2.Instance.CollectFromAllTeams<HealthPackItem>(ref entities, false);
			}
		}
		else if (mode == ModeSelected || mode == ModeSelectedAlt)
		{
			if (MatchController2.Instance.SelectedEntity != null)
			{
				Bot selected = MatchController2.Instance.SelectedEntity.KIKAEMMFNDB;
				entities.Add(selected);
			}
			else
			{
				// With nothing selected the director falls back to camera 0. The return stops this
				// call from filling the previous camera's group.
				SwitchCameraWithFocus(0);
				return;
			}
		}
		else if (mode == ModeSelectedWithTargets)
		{
			if (MatchController2.Instance.SelectedEntity != null)
			{
				Bot selected = MatchController2.Instance.SelectedEntity.KIKAEMMFNDB;
				entities.Add(selected);
				if (!CollectionUtil.IsNullOrEmpty(selected.CurrentTargets))
				{
					for (int j = 0; j < selected.CurrentTargets.Count; j++)
					{
						Entity linked = selected.CurrentTargets[j];
						CollectionUtil.AddUnique<Entity>(entities, linked, null);
					}
				}
			}
			else
			{
				SwitchCameraWithFocus(0);
				return;
			}
		}
		ListUtility.Reset<Transform>(ref targets, null);
		for (int k = 0; k < entities.Count; k++)
		{
			Entity entity = entities[k];
			EntityViewerBase viewer = MatchController2.Instance.FindViewer(entity.OICAPLNIELF());
			if (viewer == null)
			{
				continue;
			}
			// The viewer's camera target is preferred. Without one, the viewer is treated as a
			// BotBehaviour and its transform is used. Entities without a viewer or transform are
			// skipped.
			Transform targetTransform = ((!(viewer.GetCameraTarget() != null)) ? ((BotBehaviour)viewer).GetTransform() : viewer.GetCameraTarget());
			if (targetTransform == null)
			{
				continue;
			}
			targets.Add(targetTransform);
		}
		TargetGroupController targetGroup = targetGroups[camIndex];
		targetGroup.GECPPCKEGLK(targets, instant);
	}

	public void SwitchCameraWithFocus(int camIndex)
	{
		this.camIndex = camIndex;
		for (int i = 0; i < vCams.Length; i++)
		{
			CinemachineVirtualCamera vCam = vCams[i];
			// The active camera gets priority 10 and all others 0, so the Cinemachine brain blends
			// to it. The parameter shadows the field, hence this.
			if (i != this.camIndex)
			{
				vCam.Priority = 0;
			}
			else
			{
				vCam.Priority = 10;
			}
		}
		FocusActiveVirtualCamera();
	}

	protected override void LateUpdateRebuild()
	{
		// Same body as LateUpdate: runs the base LateUpdate, then refreshes targets while focused.
		base.LateUpdate();
		if (IsFocused)
		{
			RefreshTargets(false);
		}
	}

	/// <summary>
	/// Only FocusActiveVirtualCamera and ExitFocusMode change this.
	/// </summary>
	public bool IsFocused
	{
		get
		{
			return isInFocus;
		}
		private set
		{
			isInFocus = value;
		}
	}
}
