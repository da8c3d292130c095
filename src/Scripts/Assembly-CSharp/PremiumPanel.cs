/*
 * Drives an offer panel whose optional button plays a rewarded video, and reports the outcome
 * through a callback the caller supplies. Each Show* method checks whether a rewarded video is
 * ready; if not and bypassWithoutAds is set, it answers onResult at once without opening the
 * panel. Otherwise it records the unlock source, sets the title, decides whether the ad button is
 * visible, stores the callbacks only when the button shows, opens the panel and logs an event. The
 * handlers hide the panel and log with the stored source; several then play a rewarded video whose
 * completion calls the stored onResult, so a Show* call that displayed the button must come first.
 */
using KKILOGNPGNC.AJIIKPNMBGP;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PremiumPanel : PanelBase
{
	/// <summary>
	/// Completion handler for the video started by CloseDuplicateFolder; it forwards true to
	/// whichever onResult the last button-showing Show* call stored.
	/// </summary>
	private void ReportSuccess()
	{
		this.onResult(true);
	}

	/// <summary>
	/// Completion handler for the videos started by RegisterHealthPackSpawn and CloseReplay; it
	/// passes false to the stored onResult.
	/// </summary>
	private void ReportFailure()
	{
		this.onResult(false);
	}

	/// <summary>
	/// Hides without playing a video or calling onResult, so the caller gets no result from this
	/// path.
	/// </summary>
	public void ReturnToMultiplayer()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("Multiplayer", new Dictionary<string, object>
		{
			{
				"MV_{0}_#{1}",
				this.source
			}
		});
	}

	/// <summary>
	/// The ad button is visible when it is requested and either a video is ready or showWithoutAds
	/// is set; the bypass answer here is true.
	/// </summary>
	public void ShowAdPrompt(IapService.UnlockSource source, string title, bool displayAdButton = true, bool bypassWithoutAds = false, bool showWithoutAds = true, string adButtonText = null, Action<bool> onResult = null, Action onAdCancelled = null, Action onClose = null)
	{
		if (!AdsManager.GetInstance().IsRewardedVideoReady() && bypassWithoutAds)
		{
			// onResult is invoked with no null check, so a caller that can reach the bypass has to
			// pass one.
			onResult(true);
			return;
		}
		this.source = source;
		this.titleLabel.SetKey(title, true, default(TextOptions));
		// Example: no video ready, showWithoutAds true (the default) and displayAdButton true give
		// true, so the button appears even though no video is ready.
		displayAdButton = (displayAdButton && (AdsManager.GetInstance().IsRewardedVideoReady() || showWithoutAds));
		UiVisibility.SetVisible(this.adButtonContainer, displayAdButton, true, VisibilityMode.ENIINENMGNI);
		if (displayAdButton)
		{
			this.adButtonLabel.SetKey(adButtonText, true, default(TextOptions));
			// The callbacks are stored only when the button shows; otherwise the fields keep
			// values from an earlier call, and the video handlers would use those.
			this.onResult = onResult;
			this.onAdCancelled = onAdCancelled;
		}
		this.Show();
		AnalyticsService.GetInstance().LogEvent("No slot {0} in skin({1})!", new Dictionary<string, object>
		{
			{
				"/",
				this.source
			},
			{
				"MPL",
				displayAdButton ? "Alpha6.1MigrationCount" : "SkipButton"
			}
		});
	}

	public void ShowPremiumPanel(IapService.UnlockSource source, string title, bool displayAdButton = true, bool bypassWithoutAds = false, bool showWithoutAds = true, string adButtonText = null, Action<bool> onResult = null, Action onAdCancelled = null, Action onClose = null)
	{
		// Readiness is read once and reused, so the bypass test and the visibility formula see the
		// same answer.
		bool flag = AdsManager.GetInstance().IsRewardedVideoReady();
		if (!flag && bypassWithoutAds)
		{
			// Unlike ShowAdPrompt, the bypass here reports false.
			onResult(false);
			return;
		}
		this.source = source;
		this.titleLabel.SetKey(title, true, default(TextOptions));
		// Here showWithoutAds works the other way round: with no video ready, the button shows
		// only if showWithoutAds is false, so the defaults with no video ready give false.
		displayAdButton = (displayAdButton && (flag || !showWithoutAds));
		UiVisibility.SetVisible(this.adButtonContainer, displayAdButton, false, VisibilityMode.ENIINENMGNI);
		if (displayAdButton)
		{
			this.adButtonLabel.SetKey(adButtonText, true, default(TextOptions));
			this.onResult = onResult;
			this.onAdCancelled = onAdCancelled;
		}
		this.Show();
		AnalyticsService.GetInstance().LogEvent("PremiumPanel_Show", new Dictionary<string, object>
		{
			{
				"Source",
				this.source
			},
			{
				"DisplayAdButton",
				displayAdButton ? "Y" : "N"
			}
		});
	}

	public void ShowAccountPrompt(IapService.UnlockSource source, string title, bool displayAdButton = true, bool bypassWithoutAds = false, bool showWithoutAds = true, string adButtonText = null, Action<bool> onResult = null, Action onAdCancelled = null, Action onClose = null)
	{
		bool flag = AdsManager.GetInstance().IsRewardedVideoReady();
		if (!flag && bypassWithoutAds)
		{
			onResult(false);
			return;
		}
		this.source = source;
		this.titleLabel.SetKey(title, true, default(TextOptions));
		// The button shows only when no video is ready and showWithoutAds is false; a ready video
		// always hides it.
		displayAdButton = (displayAdButton && (!flag && !showWithoutAds));
		UiVisibility.SetVisible(this.adButtonContainer, displayAdButton, true, VisibilityMode.ENIINENMGNI);
		if (displayAdButton)
		{
			this.adButtonLabel.SetKey(adButtonText, true, default(TextOptions));
			this.onResult = onResult;
			this.onAdCancelled = onAdCancelled;
		}
		this.Show();
		AnalyticsService.GetInstance().LogEvent("Account", new Dictionary<string, object>
		{
			{
				"Alpha 12 migration",
				this.source
			},
			{
				"Campaign",
				displayAdButton ? "'\"<>/\\:☆★✪≛⋆⍟⍣★☆✡✦✧✫✬✯✰✴✵✶✷✸✹❂⭐⭑⭒🌟🌠🔯" : "InvalidMatchIDError"
			}
		});
	}

	public void ReturnFromInfinity()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("∞", new Dictionary<string, object>
		{
			{
				"?",
				this.source
			}
		});
	}

	public void ShowAiEditorPrompt(IapService.UnlockSource source, string title, bool displayAdButton = true, bool bypassWithoutAds = false, bool showWithoutAds = true, string adButtonText = null, Action<bool> onResult = null, Action onAdCancelled = null, Action onClose = null)
	{
		if (!AdsManager.GetInstance().IsRewardedVideoReady() && bypassWithoutAds)
		{
			// The bypass here reports true, as in ShowAdPrompt.
			onResult(true);
			return;
		}
		this.source = source;
		this.titleLabel.SetKey(title, false, default(TextOptions));
		// Same rule as ShowAccountPrompt: true only when no video is ready and showWithoutAds is
		// false. Readiness is queried again rather than reused from the bypass check.
		displayAdButton = (displayAdButton && !AdsManager.GetInstance().IsRewardedVideoReady() && !showWithoutAds);
		UiVisibility.SetVisible(this.adButtonContainer, displayAdButton, true, VisibilityMode.ENOKCMKLFIK);
		if (displayAdButton)
		{
			this.adButtonLabel.SetKey(adButtonText, true, default(TextOptions));
			this.onResult = onResult;
			this.onAdCancelled = onAdCancelled;
		}
		this.Show();
		AnalyticsService.GetInstance().LogEvent("AIEditor", new Dictionary<string, object>
		{
			{
				"Sandbox",
				this.source
			},
			{
				"{0}_demo",
				displayAdButton ? "Tutorial/AIFolder" : "NewAINameInput"
			}
		});
	}

	public void RegisterHealthPackSpawn()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("HealthPackSpawnPoint", new Dictionary<string, object>
		{
			{
				"Register",
				this.source
			}
		});
		// Completion goes to ReportFailure, so onResult receives false; the cancel path gets the
		// stored onAdCancelled.
		AdsManager.GetInstance().ShowRewardedVideo(new Action(this.ReportFailure), this.onAdCancelled);
	}

	public void ShowLrPrompt(IapService.UnlockSource source, string title, bool displayAdButton = true, bool bypassWithoutAds = false, bool showWithoutAds = true, string adButtonText = null, Action<bool> onResult = null, Action onAdCancelled = null, Action onClose = null)
	{
		if (!AdsManager.GetInstance().IsRewardedVideoReady() && bypassWithoutAds)
		{
			onResult(true);
			return;
		}
		this.source = source;
		this.titleLabel.SetKey(title, false, default(TextOptions));
		// Same rule as ShowPremiumPanel: the button shows if a video is ready or showWithoutAds is
		// false.
		displayAdButton = (displayAdButton && (AdsManager.GetInstance().IsRewardedVideoReady() || !showWithoutAds));
		UiVisibility.SetVisible(this.adButtonContainer, displayAdButton, true, VisibilityMode.ENOKCMKLFIK);
		if (displayAdButton)
		{
			this.adButtonLabel.SetKey(adButtonText, true, default(TextOptions));
			this.onResult = onResult;
			this.onAdCancelled = onAdCancelled;
		}
		this.Show();
		AnalyticsService.GetInstance().LogEvent("LR", new Dictionary<string, object>
		{
			{
				"BGM",
				this.source
			},
			{
				"DPN",
				displayAdButton ? "{0} enabled!" : "A610M"
			}
		});
	}

	public void OnFreemiumButtonClick()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("PremiumPanel_FreemiumButtonClick", new Dictionary<string, object>
		{
			{
				"Source",
				this.source
			}
		});
		// Hides first, then plays the video; completion goes to OnRewardedAdCompleted, which
		// reports true, and the cancel path gets the stored onAdCancelled.
		AdsManager.GetInstance().ShowRewardedVideo(new Action(this.OnRewardedAdCompleted), this.onAdCancelled);
	}

	private void OnRewardedAdCompleted()
	{
		this.onResult(true);
	}

	public void OnCancelButtonClick()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("PremiumPanel_CancelButtonClick", new Dictionary<string, object>
		{
			{
				"Source",
				this.source
			}
		});
	}

	public void CloseSfxPanel()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("SFX", new Dictionary<string, object>
		{
			{
				"TML_{0}",
				this.source
			}
		});
	}

	public void CloseReplayMatch()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("Fixing target selectors...", new Dictionary<string, object>
		{
			{
				"GladiabotsGame.ReplayMultiplayerMatch: matchID={0} missionID={1}",
				this.source
			}
		});
	}

	public void CloseJoinMatch()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("MP_MMK", new Dictionary<string, object>
		{
			{
				"JoinMultiplayerMatch: matchID={0}",
				this.source
			}
		});
		// As in OnFreemiumButtonClick, a finished video reports true.
		AdsManager.GetInstance().ShowRewardedVideo(new Action(this.OnRewardedAdCompleted), this.onAdCancelled);
	}

	public void CloseReplay()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("Common", new Dictionary<string, object>
		{
			{
				"Replay #{0}",
				this.source
			}
		});
		// A finished video here reports false through ReportFailure.
		AdsManager.GetInstance().ShowRewardedVideo(new Action(this.ReportFailure), this.onAdCancelled);
	}

	public void ShowGameScreenPrompt(IapService.UnlockSource source, string title, bool displayAdButton = true, bool bypassWithoutAds = false, bool showWithoutAds = true, string adButtonText = null, Action<bool> onResult = null, Action onAdCancelled = null, Action onClose = null)
	{
		// flag is fixed at true, so the visibility test below reduces to showWithoutAds being
		// true.
		bool flag = true;
		bool flag2 = AdsManager.GetInstance().IsRewardedVideoReady();
		if (!flag2 && bypassWithoutAds)
		{
			onResult(false);
			return;
		}
		this.source = source;
		this.titleLabel.SetKey(title, false, default(TextOptions));
		// Example: no video ready and showWithoutAds true give a visible button; any ready video
		// hides it.
		displayAdButton = (displayAdButton && !flag2 && showWithoutAds == flag);
		UiVisibility.SetVisible(this.adButtonContainer, displayAdButton, true, VisibilityMode.ENOKCMKLFIK);
		if (displayAdButton)
		{
			this.adButtonLabel.SetKey(adButtonText, true, default(TextOptions));
			this.onResult = onResult;
			this.onAdCancelled = onAdCancelled;
		}
		this.Show();
		AnalyticsService.GetInstance().LogEvent("GameScreen.Update > step={0}", new Dictionary<string, object>
		{
			{
				"#{0}",
				this.source
			},
			{
				"{0} > Beta 2.2 migration DONE!",
				displayAdButton ? "remainingTime" : "SetEmail"
			}
		});
	}

	public void CloseAiEditor()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("Common", new Dictionary<string, object>
		{
			{
				"AIEditor",
				this.source
			}
		});
	}

	public void CloseDuplicateFolder()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("Multiplayer/Loading", new Dictionary<string, object>
		{
			{
				"DuplicateFolder_DuplicateAINameError",
				this.source
			}
		});
		// A finished video reports true through ReportSuccess.
		AdsManager.GetInstance().ShowRewardedVideo(new Action(this.ReportSuccess), this.onAdCancelled);
	}

	public void CloseTeamSetup()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("MD_{0}_{1}_#{2}", new Dictionary<string, object>
		{
			{
				"TeamSetup/BotClass",
				this.source
			}
		});
	}

	[SerializeField]
	private TextLabel titleLabel;

	[SerializeField]
	private RectTransform adButtonContainer;

	[SerializeField]
	private TextLabel adButtonLabel;

	/// <summary>
	/// Written by every Show* call that passes the bypass check, and read by all handlers for their
	/// analytics event.
	/// </summary>
	private IapService.UnlockSource source;

	/// <summary>
	/// Set only when a Show* call displays the ad button; read when a rewarded video started by
	/// this panel completes.
	/// </summary>
	private Action<bool> onResult;

	private Action onAdCancelled;
}
