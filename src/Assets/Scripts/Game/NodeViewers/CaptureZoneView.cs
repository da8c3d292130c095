/*
 * Drives a capture zone's visuals from its linked DominationBase node. Binding shows only the
 * objects for the current victory condition and scales the zone to the configured size. Each final
 * tag layout of a capturable node recolors the sprites and labels to the capturing team, scales
 * the two progress transforms and picks the status and progress text. The transforms that layout
 * scales are filled in when the view is enabled. Collection, capture and neutralization events
 * fire animator triggers, and other events go to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

using Gladiabots;

[SelectionBase]
public class CaptureZoneView : EntityColorViewer
{

	///////////////////////////////////////////
	/// Instance members
	///////////////////////////////////////////

	// Serialized fields
	[SerializeField]
	Animator vfxAnimator;
	[SerializeField]
	GameObject[] collectionModeGOs;
	[SerializeField]
	GameObject[] dominationModeGOs;
	[SerializeField]
	Transform captureZoneContainer;
	[SerializeField]
	SpriteRenderer captureProgress;
	[SerializeField]
	Transform captureProgressTfm;
	[SerializeField]
	SpriteRenderer scoreProgress;
	[SerializeField]
	Transform scoreProgressTfm;
	[SerializeField]
	TextLabel statusLabel;
	[SerializeField]
	TextLabel progressLabel;

	public override void BindEntityHidden(Entity entity)
	{
		base.BindEntityHidden(entity);

		// The linked node must be a DominationBase, because the IsCapturable check below reads it
		// directly.
		DominationBase node = this.GetNodeLink() as DominationBase;

		MatchController2.VictoryCondition matchMode = MatchController2.Instance.GetVictoryCondition();

		// Each group is active only in its own mode, so any other victory condition hides both
		// groups.
		for (int i = 0; i < collectionModeGOs.Length; i++)
		{
			GameObject go = collectionModeGOs[i];
			go.SetActive(matchMode == MatchController2.VictoryCondition.Collection);
		}
		for (int i = 0; i < dominationModeGOs.Length; i++)
		{
			GameObject go = dominationModeGOs[i];
			go.SetActive(matchMode == MatchController2.VictoryCondition.Domination);
		}

		// Setup capture zone size
		if (node.IsCapturable)
		{
			GladiabotsGameConfig.MatchModeConfig mode = MatchController2.Instance.GetMatchModeConfig();
			// The configured size is in thousandths, so 1500 gives a uniform scale of 1.5.
			this.captureZoneContainer.localScale = mode.BaseCaptureZoneSize / 1000f * Vector3.one;
		}
	}

	public override void CacheTargetImageOnEnable()
	{
		base.CacheTargetImageOnEnable();
		// When a transform is not assigned, the sprite's own transform is used.
		if((this.captureProgressTfm == null))
		{
			this.captureProgressTfm = this.captureProgress.GetComponent<Transform>();
		}

		if((this.scoreProgressTfm == null))
		{
			this.scoreProgressTfm = this.scoreProgress.GetComponent<Transform>();
		}
	}

	public override void LayoutTagsFinal()
	{
		base.LayoutTagsFinal();

		DominationBase node = this.GetNodeLink() as DominationBase;
		if(node.IsCapturable)
		{
			RefreshColors();

			Color baseColor = MatchResultReporter.Instance.GetPlayerColor(node.CapturingTeamId);
			SpriteColorHelper.SetupProceduralAnim(this.captureProgress, baseColor, false);
			this.statusLabel.SetupCustomColor(baseColor, false);
			this.progressLabel.SetupCustomColor(baseColor, false);

			// Progress values are fixed-point over 100000, so 50000 becomes 0.5, which is used for
			// both the scale and the label.
			float captureProgress = node.CaptureProgress / 100000f;
			float scoreProgress = node.ScoreProgress / 100000f;
			this.captureProgressTfm.localScale = captureProgress * Vector3.one;
			this.scoreProgressTfm.localScale = scoreProgress * Vector3.one;

			// Stays 0 when no bots are active or the state gets no bonus, so the plain state key
			// is shown.
			long numEntities = 0;
			int activeBots = node.CountActiveBots();
			if(activeBots > 0)
			{
				switch (node.State)
				{
					case DominationBase.CaptureState.Capturing:
					case DominationBase.CaptureState.Neutralizing:
					case DominationBase.CaptureState.Restoring:
						numEntities = node.GetCaptureSpeedBonus();

						break;
					case DominationBase.CaptureState.Scoring:
						numEntities = node.GetScoringBonusPerBot();
						break;
				}
			}

			string stateKey = node.State.ToString();
			if(numEntities > 0)
			{
				// With a bonus, the label combines the translated state name with the bonus count.
				statusLabel.SetupKey("BonusFormat", true);
				statusLabel.SetParameters(new string[] { ((LocalizationService)LanguageManager.Instance).GetTranslation("Game/BaseStatus", stateKey, new string[0]), numEntities.ToString() });
			}
			else
			{
				statusLabel.SetupKey(stateKey, true);
			}

			bool display = true;
			// Neutral and Contested hide the progress label.
			switch (node.State)
			{
				case DominationBase.CaptureState.Neutral:
				case DominationBase.CaptureState.Contested:
					display = false;
					break;
			}

			progressLabel.SetContainerActive(display);
			if(display)
			{
				// Scoring shows score progress, and every other displayed state shows capture
				// progress.
				progressLabel.SetupDerivedFormat(node.State == DominationBase.CaptureState.Scoring ? scoreProgress : captureProgress);
			}
		}
	}

	protected override void HandleUnknownEvent(BotActionMessage evt)
	{
		switch(evt.ActionType)
		{
		// A Collection event plays the "Score" trigger.
		case BotActionType.Collection:
		{
			vfxAnimator.SetTrigger("Score");
		}
			break;
		case BotActionType.Capture:
		{
			vfxAnimator.SetTrigger("Capture");
		}
			break;
		case BotActionType.Neutralized:
		{
			vfxAnimator.SetTrigger("Neutralized");
		}
			break;
		default:
			base.HandleUnknownEvent(evt);
			break;
		}
	}
}
