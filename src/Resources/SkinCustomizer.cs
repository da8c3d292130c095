/*
 * Builds and caches bot skin materials from skin patterns, and resolves team skin colors, decal
 * textures and color patterns from one serialized customization config. Each material request goes
 * through GetOrCreateMaterial: it fills any missing pattern slots, reuses or clones a cached
 * material under a prefix/pattern key, and then rewrites all four layer slots on it. The team
 * lookups take a team customization from the config, pick a team slot and a loadout layer, and
 * resolve a stored name through FindSkinColorByName, FindItem or FindColorPattern. The random
 * pickers filter config items by hidden flag, usability and exact type, then by tier, into
 * reusable scratch lists kept as fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that controls bot customization data and logic
/// </summary>
public class SkinCustomizer : MonoBehaviour
{
#pragma warning disable
    /// <summary>
    /// Shared by every static accessor below and written by the constructor, so the most recently
    /// constructed customizer is the one all callers see.
    /// </summary>
    static SkinCustomizer instance;
#pragma warning restore
    public static SkinCustomizer Instance { get => instance; private set => instance = value; }

    [SerializeField]
    Gladiabots.CustomizationItemsConfig config;
    public Gladiabots.CustomizationItemsConfig Config
    {
        get => config;
    }

    [SerializeField]
    Material botSkinMaterial;

    /// <summary>
    /// Cache from "prefix/pattern" keys to cloned materials, created on first use inside
    /// GetOrCreateMaterial and emptied by ClearMaterialCache.
    /// </summary>
    Dictionary<string, Material> botSkinMaterials;
    /// <summary>
    /// Scratch buffer that PickRandomOfTier refills on every call; GetColorPatternAt and
    /// GetColorPattern share it, so its contents only reflect the latest pick.
    /// </summary>
    List<SkinPattern.PatternInfo> learnedSkinColorPatterns;
    List<SkinPattern.ColorGroup> learnedSkinBaseColors;
    /// <summary>
    /// Scratch buffer shared by every texture picker (GetTextureById, GetTextureAt,
    /// GetDefaultTexture, GetTexture) and overwritten on each call.
    /// </summary>
    List<SkinPattern.SkinTexture> learnedSkinTextures;

    [EditorButton("Clear Materials", "ClearMaterials", true)]
    public bool ClearMaterials;

    /// <summary>
    /// Returns the same static field as GetActiveInstance and GetSharedInstance.
    /// </summary>
    public static SkinCustomizer GetInstance()
    {
        return instance;
    }

    public static SkinCustomizer GetActiveInstance()
    {
        return instance;
    }

    public static SkinCustomizer GetSharedInstance()
    {
        return instance;
    }

    /// <summary>
    /// Names the material per player and bot, e.g. player 1 and bot 3 give "Respawn/P1_B3" and a
    /// cache key of "Respawn/P1_B3/" plus the pattern text, then layers the construct settings: the
    /// player's color, a Y range taken from the class respawn delays, and a fixed gap height of
    /// 0.1.
    /// </summary>
    public Material CreateRespawnMaterial(int botIndex, int playerIndex, BotClass botClass, SkinPattern pattern)
    {
        string name = string.Format("Respawn/P{0}_B{1}", playerIndex, botIndex);
        Material material = GetOrCreateMaterial(name, pattern);
        Color ConstructColor = MatchResultReporter.Instance.GetPlayerColor(playerIndex);
        material.SetColor("_ConstructColor", ConstructColor);
        material.SetFloat("_ConstructYMin", botClass.RespawnMinDelay);
        material.SetFloat("_ConstructYMax", botClass.RespawnMaxDelay);
        material.SetFloat("_ConstructGapHeight", 0.1f);
        return material;
    }

    /// <summary>
    /// Follows the same steps as CreateRespawnMaterial but takes the team color instead of the
    /// player color and writes the values to its own property names.
    /// </summary>
    public Material CreateAltMaterial(int botIndex, int playerIndex, BotClass botClass, SkinPattern pattern)
    {
        string name = string.Format("if 1 bd", playerIndex, botIndex);
        Material material = GetOrCreateMaterial(name, pattern);
        Color teamColor = MatchResultReporter.Instance.GetTeamColor(playerIndex);
        material.SetColor("_TotalMissionLaunchCount", teamColor);
        material.SetFloat("Account/Loading", botClass.RespawnMinDelay);
        material.SetFloat("Sniper", botClass.RespawnMaxDelay);
        material.SetFloat("MaxStaticKillCount", 1645);
        return material;
    }

    /// <summary>
    /// Every call uses the "Game" prefix, so calls with patterns that format to the same text get
    /// one shared material, rewritten by each call.
    /// </summary>
    public Material CreateGameMaterial(SkinPattern pattern)
    {
        Material material = GetOrCreateMaterial("Game", pattern);
        return material;
    }

    /// <summary>
    /// Fills the buffer with eligible items, then keeps only those whose tier matches and picks one
    /// at random; default(T) is passed to GetRandom as the fallback value.
    /// </summary>
    private T PickRandomOfTier<T>(int tier, IList<T> items, ref List<T> buffer, bool onlyUsable = false, int level = 0, BotClass botClass = null) where T : CustomizationItem
    {
        FillItems(ref buffer, items, onlyUsable, level, botClass);
        for (int i = 0; i < buffer.Count; i++)
        {
            T current = buffer[i];
            if (current.GetTier() != tier)
            {
                // The index is stepped back because RemoveAt shifts the next item into slot i;
                // without it, consecutive items of the wrong tier would survive, e.g. tiers
                // [2,2,1] for tier 1 would keep the second 2.
                buffer.RemoveAt(i--);
            }
        }
        return CollectionUtil.GetRandom(buffer, default(T), null);
    }

    /// <summary>
    /// Clears or creates the result, then copies items that are not hidden, pass CanBeUsed when
    /// onlyUsable is set, and are exactly of type T.
    /// </summary>
    private void FillItems<T>(ref List<T> result, IList<T> items, bool onlyUsable = false, int level = 0, BotClass botClass = null) where T : CustomizationItem
    {
        ListUtility.ClearOrCreate(ref result, null);
        for (int i = 0; i < items.Count; i++)
        {
            T l = items[i];
            if (l.IsHidden)
            {
                continue;
            }
            if (onlyUsable && !l.CanBeUsed(level, botClass))
            {
                continue;
            }
            // Exact type comparison, so an item whose runtime type is a subclass of T is left out
            // even though it is assignable to T.
            if (l.GetType() != typeof(T))
            {
                continue;
            }
            result.Add(l);
        }
    }

    /// <summary>
    /// Linear search by Variant; on a miss it logs a warning and falls back to the first item, so
    /// callers get a usable item instead of null for unknown names.
    /// </summary>
    private CustomizationItem FindItem<T>(string itemName, T[] items) where T : CustomizationItem
    {
        for (int i = 0; i < items.Length; i++)
        {
            CustomizationItem l = items[i];
            if (l.Variant == itemName)
            {
                return l;
            }
        }
        Debug.LogWarningFormat("Unable to find \"{0}\" customization item!", itemName);
        return CollectionUtil.GetFirst<T>(items);
    }

    /// <summary>
    /// Fills missing pattern slots, fetches or clones the cached material, and then always rewrites
    /// every slot property, so a cached material carries the values of the last pattern passed with
    /// its key.
    /// </summary>
    private Material GetOrCreateMaterial(string prefix, SkinPattern pattern)
    {
        // Runs only when Version is below Rank. Each step copies an existing slot into one added
        // later: from Version 1, slots 2 and 3 take slot 1 and slot 4 takes the new slot 2, so all
        // four match slot 1; from Version 3, only slot 4 is copied from slot 2.
        if (pattern.Info.Version < pattern.Info.Rank)
        {
            if (pattern.Info.Version < 2)
            {
                pattern.SetSlotDataSafe(2, pattern.GetSlotChecked(1));
            }
            if (pattern.Info.Version < 3)
            {
                pattern.SetSlotDataSafe(3, pattern.GetSlotChecked(1));
            }
            if (pattern.Info.Version < 4)
            {
                pattern.SetSlotDataSafe(4, pattern.GetSlotChecked(2));
            }
        }
        Material material = null;
        // The key joins the prefix with the pattern's string form, so materials are shared exactly
        // when both parts format the same.
        string key = string.Format("{0}/{1}", prefix, pattern);
        ListUtility.EnsureCreated(ref botSkinMaterials, null);
        if (!botSkinMaterials.TryGetValue(key, out material))
        {
            material = new Material(botSkinMaterial)
            {
                name = key
            };
            botSkinMaterials.Add(key, material);
        }
        // Every layer texture gets this same centered offset of (0.5, 0.5).
        Vector2 offset = 0.5f * Vector2.one;
        // From here each of the four slots is written the same way: primary and secondary colors,
        // Hue and Saturation as the two emission values, the slot texture with its scaled size as
        // tiling, and a derived scale and move speed.
        material.SetInt("_PatternID", pattern.Info.PatternId);
        SkinPattern.PatternSlot layerColors = pattern.GetSlotChecked(1);
        material.SetColor("_Color1", layerColors.PrimaryColor.Color);
        material.SetFloat("_Color1Emission", layerColors.Hue);
        material.SetColor("_AltColor1", layerColors.SecondaryColor.Color);
        material.SetFloat("_AltColor1Emission", layerColors.Saturation);
        material.SetTexture("_Texture1", layerColors.SlotTexture.Texture);
        material.SetTextureScale("_Texture1", layerColors.SlotTexture.GetScaledSize1Alt());
        material.SetTextureOffset("_Texture1", offset);
        // Scale is 10 to the power of minus Brightness: Brightness 1 gives 0.1, 0 gives 1 and -1
        // gives 10.
        material.SetFloat("_Texture1Scale", Mathf.Pow(10f, -layerColors.Brightness));
        // Move speed is the slot Offset scaled by the texture's scaled size, the same size used as
        // tiling just above.
        material.SetVector("_Texture1MoveSpeed", MathUtil.ScaleVector(layerColors.Offset, layerColors.SlotTexture.GetScaledSize1Alt()));
        SkinPattern.PatternSlot layerColors2 = pattern.GetSlotChecked(2);
        material.SetColor("_Color2", layerColors2.PrimaryColor.Color);
        material.SetFloat("_Color2Emission", layerColors2.Hue);
        material.SetColor("_AltColor2", layerColors2.SecondaryColor.Color);
        material.SetFloat("_AltColor2Emission", layerColors2.Saturation);
        material.SetTexture("_Texture2", layerColors2.SlotTexture.Texture);
        material.SetTextureScale("_Texture2", layerColors2.SlotTexture.GetScaledSize1Alt());
        material.SetTextureOffset("_Texture2", offset);
        material.SetFloat("_Texture2Scale", Mathf.Pow(10f, -layerColors2.Brightness));
        material.SetVector("_Texture2MoveSpeed", MathUtil.ScaleVector(layerColors2.Offset, layerColors2.SlotTexture.GetScaledSize1Alt()));
        SkinPattern.PatternSlot layerColors3 = pattern.GetSlotChecked(3);
        material.SetColor("_Color3", layerColors3.PrimaryColor.Color);
        material.SetFloat("_Color3Emission", layerColors3.Hue);
        material.SetColor("_AltColor3", layerColors3.SecondaryColor.Color);
        material.SetFloat("_AltColor3Emission", layerColors3.Saturation);
        material.SetTexture("_Texture3", layerColors3.SlotTexture.Texture);
        material.SetTextureScale("_Texture3", layerColors3.SlotTexture.GetScaledSize1Alt());
        material.SetTextureOffset("_Texture3", offset);
        material.SetFloat("_Texture3Scale", Mathf.Pow(10f, -layerColors3.Brightness));
        material.SetVector("_Texture3MoveSpeed", MathUtil.ScaleVector(layerColors3.Offset, layerColors3.SlotTexture.GetScaledSize1Alt()));
        SkinPattern.PatternSlot layerColors4 = pattern.GetSlotChecked(4);
        material.SetColor("_Color4", layerColors4.PrimaryColor.Color);
        material.SetFloat("_Color4Emission", layerColors4.Hue);
        material.SetColor("_AltColor4", layerColors4.SecondaryColor.Color);
        material.SetFloat("_AltColor4Emission", layerColors4.Saturation);
        material.SetTexture("_Texture4", layerColors4.SlotTexture.Texture);
        material.SetTextureScale("_Texture4", layerColors4.SlotTexture.GetScaledSize1Alt());
        material.SetTextureOffset("_Texture4", offset);
        material.SetFloat("_Texture4Scale", Mathf.Pow(10f, -layerColors4.Brightness));
        material.SetVector("_Texture4MoveSpeed", MathUtil.ScaleVector(layerColors4.Offset, layerColors4.SlotTexture.GetScaledSize1Alt()));
        return material;
    }

    /// <summary>
    /// Resolves the tint name stored on one layer of a team's loadout: team customization from
    /// FindTeamConfigIndexed, team slot by index, layer by TryGetLayer, then primary or secondary
    /// tint. The sibling methods below repeat this with other config lookups and layer accessors.
    /// </summary>
    public SkinPattern.SkinColor GetSkinColor(Match.GameMode gameMode, int teamIndex, int layerIndex, bool secondary = false, bool useCustom = false)
    {
        Gladiabots.CustomizationItemsConfig.TeamCustomization currentBoughtListConfig = config.FindTeamConfigIndexed(gameMode, useCustom);
        Match.TeamSlot currentBoughtList = CollectionUtil.GetAtOrDefault<Match.TeamSlot>(currentBoughtListConfig.Items, teamIndex);
        CharacterSkin.SkinLayer dgDieConfig = currentBoughtList.Loadout.TryGetLayer(layerIndex);
        // Only ColorName is taken from the tint; the color itself comes from the config's color
        // groups.
        CharacterSkin.TintSetting current = secondary ? dgDieConfig.SecondaryTint : dgDieConfig.PrimaryTint;
        return FindSkinColorByName(gameMode, teamIndex, layerIndex, secondary, useCustom, current.ColorName, false);
    }

    public SkinPattern.SkinColor GetSkinColorAt(Match.GameMode gameMode, int teamIndex, int layerIndex, bool secondary = false, bool useCustom = false)
    {
        Gladiabots.CustomizationItemsConfig.TeamCustomization currentBoughtListConfig = config.FindTeamConfigFromSecondStep(gameMode, useCustom);
        Match.TeamSlot currentBoughtList = CollectionUtil.GetAtOrDefault<Match.TeamSlot>(currentBoughtListConfig.Items, teamIndex);
        CharacterSkin.SkinLayer dgDieConfig = currentBoughtList.Loadout.GetLayerAt(layerIndex);
        CharacterSkin.TintSetting current = secondary ? dgDieConfig.SecondaryTint : dgDieConfig.PrimaryTint;
        return FindSkinColorByName(gameMode, teamIndex, layerIndex, secondary, useCustom, current.ColorName, false);
    }

    /// <summary>
    /// Matches by the formatted form of each color, so colorName must be in ColorFormatter's output
    /// format. Groups and colors are searched in config order and the first match wins; on a miss
    /// it logs an error and returns the first color of the first group.
    /// </summary>
    public SkinPattern.SkinColor FindSkinColorByName(Match.GameMode gameMode, int teamIndex, int layerIndex, bool secondary, bool useCustom, string colorName, bool strict = true)
    {
        for (int i = 0; i < config.SkinBaseColors.Length; i++)
        {
            SkinPattern.ColorGroup learnedSkinColor = config.SkinBaseColors[i];
            for (int j = 0; j < learnedSkinColor.Colors.Length; j++)
            {
                SkinPattern.SkinColor skinColor = learnedSkinColor.Colors[j];
                if (ColorFormatter.Format(skinColor.Color) == colorName)
                {
                    return skinColor;
                }
            }
        }
        Debug.LogErrorFormat("Unable to find \"{0}\" color skin color!", colorName);
        return CollectionUtil.GetFirst(CollectionUtil.GetFirst(config.SkinBaseColors).Colors);
    }

    /// <summary>
    /// Same team, slot and layer path as GetSkinColorByIndex, but it resolves the layer's decal
    /// name into a texture.
    /// </summary>
    public SkinPattern.SkinTexture GetSlotTexture(Match.GameMode gameMode, int teamIndex, int layerIndex, bool useCustom = false)
    {
        Gladiabots.CustomizationItemsConfig.TeamCustomization currentBoughtListConfig = config.FindTeamConfigEnumerated(gameMode, useCustom);
        Match.TeamSlot currentBoughtList = CollectionUtil.GetAtOrDefault<Match.TeamSlot>(currentBoughtListConfig.Items, teamIndex);
        CharacterSkin.SkinLayer dgDieConfig = currentBoughtList.Loadout.GetLayer(layerIndex);
        CharacterSkin.SpriteTransform dieConfig = dgDieConfig.Decal;
        return FindTextureByKey(dieConfig.Name);
    }

    public SkinPattern.SkinTexture GetTextureByCategory(Match.GameMode gameMode, int teamIndex, int layerIndex, bool useCustom = false)
    {
        Gladiabots.CustomizationItemsConfig.TeamCustomization currentBoughtListConfig = config.FindTeamConfigIndexedStep(gameMode, useCustom);
        Match.TeamSlot currentBoughtList = CollectionUtil.GetAtOrDefault<Match.TeamSlot>(currentBoughtListConfig.Items, teamIndex);
        CharacterSkin.SkinLayer dgDieConfig = currentBoughtList.Loadout.LookupLayer(layerIndex);
        CharacterSkin.SpriteTransform dieConfig = dgDieConfig.Decal;
        return FindTexture(dieConfig.Name);
    }

    public SkinPattern.SkinColor GetSkinColorByIndex(Match.GameMode gameMode, int teamIndex, int layerIndex, bool secondary = false, bool useCustom = false)
    {
        Gladiabots.CustomizationItemsConfig.TeamCustomization currentBoughtListConfig = config.FindTeamConfigEnumerated(gameMode, useCustom);
        Match.TeamSlot currentBoughtList = CollectionUtil.GetAtOrDefault<Match.TeamSlot>(currentBoughtListConfig.Items, teamIndex);
        CharacterSkin.SkinLayer dgDieConfig = currentBoughtList.Loadout.GetLayer(layerIndex);
        CharacterSkin.TintSetting current = secondary ? dgDieConfig.SecondaryTint : dgDieConfig.PrimaryTint;
        return FindSkinColorByName(gameMode, teamIndex, layerIndex, secondary, useCustom, current.ColorName, false);
    }

    /// <summary>
    /// The pattern name comes from the loadout key, so the result depends on the team only, not on
    /// a layer.
    /// </summary>
    public SkinPattern.PatternInfo GetColorPatternByCategory(Match.GameMode gameMode, int teamIndex, bool useCustom = false)
    {
        Gladiabots.CustomizationItemsConfig.TeamCustomization currentBoughtListConfig = config.FindTeamConfigEnumerated(gameMode, useCustom);
        Match.TeamSlot currentBoughtList = CollectionUtil.GetAtOrDefault<Match.TeamSlot>(currentBoughtListConfig.Items, teamIndex);
        return FindColorPattern(currentBoughtList.Loadout.Key.Name);
    }

    public SkinPattern.PatternInfo GetColorPatternByKind(Match.GameMode gameMode, int teamIndex, bool useCustom = false)
    {
        Gladiabots.CustomizationItemsConfig.TeamCustomization currentBoughtListConfig = config.FindTeamConfigFromSecondStep(gameMode, useCustom);
        Match.TeamSlot currentBoughtList = CollectionUtil.GetAtOrDefault<Match.TeamSlot>(currentBoughtListConfig.Items, teamIndex);
        return FindColorPattern(currentBoughtList.Loadout.Key.Name);
    }

    public SkinPattern.PatternInfo GetColorPatternForSlot(Match.GameMode gameMode, int teamIndex, bool useCustom = false)
    {
        Gladiabots.CustomizationItemsConfig.TeamCustomization currentBoughtListConfig = config.FindTeamConfigForEach(gameMode, useCustom);
        Match.TeamSlot currentBoughtList = CollectionUtil.GetAtOrDefault<Match.TeamSlot>(currentBoughtListConfig.Items, teamIndex);
        return FindColorPattern(currentBoughtList.Loadout.Key.Name);
    }

    public SkinPattern.PatternInfo FindColorPattern(string patternName)
    {
        return FindItem(patternName, config.SkinColorPatterns) as SkinPattern.PatternInfo;
    }

    /// <summary>
    /// Same search as FindTextureByKey; both fall back to the first configured texture when the
    /// name is unknown.
    /// </summary>
    public SkinPattern.SkinTexture FindTexture(string textureName)
    {
        return FindItem(textureName, config.SkinTextures) as SkinPattern.SkinTexture;
    }

    public SkinPattern.SkinTexture FindTextureByKey(string textureName)
    {
        return FindItem(textureName, config.SkinTextures) as SkinPattern.SkinTexture;
    }

    /// <summary>
    /// Starts at index 1 in each visible group, so the first color of every group is never added;
    /// same result as FillSkinColorsSkipFirst.
    /// </summary>
    public void FillSkinColorsFromOne(ref List<SkinPattern.SkinColor> colors, bool onlyUsable = false, int level = 0, BotClass botClass = null)
    {
        ListUtility.ClearOrCreate(ref colors, null);
        for (int groupIndex = 0; groupIndex < config.SkinBaseColors.Length; groupIndex++)
        {
            SkinPattern.ColorGroup group = config.SkinBaseColors[groupIndex];
            if (group.IsHidden) continue;
            for (int g = 1; g < group.Colors.Length; g++)
            {
                SkinPattern.SkinColor color = group.Colors[g];
                if (onlyUsable && !color.CanBeUsed(level, botClass)) continue;
                colors.Add(color);
            }
        }
    }

    /// <summary>
    /// Unlike the two sibling fillers, this one starts at index 0 and includes every color of each
    /// visible group.
    /// </summary>
    public void FillAllSkinColors(ref List<SkinPattern.SkinColor> colors, bool onlyUsable = false, int level = 0, BotClass botClass = null)
    {
        ListUtility.ClearOrCreate(ref colors, null);
        for (int groupIndex = 0; groupIndex < config.SkinBaseColors.Length; groupIndex++)
        {
            SkinPattern.ColorGroup group = config.SkinBaseColors[groupIndex];
            if (group.IsHidden) continue;
            for (int g = 0; g < group.Colors.Length; g++)
            {
                SkinPattern.SkinColor color = group.Colors[g];
                if (onlyUsable && !color.CanBeUsed(level, botClass)) continue;
                colors.Add(color);
            }
        }
    }

    public void FillSkinColorsSkipFirst(ref List<SkinPattern.SkinColor> colors, bool onlyUsable = false, int level = 0, BotClass botClass = null)
    {
        ListUtility.ClearOrCreate(ref colors, null);
        for (int groupIndex = 0; groupIndex < config.SkinBaseColors.Length; groupIndex++)
        {
            SkinPattern.ColorGroup group = config.SkinBaseColors[groupIndex];
            if (group.IsHidden) continue;
            for (int g = 1; g < group.Colors.Length; g++)
            {
                SkinPattern.SkinColor color = group.Colors[g];
                if (onlyUsable && !color.CanBeUsed(level, botClass)) continue;
                colors.Add(color);
            }
        }
    }

    /// <summary>
    /// Random texture of the given tier without a usability check; results vary from call to call.
    /// </summary>
    public SkinPattern.SkinTexture GetTextureById(int tier)
    {
        return PickRandomOfTier(tier, config.SkinTextures, ref learnedSkinTextures);
    }

    public SkinPattern.PatternInfo GetColorPatternAt(int tier)
    {
        return PickRandomOfTier(tier, config.SkinColorPatterns, ref learnedSkinColorPatterns);
    }

    public SkinPattern.SkinTexture GetTextureAt(int tier)
    {
        return PickRandomOfTier(tier, config.SkinTextures, ref learnedSkinTextures);
    }

    /// <summary>
    /// The only picker that asks for usable items, checked at level 0 with no bot class.
    /// </summary>
    public SkinPattern.PatternInfo GetColorPattern(int tier)
    {
        return PickRandomOfTier(tier, config.SkinColorPatterns, ref learnedSkinColorPatterns, true);
    }

    public SkinPattern.SkinTexture GetDefaultTexture(int tier)
    {
        return PickRandomOfTier(tier, config.SkinTextures, ref learnedSkinTextures, false, 1);
    }

    public SkinPattern.SkinTexture GetTexture(int tier)
    {
        return PickRandomOfTier(tier, config.SkinTextures, ref learnedSkinTextures);
    }

    /// <summary>
    /// Replaces the list's contents with the visible patterns of the exact type, filtered by
    /// usability when onlyUsable is set.
    /// </summary>
    public void FillColorPatterns(ref List<SkinPattern.PatternInfo> patterns, bool onlyUsable = false, int level = 0, BotClass botClass = null)
    {
        FillItems(ref patterns, config.SkinColorPatterns, onlyUsable, level, botClass);
    }

    public void FillTextures(ref List<SkinPattern.SkinTexture> textures, bool onlyUsable = false, int level = 0, BotClass botClass = null)
    {
        FillItems(ref textures, config.SkinTextures, onlyUsable, level, botClass);
    }

    /// <summary>
    /// Picks from color groups, not single colors, using the same tier and visibility filtering as
    /// the other pickers.
    /// </summary>
    public SkinPattern.ColorGroup GetColorGroup(int tier)
    {
        return PickRandomOfTier(tier, config.SkinBaseColors, ref learnedSkinBaseColors);
    }

    /// <summary>
    /// Removes the cached entries, so the next material request clones a fresh material; does
    /// nothing if no material has been created yet.
    /// </summary>
    public void ClearMaterialCache()
    {
        if (botSkinMaterials != null)
        {
            botSkinMaterials.Clear();
        }
    }

    /// <summary>
    /// Returns the same config as GetConfig, GetItemsConfig and the Config property.
    /// </summary>
    public Gladiabots.CustomizationItemsConfig GetCustomConfig()
    {
        return config;
    }

    public Gladiabots.CustomizationItemsConfig GetConfig()
    {
        return config;
    }

    public Gladiabots.CustomizationItemsConfig GetItemsConfig()
    {
        return config;
    }

    /// <summary>
    /// Sets the shared instance at construction, so any instance built later replaces the earlier
    /// one for every static accessor.
    /// </summary>
    public SkinCustomizer()
    {
        Instance = this;
    }
}
