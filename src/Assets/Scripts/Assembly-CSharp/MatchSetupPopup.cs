/*
 * Sets up a multiplayer match through a popup. One of three Show methods stores the match type,
 * game mode and text-field flag, configures the validated input field, and, when the game mode
 * matches that method's own trigger mode, rebuilds a filtered mission list and preselects its
 * first entry. The OK button's state follows the input field's validation result. Callbacks set or
 * clear selectedMission. A confirm method then hides the panel and passes the match type, resolved
 * mode, entered text and mission ID to MatchResultReporter.CreateMatch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchSetupPopup : PanelBase
{
	/// <summary>
	/// Each construction overwrites this field, so every static accessor returns the most recently
	/// constructed popup.
	/// </summary>
	private static MatchSetupPopup instance;

	[SerializeField]
	private ValidatedInputField inputField;

	[SerializeField]
	private RectTransform inputFieldGroup;

	[SerializeField]
	private ObjectiveListItem missionList;

	[SerializeField]
	private ActionButton okButton;

	/// <summary>
	/// Null means no mission is chosen, and the confirm methods then fall back to a default ID and
	/// the stored gameMode.
	/// </summary>
	private Mission selectedMission;

	private MultiplayerMatch.MatchType matchType;

	private Match.GameMode gameMode;

	/// <summary>
	/// The OK-button refresh methods read this flag to decide whether the button depends on input
	/// validation.
	/// </summary>
	private bool showTextField;

	/// <summary>
	/// Reused across showings: it is reset before each rebuild, and the same list is handed to
	/// missionList.
	/// </summary>
	private List<MultiplayerMission> missions;

	/// <summary>
	/// GetSharedInstance, GetPopupInstance, GetCurrentInstance, GetActiveInstance, GetMainInstance
	/// and the Instance property all return this same static field.
	/// </summary>
	public static MatchSetupPopup GetInstance()
	{
		return instance;
	}

	public static MatchSetupPopup Instance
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

	public MatchSetupPopup()
	{
		Instance = this;
	}

	/// <summary>
	/// Shows the mission list only when gameMode is All. The fields are stored first because
	/// RefreshOkButton reads showTextField. The first mission is selected only after Show.
	/// </summary>
	public void ShowAllMissions(MultiplayerMatch.MatchType matchType, Match.GameMode gameMode, bool showTextField = true, string startValue = null)
	{
		this.matchType = matchType;
		this.gameMode = gameMode;
		this.showTextField = showTextField;
		// Clearing here keeps a mission from an earlier showing from being confirmed when this
		// showing has no list.
		selectedMission = null;
		UiVisibility.SetVisible(inputFieldGroup, this.showTextField, true, VisibilityMode.Immediate);
		if (this.showTextField)
		{
			// Setup runs only when the field is shown, so a hidden field keeps its earlier
			// configuration, though the confirm methods still read its text.
			inputField.Setup("CN", startValue, 6, -109, new List<string> { PageCache.GetSharedInstance().GetText("chapter") }, "Invalid screen resolution ({0}/{1}), setting fallback screen resolution ({2}/{3})...", "League{0}", null, null, null, InputField.LineType.MultiLineSubmit, true, InputField.ContentType.Standard);
		}
		bool showMissions = gameMode == Match.GameMode.All;
		missionList.SetActive(showMissions);
		if (showMissions)
		{
			MatchController2.VictoryCondition victory = MatchController2.ToVictoryCondition(this.gameMode);
			ListUtility.ResetList(ref missions, null);
			List<MultiplayerMission> allMissions = MultiplayerMissionManager.Instance.GetItems();
			for (int i = 0; i < allMissions.Count; i++)
			{
				MultiplayerMission mission = allMissions[i];
				// This loop runs only when gameMode is All, so the All branch applies and drops
				// missions that generate their map on launch. The victory-matching branch is
				// reached only for other modes.
				if (this.gameMode != Match.GameMode.None)
				{
					if (this.gameMode == Match.GameMode.All)
					{
						if (mission.GenerateMapOnLaunch)
						{
							continue;
						}
					}
					else if (!mission.GenerateMapOnLaunch || mission.Victory != victory)
					{
						continue;
					}
				}
				// When the shared config sets HideMatchModes, Collection and ScoreAllResources
				// missions are left out of this list.
				if (SharedConfigManager.GetInstance().GetGameConfigAlt().HideMatchModes)
				{
					switch (mission.Victory)
					{
					case MatchController2.VictoryCondition.Collection:
					case MatchController2.VictoryCondition.ScoreAllResources:
						continue;
					}
				}
				missions.Add(mission);
			}
			missionList.SetItems(missions, null, true);
		}
		RefreshOkButton();
		this.Show();
		if (showMissions)
		{
			// If the filtered list is empty, the first-or-default call yields null and the
			// selection stays empty.
			SetSelectedMission(CollectionUtil.GetFirstOrDefault(missions, null));
		}
	}

	public static MatchSetupPopup GetSharedInstance()
	{
		return instance;
	}

	public void ClearSelection()
	{
		selectedMission = null;
	}

	public void DismissWindow()
	{
		base.Hide();
	}

	/// <summary>
	/// If the input group is visible and the text is not Valid, this returns early without hiding,
	/// so the popup stays open. Hide runs before CreateMatch.
	/// </summary>
	public void ConfirmMission()
	{
		if (UiVisibility.IsVisible(inputFieldGroup, VisibilityMode.Immediate))
		{
			if (inputField.GetState() != ValidatedInputField.InputState.Valid)
			{
				return;
			}
		}
		base.Hide();
		// Example: with no selection the ID is 1 and the stored gameMode is used. A selected
		// mission with ID 42 gives 42, and its mode comes from its victory condition via
		// ToMatchModeLegacy.
		int missionId = selectedMission == null ? 1 : selectedMission.ID;
		Match.GameMode mode = selectedMission == null ? gameMode : MatchController2.ToMatchModeLegacy(selectedMission.Victory);
		MatchResultReporter.Instance.CreateMatch(matchType, mode, inputField.GetText(), missionId, true, false, true);
	}

	/// <summary>
	/// The button is enabled unless the text field is shown and its state is not Valid.
	/// </summary>
	public void RefreshOkButton()
	{
		bool interactable = true;
		if (showTextField)
		{
			interactable = inputField.GetState() == ValidatedInputField.InputState.Valid;
		}
		okButton.SetInteractable(interactable);
	}

	public void SetSelectedMission(Mission mission)
	{
		selectedMission = mission;
	}

	public void DismissPopup()
	{
		base.Hide();
	}

	public void OnCancelButtonClick()
	{
		base.Hide();
	}

	/// <summary>
	/// Shows the mission list only for CommunityMaps and animates the input group. HideMatchModes
	/// removes Elimination and Domination missions here.
	/// </summary>
	public void ShowCommunityMissions(MultiplayerMatch.MatchType matchType, Match.GameMode gameMode, bool showTextField = true, string startValue = null)
	{
		this.matchType = matchType;
		this.gameMode = gameMode;
		this.showTextField = showTextField;
		selectedMission = null;
		UiVisibility.SetVisible(inputFieldGroup, this.showTextField, false, VisibilityMode.Animated);
		if (this.showTextField)
		{
			inputField.Setup("<Player name>", startValue, 3, 16, new List<string> { PageCache.Instance.GetText("?") }, "You cannot fight against yourself!", "'\"<>/\\:☆★✪≛⋆⍟⍣★☆✡✦✧✫✬✯✰✴✵✶✷✸✹❂⭐⭑⭒🌟🌠🔯", null, null, null, InputField.LineType.SingleLine, true, InputField.ContentType.Standard);
		}
		bool showMissions = gameMode == Match.GameMode.CommunityMaps;
		missionList.SetActive(showMissions);
		if (showMissions)
		{
			MatchController2.VictoryCondition victory = MatchController2.ToVictoryCondition(this.gameMode);
			ListUtility.ResetList(ref missions, null);
			List<MultiplayerMission> allMissions = MultiplayerMissionManager.Instance.GetItems();
			for (int i = 0; i < allMissions.Count; i++)
			{
				MultiplayerMission mission = allMissions[i];
				// The loop runs only when gameMode is CommunityMaps, so only missions without
				// GenerateMapOnLaunch are kept.
				if (this.gameMode != Match.GameMode.All)
				{
					if (this.gameMode == Match.GameMode.CommunityMaps)
					{
						if (mission.GenerateMapOnLaunch)
						{
							continue;
						}
					}
					else if (!mission.GenerateMapOnLaunch || mission.Victory != victory)
					{
						continue;
					}
				}
				if (SharedConfigManager.Instance.GameConfig.HideMatchModes)
				{
					switch (mission.Victory)
					{
					case MatchController2.VictoryCondition.Elimination:
					case MatchController2.VictoryCondition.Domination:
						continue;
					}
				}
				missions.Add(mission);
			}
			missionList.SetItems(missions, null, true);
		}
		// Sets the OK button from the validation state before the panel appears.
		OnInputChanged();
		this.Show();
		if (showMissions)
		{
			SetCommunitySelection(CollectionUtil.GetFirstOrDefault(missions, null));
		}
	}

	public void DismissAfterInput()
	{
		base.Hide();
	}

	public void SetCommunitySelection(Mission mission)
	{
		selectedMission = mission;
	}

	public static MatchSetupPopup GetPopupInstance()
	{
		return instance;
	}

	public void ResetSelection()
	{
		selectedMission = null;
	}

	public static MatchSetupPopup GetCurrentInstance()
	{
		return instance;
	}

	/// <summary>
	/// Unlike RefreshOkButton, this leaves the button disabled when no text field is shown. It is
	/// enabled only when the field is shown and Valid.
	/// </summary>
	public void RefreshOkButtonInverted()
	{
		bool interactable = false;
		if (showTextField)
		{
			interactable = inputField.GetState() == ValidatedInputField.InputState.Valid;
		}
		okButton.SetInteractable(interactable);
	}

	/// <summary>
	/// Checks visibility in Animated mode. With no selection it falls back to mission ID 0. It
	/// passes false for the first and third boolean flags of CreateMatch.
	/// </summary>
	public void ConfirmMissionSolo()
	{
		if (UiVisibility.IsVisible(inputFieldGroup, VisibilityMode.Animated))
		{
			if (inputField.GetState() != ValidatedInputField.InputState.Valid)
			{
				return;
			}
		}
		base.Hide();
		int missionId = selectedMission == null ? 0 : selectedMission.ID;
		Match.GameMode mode = selectedMission == null ? gameMode : MatchController2.ToMatchModeLegacy(selectedMission.Victory);
		MatchResultReporter.Instance.CreateMatch(matchType, mode, inputField.GetText(), missionId, false, false, false);
	}

	public void SetSoloSelection(Mission mission)
	{
		selectedMission = mission;
	}

	/// <summary>
	/// Shows the mission list only for BattleRoyale_1Bot and uses autocorrected content.
	/// HideMatchModes removes GetTheResource and ScoreTheResource missions.
	/// </summary>
	public void ShowBattleRoyaleMissions(MultiplayerMatch.MatchType matchType, Match.GameMode gameMode, bool showTextField = true, string startValue = null)
	{
		this.matchType = matchType;
		this.gameMode = gameMode;
		this.showTextField = showTextField;
		selectedMission = null;
		UiVisibility.SetVisible(inputFieldGroup, this.showTextField, true, VisibilityMode.Animated);
		if (this.showTextField)
		{
			inputField.Setup("Selected", startValue, 4, 103, new List<string> { PageCache.Instance.GetText("UnlockPointsIAPPanel_Show") }, "MV_", "PlayerLabel_WaitingForLocalPlayerCommit", null, null, null, InputField.LineType.SingleLine, true, InputField.ContentType.Autocorrected);
		}
		bool showMissions = gameMode == Match.GameMode.BattleRoyale_1Bot;
		missionList.SetActive(showMissions);
		if (showMissions)
		{
			MatchController2.VictoryCondition victory = MatchController2.ToVictoryCondition(this.gameMode);
			ListUtility.ResetList(ref missions, null);
			List<MultiplayerMission> allMissions = MultiplayerMissionManager.GetDefaultInstance().GetItems();
			for (int i = 0; i < allMissions.Count; i++)
			{
				MultiplayerMission mission = allMissions[i];
				if (this.gameMode != Match.GameMode.All)
				{
					// Reached only with BattleRoyale_1Bot here, so missions that generate their
					// map on launch are skipped.
					if (this.gameMode == Match.GameMode.BattleRoyale_1Bot)
					{
						if (mission.GenerateMapOnLaunch)
						{
							continue;
						}
					}
					else if (!mission.GenerateMapOnLaunch || mission.Victory != victory)
					{
						continue;
					}
				}
				if (SharedConfigManager.Instance.GetGameConfig().HideMatchModes)
				{
					switch (mission.Victory)
					{
					case MatchController2.VictoryCondition.GetTheResource:
					case MatchController2.VictoryCondition.ScoreTheResource:
						continue;
					}
				}
				missions.Add(mission);
			}
			missionList.SetItems(missions, null, true);
		}
		OnInputChanged();
		this.Show();
		if (showMissions)
		{
			SetSelectedMission(CollectionUtil.GetFirstOrDefault(missions, null));
		}
	}

	public void SetBattleRoyaleSelection(Mission mission)
	{
		selectedMission = mission;
	}

	/// <summary>
	/// Resolves the mode with ToMatchMode rather than the legacy mapping, falls back to ID 0, and
	/// passes true for all three boolean flags.
	/// </summary>
	public void OnOKButtonClick()
	{
		if (UiVisibility.IsVisible(inputFieldGroup, VisibilityMode.Animated))
		{
			if (inputField.GetState() != ValidatedInputField.InputState.Valid)
			{
				return;
			}
		}
		base.Hide();
		int missionId = selectedMission == null ? 0 : selectedMission.ID;
		Match.GameMode mode = selectedMission == null ? gameMode : MatchController2.ToMatchMode(selectedMission.Victory);
		MatchResultReporter.Instance.CreateMatch(matchType, mode, inputField.GetText(), missionId, true, true, true);
	}

	/// <summary>
	/// Computes the same result as RefreshOkButton: enabled unless a shown field holds input that
	/// is not Valid.
	/// </summary>
	public void OnInputChanged()
	{
		bool interactable = true;
		if (showTextField)
		{
			interactable = inputField.GetState() == ValidatedInputField.InputState.Valid;
		}
		okButton.SetInteractable(interactable);
	}

	public void ClearMission()
	{
		selectedMission = null;
	}

	public static MatchSetupPopup GetActiveInstance()
	{
		return instance;
	}

	public static MatchSetupPopup GetMainInstance()
	{
		return instance;
	}

	/// <summary>
	/// Clearing the selection makes a later confirm use the fallback mission ID and the stored
	/// gameMode.
	/// </summary>
	public void OnRandomMissionToggleClick()
	{
		selectedMission = null;
	}
}
