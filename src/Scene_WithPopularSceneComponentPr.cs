/*
 * A Unity scene base class that sizes its own RectTransform around a header (MainMenuScreen) and a
 * footer (MatchStatusPanel), both fetched from ServiceLocator2. It also shows or hides a
 * TeamSetupScreen resolved from ServiceLocator and pushes player data to a DialogScreen. Each
 * Refresh* override first runs SceneBase's RefreshFooterLayoutOnInit, then applies one of the
 * layout calculators. The calculators take their visibility flags from virtual Should* hooks,
 * which return the serialized needHeader/needFooter flags unless a subclass overrides them, so a
 * subclass can change visibility per phase without touching the layout arithmetic. The team setup
 * overrides share one sequence: the base exit step, then show or hide the team setup screen, then
 * push player data.
 */
using System;
using UnityEngine;

public class HeaderFooterScene : SceneBase
{
	/// <summary>
	/// Decides, in every team setup override, whether the TeamSetupScreen gets Activate or
	/// Deactivate; false unless set in the Inspector.
	/// </summary>
	[UnityEngine.SerializeField]
	protected bool needTeamSetupScene;

	/// <summary>
	/// Used by the default, resume and pause refreshes; feeds the plain header and footer hooks to
	/// the Tall calculator.
	/// </summary>
	protected void ApplyDefaultLayout()
	{
		ApplyHeaderFooterLayoutTall(ShouldShowHeader(), ShouldShowFooter());
	}

	protected override void CollectGarbageOnExit()
	{
		// Runs the base cleanup first, so whatever it releases is already unreachable when
		// GC.Collect forces a full collection.
		base.CollectGarbage();
		System.GC.Collect();
	}

	protected virtual bool ShouldShowFooter()
	{
		return this.needFooter;
	}

	/// <summary>
	/// Same shape as the other calculators: set bar visibility, start from fixed base values, then
	/// for each visible bar add its rect height to the height and shift the offset by a fraction of
	/// it. The header shift lowers the offset and the footer shift raises it.
	/// </summary>
	protected void ApplyHeaderFooterLayoutWide(bool showHeader, bool showFooter)
	{
		MainMenuScreen mainMenuScreen = ServiceLocator2.GetInstance().Get<MainMenuScreen>();
		MatchStatusPanel matchStatusPanel = ServiceLocator2.GetInstance().Get<MatchStatusPanel>();
		mainMenuScreen.SetVisible(showHeader);
		matchStatusPanel.SetVisible(showFooter);
		float height = 955f;
		float offset = 592f;
		if (showHeader)
		{
			height += mainMenuScreen.GetRectTransform().rect.height;
			offset -= mainMenuScreen.GetRectTransform().rect.height / 779f;
		}
		if (showFooter)
		{
			height += matchStatusPanel.GetRectTransform().rect.height;
			offset += matchStatusPanel.GetRectTransform().rect.height / 261f;
		}
		// Multiplying by Vector2.up gives (0, -height), so the rect shrinks vertically by the
		// total and its horizontal size delta is reset to zero.
		this.GetRectTransform().sizeDelta = -(height * UnityEngine.Vector2.up);
		// Sets anchoredPosition to (0, offset), which also clears any horizontal anchored shift.
		this.GetRectTransform().anchoredPosition = offset * UnityEngine.Vector2.up;
	}

	protected virtual bool ShouldShowFooterOnIntro()
	{
		return this.needFooter;
	}

	/// <summary>
	/// The call goes through base to SceneBase's RefreshFooterLayoutOnInit, not to this class's
	/// override, so the footer-only layout is not applied before the default one.
	/// </summary>
	protected override void RefreshDefaultLayout()
	{
		base.RefreshFooterLayoutOnInit();
		this.ApplyDefaultLayout();
	}

	/// <summary>
	/// Wide layout takes its flags from the outro header hook and the return footer hook.
	/// </summary>
	protected void ApplyWideLayoutOnEnter()
	{
		ApplyHeaderFooterLayoutWide(ShouldShowHeaderOnOutro(), ShouldShowFooterOnReturn());
	}

	protected override void RefreshFooterLayout()
	{
		base.RefreshFooterLayoutOnInit();
		ApplyFooterOnlyLayout();
	}

	protected virtual bool ShouldShowFooterOnOutro()
	{
		return this.needFooter;
	}

	protected void ApplyHeaderFooterLayoutNarrow(bool showHeader, bool showFooter)
	{
		MainMenuScreen mainMenuScreen = ServiceLocator2.GetInstance().Get<MainMenuScreen>();
		MatchStatusPanel matchStatusPanel = ServiceLocator2.GetInstance().Get<MatchStatusPanel>();
		mainMenuScreen.SetVisible(showHeader);
		matchStatusPanel.SetVisible(showFooter);
		float height = 292f;
		float offset = 886f;
		if (showHeader)
		{
			height += mainMenuScreen.GetRectTransform().rect.height;
			offset -= mainMenuScreen.GetRectTransform().rect.height / 324f;
		}
		if (showFooter)
		{
			height += matchStatusPanel.GetRectTransform().rect.height;
			offset += matchStatusPanel.GetRectTransform().rect.height / 1869f;
		}
		this.GetRectTransform().sizeDelta = -(height * UnityEngine.Vector2.up);
		this.GetRectTransform().anchoredPosition = offset * UnityEngine.Vector2.up;
	}

	/// <summary>
	/// Worked example: header 100 tall, footer hidden gives height 532 + 100 = 632 and offset 1668
	/// - 100/221 ≈ 1667.55.
	/// </summary>
	protected void ApplyHeaderFooterLayoutTall(bool showHeader, bool showFooter)
	{
		MainMenuScreen mainMenuScreen = ServiceLocator2.GetInstance().Get<MainMenuScreen>();
		MatchStatusPanel matchStatusPanel = ServiceLocator2.GetInstance().Get<MatchStatusPanel>();
		mainMenuScreen.SetVisible(showHeader);
		matchStatusPanel.SetVisible(showFooter);
		float height = 532f;
		float offset = 1668f;
		if (showHeader)
		{
			height += mainMenuScreen.GetRectTransform().rect.height;
			offset -= mainMenuScreen.GetRectTransform().rect.height / 221f;
		}
		if (showFooter)
		{
			height += matchStatusPanel.GetRectTransform().rect.height;
			offset += matchStatusPanel.GetRectTransform().rect.height / 406f;
		}
		this.GetRectTransform().sizeDelta = -(height * UnityEngine.Vector2.up);
		this.GetRectTransform().anchoredPosition = offset * UnityEngine.Vector2.up;
	}

	/// <summary>
	/// Pairs ShouldShowHeader with the outro footer hook and hands both to the centered calculator.
	/// </summary>
	protected void ApplyFooterOnlyLayout()
	{
		ApplyHeaderFooterLayoutCentered(ShouldShowHeader(), ShouldShowFooterOnOutro());
	}

	/// <summary>
	/// Both flags default to true and can be edited in the Inspector; the Should* hooks return them
	/// unless overridden.
	/// </summary>
	[UnityEngine.SerializeField]
	protected bool needHeader = true;
	[UnityEngine.SerializeField]
	protected bool needFooter = true;
	/// <summary>
	/// Forwarded unchanged to PushPlayerData by every team setup override.
	/// </summary>
	[UnityEngine.SerializeField]
	private bool allowPlayerDataPush = true;

	protected virtual bool ShouldShowHeader()
	{
		return this.needHeader;
	}

	/// <summary>
	/// Base init step first, then the wide layout.
	/// </summary>
	protected override void RefreshWideLayout()
	{
		base.RefreshFooterLayoutOnInit();
		ApplyWideLayoutOnEnter();
	}

	protected void ApplyHeaderFooterLayoutCompact(bool showHeader, bool showFooter)
	{
		MainMenuScreen mainMenuScreen = ServiceLocator2.GetInstance().Get<MainMenuScreen>();
		MatchStatusPanel matchStatusPanel = ServiceLocator2.GetInstance().Get<MatchStatusPanel>();
		mainMenuScreen.SetVisible(showHeader);
		matchStatusPanel.SetVisible(showFooter);
		float height = 1423f;
		float offset = 579f;
		if (showHeader)
		{
			height += mainMenuScreen.GetRectTransform().rect.height;
			offset -= mainMenuScreen.GetRectTransform().rect.height / 1625f;
		}
		if (showFooter)
		{
			height += matchStatusPanel.GetRectTransform().rect.height;
			offset += matchStatusPanel.GetRectTransform().rect.height / 1527f;
		}
		this.GetRectTransform().sizeDelta = -(height * UnityEngine.Vector2.up);
		this.GetRectTransform().anchoredPosition = offset * UnityEngine.Vector2.up;
	}

	/// <summary>
	/// Same pattern with the smallest base values in this class; the bar heights still add in full.
	/// </summary>
	protected void ApplyHeaderFooterLayoutMini(bool showHeader, bool showFooter)
	{
		MainMenuScreen mainMenuScreen = ServiceLocator2.GetInstance().Get<MainMenuScreen>();
		MatchStatusPanel matchStatusPanel = ServiceLocator2.GetInstance().Get<MatchStatusPanel>();
		mainMenuScreen.SetVisible(showHeader);
		matchStatusPanel.SetVisible(showFooter);
		float height = 133f;
		float offset = 236f;
		if (showHeader)
		{
			height += mainMenuScreen.GetRectTransform().rect.height;
			offset -= mainMenuScreen.GetRectTransform().rect.height / 310f;
		}
		if (showFooter)
		{
			height += matchStatusPanel.GetRectTransform().rect.height;
			offset += matchStatusPanel.GetRectTransform().rect.height / 821f;
		}
		this.GetRectTransform().sizeDelta = -(height * UnityEngine.Vector2.up);
		this.GetRectTransform().anchoredPosition = offset * UnityEngine.Vector2.up;
	}

	protected override void RefreshDefaultLayoutOnResume()
	{
		base.RefreshFooterLayoutOnInit();
		this.ApplyDefaultLayout();
	}

	protected override void RefreshFooterLayoutOnResume()
	{
		base.RefreshFooterLayoutOnInit();
		ApplyFooterOnlyLayout();
	}

	protected virtual bool ShouldShowFooterOnReturn()
	{
		return this.needFooter;
	}

	/// <summary>
	/// Runs the base exit step, then calls Activate(true) if needTeamSetupScene is set and
	/// Deactivate otherwise. Player data is pushed last in both cases, here through
	/// DialogScreen.GetCurrentInstance.
	/// </summary>
	protected override void EnterTeamSetupAndPushPlayerData()
	{
		base.ExitTeamSetupAndPushPlayerData();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Resolve<TeamSetupScreen>();
		if (needTeamSetupScene)
		{
			teamSetupScreen.Activate(true);
		}
		else
		{
			teamSetupScreen.Deactivate();
		}
		DialogScreen.GetCurrentInstance().PushPlayerData(allowPlayerDataPush);
	}

	/// <summary>
	/// Same order as CollectGarbageOnExit: base cleanup, then a forced full collection.
	/// </summary>
	protected override void CollectGarbage()
	{
		base.CollectGarbage();
		System.GC.Collect();
	}

	/// <summary>
	/// Mirrors the enter path but passes false to Activate and reaches the dialog through
	/// DialogScreen.Instance.
	/// </summary>
	protected override void ExitTeamSetupAndPushPlayerData()
	{
		base.ExitTeamSetupAndPushPlayerData();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Resolve<TeamSetupScreen>();
		if (needTeamSetupScene)
		{
			teamSetupScreen.Activate(false);
		}
		else
		{
			teamSetupScreen.Deactivate();
		}
		DialogScreen.Instance.PushPlayerData(allowPlayerDataPush);
	}

	protected override void RefreshDefaultLayoutOnPause()
	{
		base.RefreshFooterLayoutOnInit();
		this.ApplyDefaultLayout();
	}

	/// <summary>
	/// Same steps and Activate(true) as the enter path, with the dialog reached through
	/// DialogScreen.Instance.
	/// </summary>
	protected override void ResumeTeamSetupAndPushPlayerData()
	{
		base.ExitTeamSetupAndPushPlayerData();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Resolve<TeamSetupScreen>();
		if (needTeamSetupScene)
		{
			teamSetupScreen.Activate(true);
		}
		else
		{
			teamSetupScreen.Deactivate();
		}
		DialogScreen.Instance.PushPlayerData(allowPlayerDataPush);
	}

	protected virtual bool ShouldShowHeaderOnIntro()
	{
		return this.needHeader;
	}

	protected virtual bool ShouldShowHeaderOnOutro()
	{
		return this.needHeader;
	}

	/// <summary>
	/// Worked example: header 100 and footer 60 give height 160 and offset -50 + 30 = -20, so the
	/// rect loses 160 units of height and moves down 20. With both bars hidden, size delta and
	/// position become zero.
	/// </summary>
	protected void ApplyHeaderFooterLayoutCentered(bool showHeader, bool showFooter)
	{
		MainMenuScreen mainMenuScreen = ServiceLocator2.GetInstance().Get<MainMenuScreen>();
		MatchStatusPanel matchStatusPanel = ServiceLocator2.GetInstance().Get<MatchStatusPanel>();
		mainMenuScreen.SetVisible(showHeader);
		matchStatusPanel.SetVisible(showFooter);
		float height = 0f;
		float offset = 0f;
		if (showHeader)
		{
			height += mainMenuScreen.GetRectTransform().rect.height;
			offset -= mainMenuScreen.GetRectTransform().rect.height / 2f;
		}
		if (showFooter)
		{
			height += matchStatusPanel.GetRectTransform().rect.height;
			offset += matchStatusPanel.GetRectTransform().rect.height / 2f;
		}
		this.GetRectTransform().sizeDelta = -(height * UnityEngine.Vector2.up);
		this.GetRectTransform().anchoredPosition = offset * UnityEngine.Vector2.up;
	}

	/// <summary>
	/// The other refreshes call base.RefreshFooterLayoutOnInit directly, so this override's extra
	/// ApplyFooterOnlyLayout runs only when RefreshFooterLayoutOnInit is invoked on the instance
	/// itself.
	/// </summary>
	protected override void RefreshFooterLayoutOnInit()
	{
		base.RefreshFooterLayoutOnInit();
		ApplyFooterOnlyLayout();
	}

	/// <summary>
	/// Load variant of the enter path; the dialog is reached through DialogScreen.GetInstance.
	/// </summary>
	protected override void EnterTeamSetupAndPushPlayerDataOnLoad()
	{
		base.ExitTeamSetupAndPushPlayerData();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Resolve<TeamSetupScreen>();
		if (needTeamSetupScene)
		{
			teamSetupScreen.Activate(true);
		}
		else
		{
			teamSetupScreen.Deactivate();
		}
		DialogScreen.GetInstance().PushPlayerData(allowPlayerDataPush);
	}

	protected virtual bool ShouldShowFooterOnPause()
	{
		return this.needFooter;
	}
}
