/*
 * Shows a pre-match panel that fills its title and subtitle from a Match, lays out both teams on
 * two BotSlotController scenes and points a Cinemachine target group at their bots. Each ShowTeams
 * method stores a completion callback. The methods differ only in which intro and game objects
 * they enable, the layout flags passed to each controller and the target weighting used. Buttons
 * and animation events later close the panel through one of several paths. Each path sets the
 * intro and game objects, hides the base scene, then invokes the stored callback.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.Serialization;

public class MatchIntroPanel : ActivatableBehaviour {
	[Header("Intro")]
	[SerializeField]
	private TextLabel titleLabel;
	[SerializeField]
	private TextLabel subtitleLabel;
	[SerializeField]
	private BotSlotController leftPlayerTeamSetupScene;
	[SerializeField]
	private BotSlotController rightPlayerTeamSetupScene;
	[SerializeField]
	[FormerlySerializedAs("introCMTargetGroup")]
	private CinemachineTargetGroup cmTargetGroup;
	[SerializeField]
	private GameObject[] introGOs;
	[Header("Game")]
	[SerializeField]
	private GameObject[] gameGOs;

	/// <summary>
	/// Set by every ShowTeams call and never cleared, so each later close path, whether a button or
	/// an animation event, invokes the most recently stored callback again.
	/// </summary>
	private System.Action onComplete;
	/// <summary>
	/// Shared by all ShowTeams methods and rebuilt on each call; the target group receives a copy
	/// of it.
	/// </summary>
	private List<CinemachineTargetGroup.Target> targets;

	// Buttons
	void CompleteIntro() {
		SetIntroActive(false);
		base.HideSceneForTeam();

		if(onComplete != null) {
			onComplete();
		}
	}

	public void ShowTeamsDefault(Match match, System.Action onComplete = null) {
		this.onComplete = onComplete;

		match.VisitRules(titleLabel);
		match.VisitObjectives(subtitleLabel);
		
		// Every ShowTeams variant hides the base scene before calling ShowSceneForMenu.
		base.HideSceneForTeam();
		ShowSceneForMenu();

		SetSceneActive(false);
		leftPlayerTeamSetupScene.LayoutMatch(match.GetMode(), match.Team1, false, true, -1);
		rightPlayerTeamSetupScene.LayoutMatchFromOne(match.GetMode(), match.Team2, false, false, -1);

		// Left-team targets go in before right-team ones; ToArray copies the list, so a later
		// reset leaves the array already assigned to the group unchanged.
		ListUtility.Reset(ref targets, null);
		leftPlayerTeamSetupScene.AppendBotTargetsMidWeight(ref targets, true);
		rightPlayerTeamSetupScene.AppendBotTargetsHighWeight(ref targets, true);
		cmTargetGroup.m_Targets = targets.ToArray();
	}

	// ANIM EVENTS
	public void ShowGameView() {
		CloseShowingScene();
	}

	public void ShowIntro() {
		CloseForReturn();
	}

	/// <summary>
	/// Turns both object groups off before hiding the base scene and notifying; its body matches
	/// CloseForReturn.
	/// </summary>
	void CloseForReset() {
		SetSceneActive(false);
		base.HideSceneForTeam();

		if(onComplete != null) {
			onComplete();
		}
	}

	void CompleteSequence() {
		SetIntroActive(false);
		base.HideSceneForTeam();

		if(onComplete != null) {
			onComplete();
		}
	}
	
	public void ShowTeamsSwapped(Match match, System.Action onComplete = null) {
		this.onComplete = onComplete;

		match.VisitRules(titleLabel);
		match.VisitObjectives(subtitleLabel);
		
		base.HideSceneForTeam();
		ShowSceneForMenu();

		// Unlike the default variant, this variant makes the groups exclusive here: intro objects
		// off, game objects on.
		SetIntroActive(false);
		leftPlayerTeamSetupScene.LayoutMatchFromOne(match.GetMode(), match.Team1, true, true, -1);
		rightPlayerTeamSetupScene.LayoutMatch(match.GetMode(), match.Team2, false, true, -1);

		ListUtility.Reset(ref targets, null);
		leftPlayerTeamSetupScene.AppendBotTargetsUnitWeight(ref targets, true);
		rightPlayerTeamSetupScene.AppendBotTargetsHighWeight(ref targets, true);
		cmTargetGroup.m_Targets = targets.ToArray();
	}
	
	public void ShowTeamsGameSide(Match match, System.Action onComplete = null) {
		this.onComplete = onComplete;

		match.VisitRules(titleLabel);
		match.VisitObjectives(subtitleLabel);
		
		base.HideSceneForTeam();
		ShowSceneForMenu();

		// This variant starts with both the intro and the game objects switched on.
		SetSceneActive(true);
		leftPlayerTeamSetupScene.LayoutMatchFromOne(match.GetMode(), match.Team1, false, false, -1);
		rightPlayerTeamSetupScene.LayoutMatch(match.GetMode(), match.Team2, false, true, -1);
		
		ListUtility.Reset(ref targets, null);
		leftPlayerTeamSetupScene.AppendBotTargetsLowWeight(ref targets, true);
		rightPlayerTeamSetupScene.AppendBotTargetsLowWeight(ref targets, true);
		cmTargetGroup.m_Targets = targets.ToArray();
	}

	// ANIM EVENTS
	public void ShowIntroGroup() {
		SetSceneActive(true);
	}

	public void ShowTeamsBothLeft(Match match, System.Action onComplete = null) {
		this.onComplete = onComplete;
		
		match.VisitRules(titleLabel);
		match.VisitObjectives(subtitleLabel);
		
		base.HideSceneForTeam();
		ShowSceneForMenu();

		SetSceneActive(false); 
		leftPlayerTeamSetupScene.LayoutMatchFromOne(match.GetMode(), match.Team1, true, false, -1);
		rightPlayerTeamSetupScene.LayoutMatchFromOne(match.GetMode(), match.Team2, true, false, -1);
		
		ListUtility.Reset(ref targets, null);
		leftPlayerTeamSetupScene.AppendBotTargetsUnitWeight(ref targets, true);
		rightPlayerTeamSetupScene.AppendBotTargetsUnitWeight(ref targets, true);
		cmTargetGroup.m_Targets = targets.ToArray();
	}

	/// <summary>
	/// Gives introGOs and gameGOs the same state: with expected fixed at true, active == expected
	/// equals active. For example, passing false turns both groups off, while SetIntroActive(false)
	/// would leave the game objects on.
	/// </summary>
	private void SetSceneActive(bool active) {
		bool expected = true;
		for(int i=0; i<introGOs.Length; ++i) {
			introGOs[i].SetActive(active);
		}
		for(int i=0; i<this.gameGOs.Length; ++i) {
			this.gameGOs[i].SetActive(active == expected);
		}
	}

	public void ShowTeamsIntroHidden(Match match, System.Action onComplete = null) {
		this.onComplete = onComplete;
		
		match.VisitRules(titleLabel);
		match.VisitObjectives(subtitleLabel);
		
		base.HideSceneForTeam();
		ShowSceneForMenu();

		// Shows the intro objects and hides the game objects while both teams are laid out.
		SetIntroActive(true); 
		leftPlayerTeamSetupScene.LayoutMatch(match.GetMode(), match.Team1, false, false, -1);
		rightPlayerTeamSetupScene.LayoutMatch(match.GetMode(), match.Team2, false, false, -1);
		
		ListUtility.Reset(ref targets, null);
		leftPlayerTeamSetupScene.AppendBotTargetsUnitWeight(ref targets, true);
		rightPlayerTeamSetupScene.AppendBotTargetsUnitWeight(ref targets, true);
		cmTargetGroup.m_Targets = targets.ToArray();
	}

	// ANIM EVENTS
	public void OnSwitchToGameAnimEvent() {
		SetIntroActive(false);
	}

	public void ShowTeamsGameLeft(Match match, System.Action onComplete = null) {
		this.onComplete = onComplete;
		
		match.VisitRules(titleLabel);
		match.VisitObjectives(subtitleLabel);
		
		base.HideSceneForTeam();
		ShowSceneForMenu();

		SetSceneActive(true);
		leftPlayerTeamSetupScene.LayoutMatch(match.GetMode(), match.Team1, true, true, -1);
		rightPlayerTeamSetupScene.LayoutMatch(match.GetMode(), match.Team2, false, false, -1);
		
		ListUtility.Reset(ref targets, null);
		leftPlayerTeamSetupScene.AppendBotTargetsUnitWeight(ref targets, true);
		rightPlayerTeamSetupScene.AppendBotTargetsHighWeight(ref targets, true);
		cmTargetGroup.m_Targets = targets.ToArray();
	}

	// Buttons
	public void OnClick() {
		CompleteIntro();
	}

	// ANIM EVENTS
	public void FinishIntroSequence() {
		CompleteSequence();
	}

	/// <summary>
	/// Reached from the ShowIntro and ReturnToIntro animation events; both groups end up off.
	/// </summary>
	void CloseForReturn() {
		SetSceneActive(false);
		base.HideSceneForTeam();

		if(onComplete != null) {
			onComplete();
		}
	}

	// ANIM EVENTS
	public void OnAnimEndAnimEvent() {
		CompleteIntro();
	}
	
	// ANIM EVENTS
	public void ReturnToIntro() {
		CloseForReturn();
	}
	
	// ANIM EVENTS
	public void ResetIntro() {
		CloseForReset();
	}

	/// <summary>
	/// Keeps the two groups mutually exclusive: true shows intro objects and hides game objects,
	/// and false does the reverse.
	/// </summary>
	void SetIntroActive(bool active) {
		for(int i=0; i<introGOs.Length; ++i) {
			introGOs[i].SetActive(active);
		}
		for(int i=0; i<this.gameGOs.Length; ++i) {
			this.gameGOs[i].SetActive(!active);
		}
	}

	// ANIM EVENTS
	public void ResumeGame() {
		CloseShowingScene();
	}
	
	/// <summary>
	/// Turns both groups on before hiding the base scene and notifying; ShowGameView and ResumeGame
	/// both route here.
	/// </summary>
	void CloseShowingScene() {
		SetSceneActive(true);
		base.HideSceneForTeam();

		if(onComplete != null) {
			onComplete();
		}
	}
}
