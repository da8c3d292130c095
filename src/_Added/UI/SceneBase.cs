using UnityEngine;

// Base of the full screens of the menus: showing one lays it out around the header and footer
public class SceneBase : ActivatableBehaviour
{
	[SerializeField]
	protected string screenTitle;
	[SerializeField]
	protected string bannerText;
	[SerializeField]
	protected string bgmName;
	[SerializeField]
	protected string bgmParamName;
	[SerializeField]
	protected float showBGMParamValue;

	/// <summary>
	/// NaN equals nothing, so the first TrySetBgmParameter always sets the parameter.
	/// </summary>
	float bgmParamValue = float.NaN;

	public override void SetVisible(bool visible)
	{
		// If the screen is already in that state, showing it again only reruns OnBeforeShow (no
		// BGM, no OnShow), and hiding it again only hides it.
		if (visible == IsShown())
		{
			if (visible)
			{
				OnBeforeShow(); // shown again (e.g. with another setup): the screen lays itself out again
			}
			base.SetVisible(visible);
			return;
		}
		if (visible)
		{
			ServiceLocator.Instance?.SetCurrentScreen(this); // one screen at a time: the one shown before goes
			OnBeforeShow();
			base.SetVisible(true);
			// The order matters: layout before showing, then the data push and BGM restore, then
			// the BGM, and OnShow last so it sees all of that done.
			RefreshFooterLayoutOnInit();
			// the screens set up the team setup scene for themselves and push the player's data here
			ExitTeamSetupAndPushPlayerData();
			RestoreBgmStateOnLoad();
			PlayBgm();
			OnShow();
		}
		else
		{
			// The pre-hide hooks run while the screen is still visible. The rest run after it is
			// hidden.
			OnScreenPreHide();
			OnScreenHiding();
			base.SetVisible(false);
			SaveVolumeIfSet();
			AKOPONMMDDP();
			OnHide();
			CollectGarbageOnExit();
		}
	}

	// Shows the screen and refreshes what it displays
	public virtual void RefreshScreen()
	{
		Show();
		OnRefresh();
	}

	// Refreshes what the screen displays
	public void Refresh()
	{
		OnRefresh();
	}

	// Shows the screen, refreshing what it displays when asked
	public void Activate(bool refresh)
	{
		Show();
		if (refresh)
		{
			OnRefresh();
		}
	}

	public void Deactivate()
	{
		SetVisible(false);
	}

	void PlayBgm()
	{
		string bgm = GetIntroBgmName();
		// Without a BGM name, nothing plays and the parameter is left as it was.
		if (string.IsNullOrEmpty(bgm))
		{
			return;
		}
		AudioManager.GetInstance().PlayBgm(bgm);
		// The value is reset so the show value is always sent to the new BGM.
		bgmParamValue = float.NaN;
		SetBgmParameter(showBGMParamValue);
	}

	// Sets the parameter of the screen's BGM
	protected void SetBgmParameter(float value)
	{
		// The value is kept even when there is no BGM or parameter to send it to, so
		// TrySetBgmParameter compares against it.
		bgmParamValue = value;
		string bgm = GetCurrentBgmName();
		string param = GetPendingBgmParamName();
		if (!string.IsNullOrEmpty(bgm) && !string.IsNullOrEmpty(param))
		{
			AudioManager.GetInstance().SetParameter(bgm, param, value);
		}
	}

	// Sets the BGM parameter if the screen is shown and the value is new; tells whether it did
	protected bool TrySetBgmParameter(float value)
	{
		if (!IsShown() || value == bgmParamValue)
		{
			return false;
		}
		SetBgmParameter(value);
		return true;
	}

	protected virtual string GetCurrentBgmName() { return bgmName; }
	protected virtual string GetIntroBgmName() { return GetCurrentBgmName(); }
	protected virtual string GetOutroBgmName() { return GetCurrentBgmName(); }
	protected virtual string GetBgmParamName() { return bgmParamName; }
	protected virtual string GetPendingBgmParamName() { return GetBgmParamName(); }
	protected virtual string GetScreenTitle() { return screenTitle; }
	protected virtual string GetBannerText() { return bannerText; }

	// Hooks the screens override
	protected virtual void OnBeforeShow() { }
	protected virtual void OnShow() { }
	protected virtual void OnRefresh() { }
	protected virtual void OnScreenPreHide() { }
	protected virtual void OnScreenHiding() { }
	protected virtual void AKOPONMMDDP() { }
	protected virtual void OnHide() { }
	protected virtual void RestoreBgmStateOnLoad() { }
	protected virtual void SaveVolumeIfSet() { }
	protected virtual void CollectGarbage() { }
	protected virtual void CollectGarbageOnExit() { }
	protected virtual void RefreshDefaultLayout() { }
	protected virtual void RefreshDefaultLayoutOnPause() { }
	protected virtual void RefreshDefaultLayoutOnResume() { }
	protected virtual void RefreshFooterLayout() { }
	protected virtual void RefreshFooterLayoutOnInit() { }
	protected virtual void RefreshFooterLayoutOnResume() { }
	protected virtual void RefreshWideLayout() { }
	protected virtual void EnterTeamSetupAndPushPlayerData() { }
	protected virtual void EnterTeamSetupAndPushPlayerDataOnLoad() { }
	protected virtual void ExitTeamSetupAndPushPlayerData() { }
	protected virtual void ResumeTeamSetupAndPushPlayerData() { }
	protected virtual void InitializeScreen() { }
	protected virtual void OnLoadUnfiltered() { }
	protected virtual void OnPreviewList() { }
	protected virtual void OnHideList() { }
	protected virtual void OnResetList() { }
	protected virtual void OnResumeList() { }
	protected virtual void OnRefreshRequested() { }
	protected virtual void OnRefreshAfterChange() { }
}
