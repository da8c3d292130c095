/*
 * Holds the stored setup of one match (mission, two team rosters, scores and per-match stat
 * tallies) and resolves it against the game's config, bot-tree and skin services. Each team is a
 * TeamSetup2 holding TeamSlot entries plus the behavior trees those slots point to by BotId.
 * ApplyGameMode fills those tree arrays through AssignBots, and lookups such as FindBot and
 * GetBotStatistics read them back. Many queries go through GetMission, which lazily creates and
 * caches the mission via the subclass's CreateMission, so mode, team size and timeout all depend
 * on that call. Short JSON keys map the fields, and write-only TeamSlot properties fold extra keys
 * into each slot's Loadout while reading.
 */
using System;
using System.Collections.Generic;
using ColorPalette;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public abstract class Match : StorableObject {
    [Serializable]
    public struct TeamSetup2 : IEquatable<TeamSetup2> {
        [JsonProperty("B")]
        public TeamSlot[] Slots;

        [JsonProperty("A")]
        public AiBehaviorTree[] Bots;

        /// <summary>
        /// Resolves every slot's tree through FindBotById and reports the largest node count, the
        /// summed count and how many distinct trees were hit; slots whose id is not in Bots are
        /// skipped. Example: slots resolving to trees of 3, 5 and 3 nodes, where both 3s are the
        /// same tree, give maxNodes 5, totalNodes 11 and uniqueTrees 2.
        /// </summary>
        public void GetBotStatistics(out int maxNodes, out int totalNodes, out int uniqueTrees)
        {
            maxNodes = 0;
            totalNodes = 0;
            uniqueTrees = 0;
            // treeBuffer is a static list shared by every roster, cleared here and used only to
            // count distinct trees, so its contents mean something only until the next call.
            ListUtility.ClearOrCreate<AiBehaviorTree>(ref treeBuffer, null);
            for (int i = 0; i < Slots.Length; i++) {
                TeamSlot slot = Slots[i];
                AiBehaviorTree tree = FindBotById(slot.BotId);
                if (tree != null) {
                    int nodeCount = tree.CountNodesToRemove();
                    if (nodeCount > maxNodes) {
                        maxNodes = nodeCount;
                    }

                    // Once either the running total or a single count has reached int.MaxValue,
                    // the total is pinned there instead of being added to.
                    if (nodeCount == int.MaxValue || totalNodes == int.MaxValue) {
                        totalNodes = int.MaxValue;
                    } else {
                        totalNodes += nodeCount;
                    }

                    CollectionUtil.AddUnique(treeBuffer, tree, null);
                }
            }

            uniqueTrees = treeBuffer.Count;
        }

        /// <summary>
        /// Replaces both arrays with a fresh roster sized by the mode's configured TeamSize,
        /// discarding any existing slots and bots.
        /// </summary>
        public void ResizeToModeSize(GameMode mode)
        {
            ResizeSlots(SharedConfigManager.Instance.GameConfig.GetModeConfig(mode).TeamSize);
        }

        /// <summary>
        /// The fields are set to null first because a struct constructor must assign every field
        /// before it may call an instance method such as ResizeToModeSize.
        /// </summary>
        public TeamSetup2(GameMode mode)
        {
            Slots = null;
            Bots = null;
            ResizeToModeSize(mode);
        }

        /// <summary>
        /// Linear search returning the first tree whose ID matches, or null when none does; an
        /// empty Bots array always yields null.
        /// </summary>
        public AiBehaviorTree FindBotById(int aiId)
        {
            for (int i = 0; i < Bots.Length; i++) {
                AiBehaviorTree tree = Bots[i];
                if (tree.ID == aiId) {
                    return tree;
                }
            }

            return null;
        }

        /// <summary>
        /// Allocates new arrays and copies the elements into them, so replacing or resizing entries
        /// in the copy leaves the source's arrays untouched. TeamSlot values are copied by value,
        /// while Bots entries still refer to the same tree objects.
        /// </summary>
        public TeamSetup2(TeamSetup2 source)
        {
            Slots = new TeamSlot[source.Slots.Length];
            source.Slots.CopyTo(Slots, 0);
            Bots = new AiBehaviorTree[source.Bots.Length];
            source.Bots.CopyTo(Bots, 0);
        }

        /// <summary>
        /// Two null arrays match and a null against a non-null array does not; otherwise the
        /// lengths must agree and elements must match pairwise in order, so the same slots in a
        /// different order compare unequal.
        /// </summary>
        public bool Equals(TeamSetup2 other)
        {
            if (Slots == null && other.Slots != null || Slots != null && other.Slots == null) {
                return false;
            }

            if (Slots != null) {
                if (Slots.Length != other.Slots.Length) {
                    return false;
                }

                for (int i = 0; i < Slots.Length; i++) {
                    TeamSlot slot = Slots[i];
                    TeamSlot otherSlot = other.Slots[i];
                    if (!slot.Equals(otherSlot)) {
                        return false;
                    }
                }
            }

            if (Bots == null && other.Bots != null || Bots != null && other.Bots == null) {
                return false;
            }

            if (Bots != null) {
                if (Bots.Length != other.Bots.Length) {
                    return false;
                }

                for (int i = 0; i < Bots.Length; i++) {
                    AiBehaviorTree tree = Bots[i];
                    AiBehaviorTree otherTree = other.Bots[i];
                    if (!tree.Equals(otherTree)) {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds an empty roster of the given size. The fields are cleared first for the same
        /// struct-constructor reason as in the mode-based constructor.
        /// </summary>
        public TeamSetup2(int size)
        {
            Slots = null;
            Bots = null;
            ResizeSlots(size);
        }

        /// <summary>
        /// Every slot starts as a default TeamSlot (BotId 0, no weapon name). Bots becomes an empty
        /// array rather than null, which EnsureTeams accepts as a valid roster.
        /// </summary>
        public void ResizeSlots(int size)
        {
            Slots = new TeamSlot[size];
            Bots = new AiBehaviorTree[0];
        }
    }
    [Serializable]
    public struct TeamSlot : IEquatable<TeamSlot> {
        [JsonProperty("AI")]
        public int BotId;

        [JsonProperty("BC")]
        public string WeaponName;

        [JsonProperty("S")]
        public CharacterSkin Loadout;

        [JsonProperty("C3")]
        public string Attachment3Name {
            // Passes a TintSetting carrying only the color name; its other fields are left at
            // their defaults.
            set { Loadout.SetPrimaryTint(3, new CharacterSkin.TintSetting { ColorName = value }); }
        }

        /// <summary>
        /// Returns the tree registered under BotId when the id is positive and found. Otherwise,
        /// including BotId 0, it falls back to the reporter's root viewer.
        /// </summary>
        public AiBehaviorTree GetAssignedBot()
        {
            if (BotId > 0) {
                AiBehaviorTree tree = MatchResultReporter.Instance.GetItemById(BotId);
                if (tree != null) {
                    return tree;
                }
            }

            return MatchResultReporter.Instance.GetRootViewer();
        }

        /// <summary>
        /// Uses the pattern named in Loadout.Key when that pattern exists and, if checkAvailability
        /// is set, is available at layer 0 for this slot's weapon. Every other case falls back to
        /// the default pattern for the mode, slot index and alternate flag.
        /// </summary>
        public SkinPattern.PatternInfo GetPrimarySkin(GameMode mode, int slotIndex, bool checkAvailability = true, bool useAlternate = false)
        {
            if (!StringUtil.IsNullOrEmpty(Loadout.Key.Name)) {
                SkinPattern.PatternInfo pattern = SkinCustomizer.Instance.FindColorPattern(Loadout.Key.Name);
                // Availability is judged against GetWeapon(true), so a weapon name that is
                // unavailable is first replaced by the default class before the pattern is
                // checked.
                if (pattern != null && (!checkAvailability || pattern.IsAvailableFor(0, GetWeapon(true)))) {
                    return pattern;
                }
            }

            return SkinCustomizer.Instance.GetColorPatternByCategory(mode, slotIndex, useAlternate);
        }

        [JsonProperty("CA2")]
        public string AttachmentAlt2Name {
            set { Loadout.SetSecondaryColor(2, new CharacterSkin.TintSetting { ColorName = value }); }
        }

        [JsonProperty("T1")]
        public string TierOneName {
            set { Loadout.SetSpriteTransform(1, new CharacterSkin.SpriteTransform { Name = value }); }
        }

        /// <summary>
        /// Returns the intensity of the requested layer's secondary tint when secondary is true,
        /// else its primary tint. When checkAvailability is set and AdvancedSkins is locked, the
        /// result is 0 whatever Loadout stores.
        /// </summary>
        public float GetRange(GameMode mode, int slotIndex, int layerIndex, bool checkAvailability = true, bool useAlternate = false, bool secondary = false)
        {
            if (checkAvailability && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
                return 0f;
            }

            CharacterSkin.TintSetting tint;
            if (secondary) {
                CharacterSkin.SkinLayer layer = Loadout.GetLayer(layerIndex);
                tint = layer.SecondaryTint;
            } else {
                tint = Loadout.GetLayer(layerIndex).PrimaryTint;
            }

            return tint.Intensity;
        }

        [JsonProperty("C2")]
        public string Attachment2Name {
            set { Loadout.SetPrimaryTint(2, new CharacterSkin.TintSetting { ColorName = value }); }
        }

        /// <summary>
        /// Looks up the layer's decal by name and keeps it only if it is found and, when checked,
        /// available for that layer and weapon. Otherwise it returns the slot's default texture for
        /// the mode.
        /// </summary>
        public SkinPattern.SkinTexture GetAttachmentOrDefault(GameMode mode, int slotIndex, int layerIndex, bool checkAvailability = true, bool useAlternate = false)
        {
            CharacterSkin.SkinLayer layer = Loadout.GetLayer(layerIndex);
            if (!StringUtil.IsNullOrEmpty(layer.Decal.Name)) {
                SkinPattern.SkinTexture texture = SkinCustomizer.Instance.FindTextureByKey(Loadout.GetLayer(layerIndex).Decal.Name);
                if (texture != null && (!checkAvailability || texture.IsAvailableFor(layerIndex, GetWeapon(true)))) {
                    return texture;
                }
            }

            return SkinCustomizer.Instance.GetSlotTexture(mode, slotIndex, layerIndex, useAlternate);
        }

        /// <summary>
        /// Resolves the layer's secondary tint color, passing true as the fourth argument to both
        /// the named lookup and the indexed fallback. GetSecondaryPerk follows the same path for
        /// the primary tint, passing false.
        /// </summary>
        public SkinPattern.SkinColor GetPerk(GameMode mode, int slotIndex, int layerIndex, bool checkAvailability = true, bool useAlternate = false)
        {
            CharacterSkin.SkinLayer layer = Loadout.GetLayer(layerIndex);
            if (!StringUtil.IsNullOrEmpty(layer.SecondaryTint.ColorName)) {
                SkinPattern.SkinColor color = SkinCustomizer.Instance.FindSkinColorByName(mode, slotIndex, layerIndex, true, useAlternate, layer.SecondaryTint.ColorName, true);
                if (color != null && (!checkAvailability || color.IsAvailableFor(layerIndex, GetWeapon(true)))) {
                    return color;
                }
            }

            return SkinCustomizer.Instance.GetSkinColorByIndex(mode, slotIndex, layerIndex, true, useAlternate);
        }

        [JsonProperty("C1")]
        public string Attachment1Name {
            set { Loadout.SetPrimaryTint(1, new CharacterSkin.TintSetting { ColorName = value }); }
        }

        /// <summary>
        /// Looks WeaponName up in the class repository and rejects the match when checkAvailability
        /// is set and the class is not available in Campaign mode. An empty name, a miss or a
        /// rejection all fall back to GetDefaultClass().
        /// </summary>
        public BotClass GetWeapon(bool checkAvailability = true)
        {
            if (!StringUtil.IsNullOrEmpty(WeaponName)) {
                BotClass botClass = BotClassRepository.Instance.Find(WeaponName, true);
                if (botClass != null && (!checkAvailability || botClass.IsAvailable(MatchController2.GameMode2.Campaign))) {
                    return botClass;
                }
            }

            return BotClassRepository.Instance.GetDefaultClass();
        }

        /// <summary>
        /// Like GetRange, returns Vector2.zero instead of the stored decal offset while
        /// AdvancedSkins is locked and availability is checked.
        /// </summary>
        public Vector2 GetOffset(GameMode mode, int slotIndex, int layerIndex, bool checkAvailability = true, bool useAlternate = false)
        {
            if (checkAvailability && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
                return Vector2.zero;
            }

            CharacterSkin.SkinLayer layer = Loadout.GetLayer(layerIndex);
            return layer.Decal.Offset;
        }

        public SkinPattern.SkinColor GetSecondaryPerk(GameMode mode, int slotIndex, int layerIndex, bool checkAvailability = true, bool useAlternate = false)
        {
            CharacterSkin.SkinLayer layer = Loadout.GetLayer(layerIndex);
            if (!StringUtil.IsNullOrEmpty(layer.PrimaryTint.ColorName)) {
                SkinPattern.SkinColor color = SkinCustomizer.Instance.FindSkinColorByName(mode, slotIndex, layerIndex, false, useAlternate, layer.PrimaryTint.ColorName, true);
                if (color != null && (!checkAvailability || color.IsAvailableFor(layerIndex, GetWeapon(true)))) {
                    return color;
                }
            }

            return SkinCustomizer.Instance.GetSkinColorByIndex(mode, slotIndex, layerIndex, false, useAlternate);
        }

        [JsonProperty("P")]
        public string PerkName {
            set { Loadout.KeyLabel = value; }
        }

        [JsonProperty("CA1")]
        public string AttachmentAlt1Name {
            set { Loadout.SetSecondaryColor(1, new CharacterSkin.TintSetting { ColorName = value }); }
        }

        [JsonProperty("C4")]
        public string Attachment4Name {
            set { Loadout.SetPrimaryTint(4, new CharacterSkin.TintSetting { ColorName = value }); }
        }

        [JsonProperty("T3")]
        public string TierThreeName {
            set { Loadout.SetSpriteTransform(3, new CharacterSkin.SpriteTransform { Name = value }); }
        }

        /// <summary>
        /// Returns the layer's decal scale, or 0 under the same AdvancedSkins gate as GetRange and
        /// GetOffset.
        /// </summary>
        public float GetFireRate(GameMode mode, int slotIndex, int layerIndex, bool checkAvailability = true, bool useAlternate = false)
        {
            if (checkAvailability && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
                return 0f;
            }

            CharacterSkin.SkinLayer layer = Loadout.GetLayer(layerIndex);
            return layer.Decal.Scale;
        }

        /// <summary>
        /// Compares bot id, weapon name (ordinal string equality) and Loadout. The write-only
        /// properties hold no state of their own, since they only write into Loadout.
        /// </summary>
        public bool Equals(TeamSlot other)
        {
            if (BotId != other.BotId) {
                return false;
            }

            if (WeaponName != other.WeaponName) {
                return false;
            }

            if (!Loadout.Equals(other.Loadout)) {
                return false;
            }

            return true;
        }

        [JsonProperty("T4")]
        public string TierFourName {
            set { Loadout.SetSpriteTransform(4, new CharacterSkin.SpriteTransform { Name = value }); }
        }

        [JsonProperty("CA4")]
        public string AttachmentAlt4Name {
            set { Loadout.SetSecondaryColor(4, new CharacterSkin.TintSetting { ColorName = value }); }
        }

        /// <summary>
        /// Builds a SkinPattern from the primary pattern, then seven values for each of layers 1 to
        /// 4 in this order: primary tint color, primary intensity, secondary tint color, secondary
        /// intensity, decal texture, decal scale and decal offset. The 29 arguments are positional,
        /// so moving any call changes which value lands in which parameter.
        /// </summary>
        public SkinPattern BuildAllStats(GameMode mode, int slotIndex, bool checkAvailability = true, bool useAlternate = false)
        {
            return new SkinPattern(GetPrimarySkin(mode, slotIndex, checkAvailability, useAlternate), GetSecondaryPerk(mode, slotIndex, 1, checkAvailability, useAlternate), GetRange(mode, slotIndex, 1, checkAvailability, useAlternate, false), GetPerk(mode, slotIndex, 1, checkAvailability, useAlternate), GetRange(mode, slotIndex, 1, checkAvailability, useAlternate, true), GetAttachmentOrDefault(mode, slotIndex, 1, checkAvailability, useAlternate), GetFireRate(mode, slotIndex, 1, checkAvailability, useAlternate), GetOffset(mode, slotIndex, 1, checkAvailability, useAlternate), GetSecondaryPerk(mode, slotIndex, 2, checkAvailability, useAlternate), GetRange(mode, slotIndex, 2, checkAvailability, useAlternate, false), GetPerk(mode, slotIndex, 2, checkAvailability, useAlternate), GetRange(mode, slotIndex, 2, checkAvailability, useAlternate, true), GetAttachmentOrDefault(mode, slotIndex, 2, checkAvailability, useAlternate), GetFireRate(mode, slotIndex, 2, checkAvailability, useAlternate), GetOffset(mode, slotIndex, 2, checkAvailability, useAlternate), GetSecondaryPerk(mode, slotIndex, 3, checkAvailability, useAlternate), GetRange(mode, slotIndex, 3, checkAvailability, useAlternate, false), GetPerk(mode, slotIndex, 3, checkAvailability, useAlternate), GetRange(mode, slotIndex, 3, checkAvailability, useAlternate, true), GetAttachmentOrDefault(mode, slotIndex, 3, checkAvailability, useAlternate), GetFireRate(mode, slotIndex, 3, checkAvailability, useAlternate), GetOffset(mode, slotIndex, 3, checkAvailability, useAlternate), GetSecondaryPerk(mode, slotIndex, 4, checkAvailability, useAlternate), GetRange(mode, slotIndex, 4, checkAvailability, useAlternate, false), GetPerk(mode, slotIndex, 4, checkAvailability, useAlternate), GetRange(mode, slotIndex, 4, checkAvailability, useAlternate, true), GetAttachmentOrDefault(mode, slotIndex, 4, checkAvailability, useAlternate), GetFireRate(mode, slotIndex, 4, checkAvailability, useAlternate), GetOffset(mode, slotIndex, 4, checkAvailability, useAlternate));
        }

        [JsonProperty("CA3")]
        public string AttachmentAlt3Name {
            set { Loadout.SetSecondaryColor(3, new CharacterSkin.TintSetting { ColorName = value }); }
        }

        [JsonProperty("T2")]
        public string TierTwoName {
            set { Loadout.SetSpriteTransform(2, new CharacterSkin.SpriteTransform { Name = value }); }
        }

        [JsonProperty("C")]
        public string WeaponModelName {
            set {
                // The two listed model names are stored as the "MachineGun" class name; every
                // other value is stored unchanged.
                switch (value) {
                    case "Kuratas (MG)":
                    case "Eagle Prime (MG)":
                        WeaponName = "MachineGun";
                        break;
                    default:
                        WeaponName = value;
                        break;
                }

                // After the weapon name is set, the perk label and the primary and secondary tint
                // names of layers 1 to 4 are reset to the Collection-mode defaults for slot 0.
                // Json.NET applies keys in the order they appear in the JSON, so "P" and "C1" to
                // "CA4" values placed before "C" are overwritten here, while values placed after
                // it survive.
                PerkName = SkinCustomizer.Instance.GetColorPatternByCategory(GameMode.Collection, 0, false).Variant;
                Attachment1Name = SkinCustomizer.Instance.GetSkinColorByIndex(GameMode.Collection, 0, 1, false, false).Variant;
                AttachmentAlt1Name = SkinCustomizer.Instance.GetSkinColorByIndex(GameMode.Collection, 0, 1, true, false).Variant;
                Attachment2Name = SkinCustomizer.Instance.GetSkinColorByIndex(GameMode.Collection, 0, 2, false, false).Variant;
                AttachmentAlt2Name = SkinCustomizer.Instance.GetSkinColorByIndex(GameMode.Collection, 0, 2, true, false).Variant;
                Attachment3Name = SkinCustomizer.Instance.GetSkinColorByIndex(GameMode.Collection, 0, 3, false, false).Variant;
                AttachmentAlt3Name = SkinCustomizer.Instance.GetSkinColorByIndex(GameMode.Collection, 0, 3, true, false).Variant;
                Attachment4Name = SkinCustomizer.Instance.GetSkinColorByIndex(GameMode.Collection, 0, 4, false, false).Variant;
                AttachmentAlt4Name = SkinCustomizer.Instance.GetSkinColorByIndex(GameMode.Collection, 0, 4, true, false).Variant;
            }
        }
    }

    [JsonProperty("M")]
    public int MissionId;
    [JsonProperty("MM")]
    public Mission CurrentMission;
    [JsonProperty("MGS")]
    public int GameSetIndex;
    [JsonProperty("GOS")]
    public string GameOptions;
    [JsonProperty("1N")]
    public string Team1Name;
    [JsonProperty("2N")]
    public string Team2Name;
    [JsonProperty("1I")]
    public string Team1Icon;
    [JsonProperty("2I")]
    public string Team2Icon;
    [JsonProperty("1C")]
    public TeamSetup2 Team1;
    [JsonProperty("2C")]
    public TeamSetup2 Team2;
    [JsonProperty("1G")]
    public int Team1Score;
    [JsonProperty("2G")]
    public int Team2Score;
    [JsonProperty("WR")]
    public bool WinRecorded;
    [JsonProperty("AD")]
    public int AdRewardCount;
    /// <summary>
    /// Team numbers are 1 and 2. GetTeam, SetTeam and AssignBots route any number other than 1 to
    /// Team2.
    /// </summary>
    [JsonProperty("LS")]
    public int PlayerSlot = 1;
    /// <summary>
    /// Scratch list reused by AssignBots; ToArray copies its contents out, so the stored Bots
    /// arrays never share it.
    /// </summary>
    [JsonIgnore]
    private List<AiBehaviorTree> botBuffer;
    /// <summary>
    /// Per-match counters and maxima keyed by stat name; like the kill count and round flags below,
    /// they are not serialized, and ResetStats creates or clears them.
    /// </summary>
    [JsonIgnore]
    protected Dictionary<string, int> StatCounters;
    [JsonIgnore]
    protected Dictionary<string, int> StatMaxima;
    [JsonIgnore]
    protected int KillCount;
    [JsonIgnore]
    protected bool TeamWon;
    [JsonIgnore]
    protected bool TeamLost;
    /// <summary>
    /// Scratch list reused by CheckTeamComposition to hold one class per slot it considers.
    /// </summary>
    private List<BotClass> teamClasses;
    /// <summary>
    /// Static, so a single buffer serves GetBotStatistics on every roster of every match.
    /// </summary>
    private static List<AiBehaviorTree> treeBuffer;

    /// <summary>
    /// Subclasses supply the mission. GetMission calls this only when no named mission is cached
    /// and passes its force flag through.
    /// </summary>
    public abstract Mission CreateMission(bool force = false);
    public abstract BotClass CreateWeapon();
    /// <summary>
    /// The numeric values are explicit, so any stored or compared integer stays tied to the same
    /// name.
    /// </summary>
    public enum GameMode : int {
        None = 0,
        All = 1,
        Collection = 2,
        Elimination = 3,
        CommunityMaps = 4,
        Domination = 6,
        BattleRoyale_1Bot = 7,
        BattleRoyale_4Bots = 8,
    }

    /// <summary>
    /// Creates the mission lazily: a null mission, or one with an empty name, is replaced by
    /// CreateMission(force), and the result is cached in CurrentMission for later calls.
    /// </summary>
    public Mission GetMission(bool force = false)
    {
        if (CurrentMission == null || StringUtil.IsNullOrEmpty(CurrentMission.Name)) {
            CurrentMission = CreateMission(force);
        }

        return CurrentMission;
    }

    /// <summary>
    /// Asks the mission for the marker layout of the selected game set at this match's team size.
    /// </summary>
    public virtual MarkerLayout GetSpawnList()
    {
        Mission mission = GetMission();
        return mission.GetMap(GameSetIndex, GetTeamSize());
    }

    /// <summary>
    /// Returns 2 when the player is in slot 1, and 1 for any other value, including 0.
    /// </summary>
    public int GetOpponentSlot()
    {
        if (PlayerSlot == 1) {
            return 2;
        }

        return 1;
    }

    /// <summary>
    /// Collects the class of each of the first min(GetTeamSize(), Slots.Length) slots and asks the
    /// match controller which one dominates. Example: a team size of 3 with 5 slots looks at slots
    /// 0 to 2 only. A null or empty slot array yields null without consulting the controller.
    /// </summary>
    protected BotClass CheckTeamComposition(TeamSetup2 team)
    {
        BotClass result;
        if (!CollectionUtil.IsNullOrEmpty(team.Slots)) {
            ListUtility.ClearOrCreate(ref teamClasses, null);
            int teamSize = Mathf.Min(GetTeamSize(), team.Slots.Length);
            Debug.LogFormat("Match.CheckTeamComposition: teamSize={0} ({1}, {2})", teamSize, GetTeamSize(), team.Slots.Length);
            for (int i = 0; i < teamSize; i++) {
                TeamSlot slot = team.Slots[i];
                BotClass item = BotClassRepository.Instance.FindByLabel(slot.WeaponName, true);
                teamClasses.Add(item);
            }

            result = MatchController2.Instance.FindDominantUnitInSlot(teamClasses, this);
        } else {
            result = null;
        }

        return result;
    }

    /// <summary>
    /// Searches only the given player's Bots array, so a tree is found only if it was placed there,
    /// for example by AssignBots.
    /// </summary>
    public virtual AiBehaviorTree FindBot(int player, int aiId, bool logIfMissing = true)
    {
        TeamSetup2 team = GetTeam(player);
        AiBehaviorTree tree = team.FindBotById(aiId);
        if (logIfMissing && tree == null) {
            Debug.LogErrorFormat("Unable to find #{0} AI for player {1}", aiId, player);
        }

        return tree;
    }

    /// <summary>
    /// Returns a copy of the team struct. Reassigning its fields does not reach the match unless
    /// the copy is passed to SetTeam, though writes into its arrays do.
    /// </summary>
    public TeamSetup2 GetTeam(int player)
    {
        if (player == 1) {
            return Team1;
        }

        return Team2;
    }

    public void SetTeam(int player, TeamSetup2 team)
    {
        if (player == 1) {
            Team1 = team;
        } else {
            Team2 = team;
        }
    }

    /// <summary>
    /// The element writes go through the Slots array, which the copy shares with the stored field,
    /// and SetTeam then stores the copy back. slotIndex must lie within the team's slot array.
    /// </summary>
    public void SetTeamSlot(int player, int slotIndex, string className, int botId, CharacterSkin skin)
    {
        TeamSetup2 team = GetTeam(player);
        team.Slots[slotIndex].WeaponName = className;
        team.Slots[slotIndex].BotId = botId;
        team.Slots[slotIndex].Loadout = skin;
        SetTeam(player, team);
    }

    /// <summary>
    /// Fills the Bots arrays for a match being started. Replays keep whatever bots were stored, and
    /// the tutorial reads the player's trees from SingletonHolder instead of AIStorageManager. The
    /// other team numbers up to the layout's maximum slot are assigned from AIStorageManager only
    /// in Sandbox. Example: PlayerSlot 2 with a two-slot layout visits player 1 only.
    /// </summary>
    public void ApplyGameMode(MatchController2.GameMode2 mode)
    {
        if (mode == MatchController2.GameMode2.MultiplayerMatch_Replay) {
            return;
        }

        Initializer<AiBehaviorTree> provider = AIStorageManager.Instance;
        if (mode == MatchController2.GameMode2.Tutorial) {
            provider = SingletonHolder.Instance;
        }

        AssignBots(PlayerSlot, provider);
        MarkerLayout layout = GetSpawnList();
        // Index i maps to team number i + 1 because team numbers start at 1.
        for (int i = 0; i < layout.GetMaxSlot(); i++) {
            int player = i + 1;
            if (player == PlayerSlot) {
                continue;
            }

            switch (mode) {
                case MatchController2.GameMode2.Campaign:
                    break;

                case MatchController2.GameMode2.Sandbox:
                    AssignBots(player, AIStorageManager.Instance);
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds a team's Bots from its slots. Ids of 0 or less, and ids the provider cannot find,
    /// are skipped; each tree is added once, and a newly added tree also pulls in the trees
    /// reachable from it through CollectReachableGraphs, called with the argument 100. Slot order
    /// decides the order of trees in the result.
    /// </summary>
    protected virtual void AssignBots(int player, Initializer<AiBehaviorTree> provider, bool required = true)
    {
        TeamSetup2 team = GetTeam(player);
        ListUtility.ClearOrCreate(ref botBuffer, null);
        if (!CollectionUtil.IsNullOrEmpty(team.Slots)) {
            int count = team.Slots.Length;
            for (int i = 0; i < count; i++) {
                TeamSlot slot = team.Slots[i];
                if (slot.BotId <= 0) {
                    continue;
                }

                AiBehaviorTree tree = provider.Find(slot.BotId, required);
                if (tree == null) {
                    continue;
                }

                // Expanding a tree only on its first insertion stops two slots that share a bot
                // from walking the same graph twice.
                if (CollectionUtil.AddUnique(botBuffer, tree, null)) {
                    tree.CollectReachableGraphs(ref botBuffer, true, 100);
                }
            }
        }

        // Writes the field directly rather than the local copy, because changing the local struct
        // would not reach the match.
        if (player == 1) {
            Team1.Bots = botBuffer.ToArray();
        } else {
            Team2.Bots = botBuffer.ToArray();
        }
    }

    /// <summary>
    /// Replaces a team with a fresh roster of the current team size when its slots are null or
    /// empty or its Bots are null. A team that passes keeps its slot count, even if that differs
    /// from GetTeamSize().
    /// </summary>
    public virtual void EnsureTeams()
    {
        int size = GetTeamSize();
        if (CollectionUtil.IsNullOrEmpty(Team1.Slots) || Team1.Bots == null) {
            Team1 = new TeamSetup2(size);
        }

        if (CollectionUtil.IsNullOrEmpty(Team2.Slots) || Team2.Bots == null) {
            Team2 = new TeamSetup2(size);
        }
    }

    /// <summary>
    /// Creates or clears both stat dictionaries and resets the kill count and round flags, starting
    /// a new tally for this match.
    /// </summary>
    public void ResetStats()
    {
        ListUtility.ClearOrCreate(ref StatCounters, null);
        ListUtility.ClearOrCreate(ref StatMaxima, null);
        KillCount = 0;
        TeamWon = false;
        TeamLost = false;
    }

    /// <summary>
    /// Passes 1 as the value EnsureKey inserts for a new name, and adds one to the stored count
    /// when EnsureKey returns true.
    /// </summary>
    public void IncrementStat(string statName)
    {
        if (CollectionUtil.EnsureKey(StatCounters, statName, 1, false)) {
            StatCounters[statName] += 1;
        }
    }

    /// <summary>
    /// When EnsureKey returns true, the stored value becomes the larger of it and value; a stored 4
    /// with value 2 stays 4.
    /// </summary>
    public void RecordMaxStat(string statName, int value)
    {
        if (CollectionUtil.EnsureKey(StatMaxima, statName, value, false)) {
            StatMaxima[statName] = Mathf.Max(StatMaxima[statName], value);
        }
    }

    /// <summary>
    /// Sets TeamWon only; ResetStats clears it.
    /// </summary>
    public void OnRoundWon(Bot winner, Bot loser, MatchController2.OrdinalKind kind)
    {
        TeamWon = true;
    }

    public void OnRoundLost(Bot winner, MatchController2.OrdinalKind kind)
    {
        TeamLost = true;
    }

    /// <summary>
    /// Counts a kill: one stat for the kill kind, one for the killer's weapon class, a total, and a
    /// running maximum of KillCount. The stats go to MatchController2's CurrentSetup, which may be
    /// a different Match object from this one, while KillCount belongs to this instance.
    /// </summary>
    public void RecordKill(Bot killer, Bot victim, MatchController2.OrdinalKind kind)
    {
        string rangeStat = null;
        // Kinds other than Zero, One and Two leave the name null, so no kind stat is counted.
        // Weapon names outside the four listed cases likewise skip the weapon stat.
        switch (kind)
        {
            case MatchController2.OrdinalKind.Zero:
                rangeStat = "MP_CSRK";
                break;
            case MatchController2.OrdinalKind.One:
                rangeStat = "MP_CMRK";
                break;
            case MatchController2.OrdinalKind.Two:
                rangeStat = "MP_CLRK";
                break;
        }

        if (!StringUtil.IsNullOrEmpty(rangeStat)) {
            MatchController2.Instance.CurrentSetup.IncrementStat(rangeStat);
        }

        string text = null;
        string weaponName = killer.WeaponName;
        if (weaponName != null) {
            switch (weaponName) {
                case "Assault":
                    text = "MP_CASK";
                    break;
                case "Shotgun":
                    text = "MP_CSGK";
                    break;
                case "MachineGun":
                    text = "MP_CMGK";
                    break;
                case "Sniper":
                    text = "MP_CSNK";
                    break;
            }
        }

        if (!StringUtil.IsNullOrEmpty(text)) {
            MatchController2.Instance.CurrentSetup.IncrementStat(text);
        }

        // The total stat and KillCount advance on every kill, whatever the kind or weapon.
        // Example: a third kill sends 3 to RecordMaxStat.
        MatchController2.Instance.CurrentSetup.IncrementStat("MP_CK");
        KillCount++;
        MatchController2.Instance.CurrentSetup.RecordMaxStat("MP_MMK", KillCount);
    }

    /// <summary>
    /// Each Visit method writes one piece of mission text into the label, creating the mission
    /// first through GetMission if none is cached.
    /// </summary>
    public void VisitMission(TextLabel label)
    {
        Mission mission = GetMission();
        label.SetText(mission.Name, true);
    }

    public virtual void VisitRules(TextLabel label)
    {
        GetMission().ApplyIntroTitle(label);
    }

    public virtual void VisitObjectives(TextLabel label)
    {
        GetMission().ApplyIntroSubtitle(label);
    }

    public virtual void VisitSpawns(TextLabel label)
    {
        GetMission().ApplyGameScreenTitle(label);
    }

    public virtual void VisitLayout(TextLabel label)
    {
        GetMission().ApplyGameScreenSubtitle(label);
    }

    public virtual void VisitProps(TextLabel label)
    {
        GetMission().ApplyArenaName(label);
    }

    /// <summary>
    /// Derives the mode from the mission's victory setting. A null mission is logged and treated as
    /// Collection instead of failing.
    /// </summary>
    public virtual GameMode GetMode()
    {
        Mission mission = GetMission();
        if (mission == null) {
            Debug.LogErrorFormat("Match.GetModeFromMission: match #{0}'s mission is null (missionID={1})!", ID, MissionId);
            return GameMode.Collection;
        }

        return MatchController2.ToMatchMode(mission.Victory);
    }

    public bool HasSlot()
    {
        return PlayerSlot > 0;
    }

    /// <summary>
    /// True for RankedMatchEntity, RankedScore and StoredObjectReference instances. IsTutorialMatch
    /// is the narrower test for RankedMatchEntity alone.
    /// </summary>
    public bool IsSpecialMatch()
    {
        if (!(this is RankedMatchEntity)) {
            return this is RankedScore || this is StoredObjectReference;
        }

        return true;
    }

    public bool IsTutorialMatch() => this is RankedMatchEntity;

    /// <summary>
    /// GetVersion and GetResolutionEngineVersion both route through this method, so one override
    /// changes all three.
    /// </summary>
    public virtual int GetResolutionVersion() => SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion;

    /// <summary>
    /// The mission's TimeLimit is used when a mission exists; the config default applies only when
    /// GetMission returns null.
    /// </summary>
    public virtual long GetMissionTimeout()
    {
        Mission mission = GetMission();
        if (mission != null) {
            return mission.TimeLimit;
        }

        return SharedConfigManager.Instance.GameConfig.DefaultMissionTimeout;
    }

    /// <summary>
    /// Returns the MoveInterval of the class found under that label.
    /// </summary>
    public virtual float GetWeaponWeight(string className)
    {
        BotClass botClass = BotClassRepository.Instance.FindByLabel(className, true);
        return botClass.MoveInterval;
    }

    public virtual int GetMaxCommitAi() => SharedConfigManager.Instance.GetSharedConfig().CommitMaxAISize;

    public virtual int GetMaxCommitTeamAi() => SharedConfigManager.Instance.GetSharedConfig().CommitMaxTeamAISize;

    public virtual int GetUnlimitedCount() => int.MaxValue;

    /// <summary>
    /// Goes through GetMode, so calling it can create and cache the mission.
    /// </summary>
    public virtual int GetTeamSize() => SharedConfigManager.Instance.GameConfig.GetModeConfig(GetMode()).TeamSize;

    public virtual long GetRespawnDelay() => SharedConfigManager.Instance.GameConfig.GetModeConfig(GetMode()).RespawnDelay;

    public int GetVersion() => GetResolutionVersion();

    public int GetResolutionEngineVersion() => GetResolutionVersion();
}
