/*
 * Runs a domination capture point. Each UpdateCapture tick collects the living bots inside the
 * capture radius and their distinct teams, reduces them to one zone team id, and moves the base
 * through its CaptureState values. CaptureProgress and ScoreProgress are fixed-point counters from
 * 0 to CaptureScale, moved by per-tick increments built from match delta time and a per-bot speed
 * bonus. A neutral base fills capture progress until it changes owner, and an owned base fills
 * score progress and awards a point each time it fills. UpdateCapture does nothing until
 * StartCapture, StartScoringPhase or ResetCaptureState sets IsCapturable.
 */
using System.Collections.Generic;

public class DominationBase : CombatUnit
{
    /// <summary>
    /// Derived output: UpdateCapture recomputes it each tick from the owner and the teams present,
    /// so setting it elsewhere lasts only until the next tick.
    /// </summary>
    public enum CaptureState
    {
        Neutral = 0,
        Capturing = 1,
        Scoring = 2,
        Contested = 3,
        Neutralizing = 4,
        Restoring = 5,
    }
    
    /// <summary>
    /// Team whose capture progress is being counted; set back to 0 whenever that progress drains to
    /// zero.
    /// </summary>
    public int CapturingTeamId { get; private set; }
    /// <summary>
    /// Progress toward the next scoring point, 0 to CaptureScale; it restarts at 0 each time a
    /// point is awarded.
    /// </summary>
    public long ScoreProgress { get; private set; }
    /// <summary>
    /// Stays false until a start or reset call sees a large enough BaseCapturingDuration. While it
    /// is false, UpdateCapture returns early, which also keeps GetCaptureIncrement from dividing by
    /// a zero duration.
    /// </summary>
    public bool IsCapturable { get; private set; }

    public const long CaptureScale = 100000;					// Fixed-point scale for progress values (divided by 100 000 to have a simulated decimal number)	
    public const float CaptureScaleFloat = (float)CaptureScale; 	    // Same but in float for display

    /// <summary>
    /// entities is a reused buffer filled with every bot each tick. botsInZone and teamsInZone hold
    /// the filtered result and persist between ticks for the bonus and count methods.
    /// </summary>
    List<Entity> entities;
    List<Bot> botsInZone;
    List<int> teamsInZone;
    
    public DominationBase.CaptureState State { get; private set; }

    /// <summary>
    /// GetCapturable and IsCapturableNow both return IsCapturable; GetState and ReadState both
    /// return State.
    /// </summary>
    public bool GetCapturable()
    {
        return IsCapturable;
    }

    public bool IsCapturableNow()
    {
        return IsCapturable;
    }

    public DominationBase.CaptureState GetState()
    {
        return State;
    }

    public DominationBase.CaptureState ReadState()
    {
        return State;
    }

    public int GetCapturingTeamId()
    {
        return CapturingTeamId;
    }
    
    /// <summary>
    /// Frees both zone lists only when disposing is true and the object is not yet disposed. It
    /// then forwards to the base dispose clearing in every case.
    /// </summary>
    protected override void ClearBotListsOnRelease(bool disposing)
    {
        if (disposing && !base.IsDisposed())
        {
            if (null != botsInZone)
            {
                botsInZone.Clear();
                botsInZone = null;
            }
            
            if (null != teamsInZone)
            {
                teamsInZone.Clear();
                teamsInZone = null;
            }
        }
        
        base.ClearBotListsOnDispose(disposing);
    }

    /// <summary>
    /// Bonus read as a percentage by GetCaptureIncrement, where the first bot adds nothing; e.g. 3
    /// bots at 25 per extra bot give 50. It needs botsInZone to have been built by UpdateCapture.
    /// </summary>
    public long GetCaptureSpeedBonus()
    {
        var config = MatchController2.Instance.GetMatchModeConfig();
        return (botsInZone.Count - 1) * config.BaseCapturingSpeedBonusPerAdditionalBot;
    }
    
    /// <summary>
    /// Fixed-point capture progress, 0 to CaptureScale; an owned base below CaptureScale restores
    /// before it can score.
    /// </summary>
    public long CaptureProgress { get; private set; }
    
    /// <summary>
    /// Counts every bot in the zone, so an empty zone gives 0.
    /// </summary>
    public long GetScoringSpeedBonus()
    {
        var config = MatchController2.Instance.GetMatchModeConfig();
        return botsInZone.Count * config.BaseScoringSpeedBonusPerBot;
    }
    
    /// <summary>
    /// Adds to the owning team's slot score and queues a Dominated order.
    /// </summary>
    public void AwardPointsForDomination(Bot bot = null)
    {
        MatchController2.Instance.IncrementSlotScore(this.GetTeamId());
        this.AddOrder(BotActionType.Dominated);
    }

    public long GetExtraBotCaptureBonus()
    {
        var config = MatchController2.Instance.GetMatchModeConfig();
        return (botsInZone.Count - 1) * config.BaseCapturingSpeedBonusPerAdditionalBot;
    }

    /// <summary>
    /// Seeds progress at 1 for team 1. Because progress is above 0, the tutorial capture-started
    /// event cannot fire, and another team arriving first must drain that 1 before it can capture.
    /// </summary>
    public override void StartCapture(int id, ColorPalette.Vector3L position, ColorPalette.Vector3L orientation)
    {
        base.ResetCaptureState(id, position, orientation);
        var config = MatchController2.Instance.GetMatchModeConfig();
        IsCapturable = config.BaseCapturingDuration > 0;
        State = DominationBase.CaptureState.Capturing;
        CapturingTeamId = 1;
        CaptureProgress = 1;
        ScoreProgress = 0;
    }

    /// <summary>
    /// Counts all bots rather than the extras only: 2 bots at 25 give 50, where
    /// GetCaptureSpeedBonus gives 25.
    /// </summary>
    public long GetCaptureBonusForBots()
    {
        var config = MatchController2.Instance.GetMatchModeConfig();
        return (botsInZone.Count - 0) * config.BaseCapturingSpeedBonusPerAdditionalBot;
    }
    
    public override void UpdateCapture()
    {
        base.UpdateCapture();
        if (!IsCapturable)
            return;

        var config = MatchController2.Instance.GetMatchModeConfig();
        
        // Rebuilt every tick so bots that left or died drop out.
        ListUtility.ResetList<Bot>(ref botsInZone, null);
        ListUtility.ResetList<int>(ref teamsInZone, null);
        MatchController2.Instance.GetEntities<Bot>(ref entities, true);

        for (int i = 0; i < entities.Count; i++)
        {
            var bot = entities[i] as Bot;
            if (bot == null || bot.Health <= 0)
                continue;
                
            // A bot is inside when CompareDistance against BaseCaptureZoneSize returns zero or
            // less.
            if (ColorPalette.Vector3L.CompareDistance(this.Position, bot.Position, config.BaseCaptureZoneSize) <= 0)
            {
                botsInZone.Add(bot);
                // AddUnique keeps team ids distinct, so the list count is the number of different
                // teams present.
                CollectionUtil.AddUnique<int>(teamsInZone, bot.GetTeamId(), null);
            }
        }

        // -1 means no bots, 0 means two or more teams, and any other value is the single team
        // present. This works only if real team ids are above 0, since 0 also marks neutral.
        var zoneTeamId = -1;
        
        if (teamsInZone.Count == 1)
        {
            zoneTeamId = CollectionUtil.GetAt<int>(teamsInZone, 0);
        }
        else if (teamsInZone.Count > 1)
        {
            zoneTeamId = 0;
        }

        // The base's own team id picks the branch: 0 for a neutral base, any other value for an
        // owned one.
        switch (this.GetTeamId())
        {
            case 0: // Neutral
                State = DominationBase.CaptureState.Neutral;
                if (zoneTeamId > 0)
                {
                    State = DominationBase.CaptureState.Capturing;
                    // Partial progress held by a different team must first drain to zero before
                    // the newcomer can start filling.
                    if (CapturingTeamId > 0 && CaptureProgress > 0 && zoneTeamId != CapturingTeamId)
                    {
                        State = DominationBase.CaptureState.Neutralizing;
                        CaptureProgress -= this.GetCaptureIncrement();
                         {
                            // Once drained, capture ownership clears, and the newcomer starts
                            // filling on a later tick.
                            if (CaptureProgress <= 0)
                            {
                                State = DominationBase.CaptureState.Neutral;
                                CaptureProgress = 0;
                                CapturingTeamId = 0;
                                ScoreProgress = 0;
                            }
                        }
                    }
                    else
                    {
                        // Fires only when team 1 starts from empty progress.
                        if (CaptureProgress <= 0 && zoneTeamId == 1)
                            TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_DominationBaseCaptureStarted, true);
                            
                        CaptureProgress += this.GetCaptureIncrement();
                        CapturingTeamId = zoneTeamId;

                        // Reaching CaptureScale flips ownership, clamps progress and restarts
                        // scoring from zero; e.g. at 1000 per tick, one bot needs 100 ticks.
                        if (CaptureProgress >= CaptureScale)
                        {
                            this.SetTeamId(zoneTeamId);
                            CaptureProgress = CaptureScale;
                            ScoreProgress = 0;
                            this.AddOrder(BotActionType.Captured, this.Position);
                            if (CapturingTeamId == 1)
                                TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_DominationBaseCaptured, true);
                        }
                    }
                }
                else if (zoneTeamId == 0)
                {
                    // With several teams present, progress neither rises nor drains.
                    State = DominationBase.CaptureState.Contested;
                }
                else if (CaptureProgress > 0)
                {
                    // An empty zone drains partial capture progress back toward neutral.
                    State = DominationBase.CaptureState.Neutralizing;
                    CaptureProgress -= this.GetCaptureIncrement();
                    {
                        if (CaptureProgress <= 0)
                        {
                            State = DominationBase.CaptureState.Neutral;
                            CaptureProgress = 0;
                            CapturingTeamId = 0;
                            ScoreProgress = 0;
                        }
                    }
                }

            break;
            default: // Captured
                // Set only when the owner alone or nobody is in the zone.
                bool canScore = false;
                State = DominationBase.CaptureState.Scoring;
                if (zoneTeamId > 0)
                {
                    // An enemy alone drains capture progress; at zero the base reverts to neutral
                    // and emits Neutralized.
                    if (zoneTeamId != this.GetTeamId())
                    {
                        State = DominationBase.CaptureState.Neutralizing;
                        CaptureProgress -= this.GetCaptureIncrement();
                        if (CaptureProgress <= 0)
                        {
                            State = DominationBase.CaptureState.Neutral;
                            this.SetTeamId(0);
                            CaptureProgress = 0; 
                            CapturingTeamId = 0;
                            ScoreProgress = 0;
                            this.AddOrder(BotActionType.Neutralized, this.Position);
                        }

                        // Score progress also drains while an enemy holds the zone, clamped at
                        // zero.
                        ScoreProgress -= this.GetScoringIncrement();
                        if (ScoreProgress <= 0)
                            ScoreProgress = 0;
                    }
                    else
                    {
                        canScore = true;
                    }
                }
                else if (zoneTeamId == 0)
                {
                    State = DominationBase.CaptureState.Contested;
                }
                else
                {
                    canScore = true;
                }
                
                if (canScore == true)
                {
                    // Scoring runs only at full capture; progress an enemy drained earlier is
                    // first restored up to CaptureScale.
                    if (CaptureProgress >= CaptureScale)
                    {
                        ScoreProgress += this.GetScoringIncrement();
                        // Any overshoot past CaptureScale on the scoring tick is discarded when
                        // progress resets to 0.
                        if (ScoreProgress >= CaptureScale)
                        {
                            this.AwardPointsForCapture();
                            ScoreProgress = 0;
                            if (this.GetTeamId() == 1)
                                TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_DominationBaseScored, true);
                        }
                    }
                    else
                    {
                        State = DominationBase.CaptureState.Restoring;
                        CaptureProgress += this.GetCaptureIncrement();
                        if (CaptureProgress >= CaptureScale)
                        {
                            CaptureProgress = CaptureScale;
                        }
                    }
                }

            break;
        }
    }

    public void AwardPointsForCapture()
    {
        MatchController2.Instance.IncrementSlotScore(this.GetTeamId());
        this.AddOrder(BotActionType.Scored);
    }
    
    protected override void ClearBotListsOnDispose(bool disposing)
    {
        if (disposing && !this.IsDisposed())
        {
            if (null != botsInZone)
            {
                botsInZone.Clear();
                botsInZone = null;
            }
            
            if (null != teamsInZone)
            {
                teamsInZone.Clear();
                teamsInZone = null;
            }
        }
        
        base.ClearBotListsOnDispose(disposing);
    }
    
    /// <summary>
    /// Base step is CaptureScale times delta time over BaseScoringDuration, truncated to long, then
    /// scaled by 1 + bonus/100. E.g. a base step of 1000 with bonus 50 gives 1000 * 150000 / 100000
    /// = 1500.
    /// </summary>
    long GetScoringIncrement()
    {
        var config = MatchController2.Instance.GetMatchModeConfig();

        long increment = (long) (DominationBase.CaptureScale * MatchController2.Instance.GetDeltaTime() / config.BaseScoringDuration);
        increment = (long) (increment * (DominationBase.CaptureScale + this.GetScoringBonusPerBot() * 1000) / DominationBase.CaptureScale);

        return increment;
    }

    public void AwardPointsForReset(Bot bot = null)
    {
        MatchController2.Instance.IncrementSlotScore(this.GetTeamId());
        this.AddOrder(BotActionType.Scored);
    }

    /// <summary>
    /// Like StartCapture, except progress starts at 0 and BaseCapturingDuration must exceed 1
    /// rather than 0.
    /// </summary>
    public override void StartScoringPhase(int id, ColorPalette.Vector3L position, ColorPalette.Vector3L orientation)
    {
        base.ResetCaptureState(id, position, orientation);
        var config = MatchController2.Instance.GetMatchModeConfig();
        IsCapturable = config.BaseCapturingDuration > 1;
        State = DominationBase.CaptureState.Capturing;
        CapturingTeamId = 1;
        CaptureProgress = 0;
        ScoreProgress = 0;
    }

    /// <summary>
    /// Same shape as GetScoringIncrement but over BaseCapturingDuration; a lone bot gets bonus 0,
    /// so the base step is unchanged.
    /// </summary>
    long GetCaptureIncrement()
    {
        var config = MatchController2.Instance.GetMatchModeConfig();

        long increment = (long) (DominationBase.CaptureScale * MatchController2.Instance.GetDeltaTime() / config.BaseCapturingDuration);
        increment = (long) (increment * (DominationBase.CaptureScale + this.GetCaptureSpeedBonus() * 1000) / DominationBase.CaptureScale);

        return increment;
    }
    public long GetAdditionalCaptureBonus()
    {
        var config = MatchController2.Instance.GetMatchModeConfig();
        return (botsInZone.Count - 1) * config.BaseCapturingSpeedBonusPerAdditionalBot;
    }

    /// <summary>
    /// Returns the base to neutral with no capturing team, unlike the start methods, which preset
    /// team 1.
    /// </summary>
    public override void ResetCaptureState(int id, ColorPalette.Vector3L position, ColorPalette.Vector3L orientation)
    {
        base.ResetCaptureState(id, position, orientation);
        var config = MatchController2.Instance.GetMatchModeConfig();
        IsCapturable = config.BaseCapturingDuration > 0;
        State = DominationBase.CaptureState.Neutral;
        CapturingTeamId = 0;
        CaptureProgress = 0;
        ScoreProgress = 0;
    }

    /// <summary>
    /// Bots found by the last UpdateCapture, or 0 when the list is empty or null, as before the
    /// first tick or after dispose.
    /// </summary>
    public int CountActiveBots()
    {
        return CollectionUtil.IsNullOrEmpty(botsInZone) ? 0 : botsInZone.Count;
    }
    
    public override string ZoneType
    {
        get
        {
          return "Base";
        }
    }

    public int CountCapturingBots()
    {
        return CollectionUtil.IsNullOrEmpty(botsInZone) ? 0 : botsInZone.Count;
    }

    public long GetScoringBonusPerBot()
    {
        var config = MatchController2.Instance.GetMatchModeConfig();
        return botsInZone.Count * config.BaseScoringSpeedBonusPerBot;
    }

    /// <summary>
    /// Gives 1 instead of 0 when the zone list is empty or not yet built.
    /// </summary>
    public int CountCapturingBotsOrOne()
    {
        return CollectionUtil.IsNullOrEmpty(botsInZone) ? 1 : botsInZone.Count;
    }

    public override string GetGameModeName() { return "campaign"; }
    
    /// <summary>
    /// Same clearing as ClearBotListsOnRelease.
    /// </summary>
    protected override void ClearBotListsOnRelease2(bool disposing)
    {
        if (disposing && !base.IsDisposed())
        {
            if (null != botsInZone)
            {
                botsInZone.Clear();
                botsInZone = null;
            }
            
            if (null != teamsInZone)
            {
                teamsInZone.Clear();
                teamsInZone = null;
            }
        }
        
        base.ClearBotListsOnDispose(disposing);
    }

    public override int Priority
    {
        get { return 1; }
    }
}
