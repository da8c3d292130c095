/*
 * Holds a character skin as four slots, each with a primary and a secondary color item, a texture
 * item, and hue, saturation, brightness and offset values. Slots are addressed by a 1-based number
 * through switch-based accessors. A number outside 1..4 logs an error and either returns an empty
 * slot or leaves the pattern unchanged. Nested classes describe the selectable items: pattern info
 * with per-bot-class thumbnails, color groups, colors whose tier adds to their group's tier, and
 * textures with a scaled size. Because SkinPattern and PatternSlot are structs, a getter returns a
 * copy, so edits must go through the setters on the stored variable itself.
 */
using System;
using UnityEngine;

public struct SkinPattern
{
    /// <summary>
    /// Matches the four Slot fields and the 1..4 cases in every switch below; raising it alone adds
    /// no slot.
    /// </summary>
    public const int SlotCount = 4;

    public SkinPattern.PatternInfo Info;
    public SkinPattern.PatternSlot Slot1;
    public SkinPattern.PatternSlot Slot2;
    public SkinPattern.PatternSlot Slot3;
    public SkinPattern.PatternSlot Slot4;

    /// <summary>
    /// Each slot takes seven values in PatternSlot constructor order: primary, hue, secondary,
    /// saturation, texture, brightness, offset. Hue, saturation and brightness are all floats, so
    /// the compiler will not catch two of them passed in the wrong order.
    /// </summary>
    public SkinPattern(SkinPattern.PatternInfo info,
        SkinPattern.SkinColor slot1PrimaryColor, float slot1Hue, SkinPattern.SkinColor slot1SecondaryColor, float slot1Saturation, SkinPattern.SkinTexture slot1Texture, float slot1Brightness, Vector2 slot1Offset,
        SkinPattern.SkinColor slot2PrimaryColor, float slot2Hue, SkinPattern.SkinColor slot2SecondaryColor, float slot2Saturation, SkinPattern.SkinTexture slot2Texture, float slot2Brightness, Vector2 slot2Offset,
        SkinPattern.SkinColor slot3PrimaryColor, float slot3Hue, SkinPattern.SkinColor slot3SecondaryColor, float slot3Saturation, SkinPattern.SkinTexture slot3Texture, float slot3Brightness, Vector2 slot3Offset,
        SkinPattern.SkinColor slot4PrimaryColor, float slot4Hue, SkinPattern.SkinColor slot4SecondaryColor, float slot4Saturation, SkinPattern.SkinTexture slot4Texture, float slot4Brightness, Vector2 slot4Offset)
    {
        Info = info;
        Slot1 = new SkinPattern.PatternSlot(slot1PrimaryColor, slot1Hue, slot1SecondaryColor, slot1Saturation, slot1Texture, slot1Brightness, slot1Offset);
        Slot2 = new SkinPattern.PatternSlot(slot2PrimaryColor, slot2Hue, slot2SecondaryColor, slot2Saturation, slot2Texture, slot2Brightness, slot2Offset);
        Slot3 = new SkinPattern.PatternSlot(slot3PrimaryColor, slot3Hue, slot3SecondaryColor, slot3Saturation, slot3Texture, slot3Brightness, slot3Offset);
        Slot4 = new SkinPattern.PatternSlot(slot4PrimaryColor, slot4Hue, slot4SecondaryColor, slot4Saturation, slot4Texture, slot4Brightness, slot4Offset);
    }

    /// <summary>
    /// Hands the current pattern value to the CharacterSkin constructor.
    /// </summary>
    public CharacterSkin CreateSlotEditor()
    {
        return new CharacterSkin(this);
    }

    /// <summary>
    /// Copies the four slot values and keeps this pattern's Info. The color and texture items
    /// inside a slot are class references, so both patterns then share the same item objects.
    /// </summary>
    public void CopySlotsFrom(SkinPattern other)
    {
        Slot1 = other.Slot1;
        Slot2 = other.Slot2;
        Slot3 = other.Slot3;
        Slot4 = other.Slot4;
    }

    /// <summary>
    /// Returns a copy of the slot, so changing the result does not change the pattern. Slot 0 or 5
    /// logs an error and returns a default slot: null items, zero floats and a zero offset.
    /// </summary>
    public SkinPattern.PatternSlot GetSlotChecked(int slot)
    {
        switch (slot)
        {
            case 1:
                return Slot1;
            case 2:
                return Slot2;
            case 3:
                return Slot3;
            case 4:
                return Slot4;
            default:
                // The message calls ToString, which asks only for slots 1 to 4, so this path
                // cannot recurse.
                Debug.LogErrorFormat("No slot {0} in skin({1})!", slot, ToString());
                return default(SkinPattern.PatternSlot);
        }
    }

    /// <summary>
    /// Replaces the whole slot. An invalid number logs an error and changes nothing.
    /// </summary>
    public void SetSlotDataSafe(int slot, SkinPattern.PatternSlot data)
    {
        switch (slot)
        {
            case 1:
                Slot1 = data;
                break;
            case 2:
                Slot2 = data;
                break;
            case 3:
                Slot3 = data;
                break;
            case 4:
                Slot4 = data;
                break;
            default:
                Debug.LogErrorFormat("No slot {0} in skin({1})!", slot, ToString());
                break;
        }
    }

    /// <summary>
    /// This setter and the ones below change one field of the stored slot in place. That works
    /// because Slot1 to Slot4 are fields, not properties. Calling a setter on a copy of the
    /// pattern, such as a value returned by a property, leaves the original unchanged.
    /// </summary>
    public void SetSlotPrimaryColorChecked(int slot, SkinPattern.SkinColor primaryColor)
    {
        switch (slot)
        {
            case 1:
                Slot1.PrimaryColor = primaryColor;
                break;
            case 2:
                Slot2.PrimaryColor = primaryColor;
                break;
            case 3:
                Slot3.PrimaryColor = primaryColor;
                break;
            case 4:
                Slot4.PrimaryColor = primaryColor;
                break;
            default:
                Debug.LogErrorFormat("No slot {0} in skin({1})!", slot, ToString());
                break;
        }
    }

    /// <summary>
    /// Writes the slot's Hue field; the validation is the same as in the other setters.
    /// </summary>
    public void SetSlotTint(int slot, float hue)
    {
        switch (slot)
        {
            case 1:
                Slot1.Hue = hue;
                break;
            case 2:
                Slot2.Hue = hue;
                break;
            case 3:
                Slot3.Hue = hue;
                break;
            case 4:
                Slot4.Hue = hue;
                break;
            default:
                Debug.LogErrorFormat("No slot {0} in skin({1})!", slot, ToString());
                break;
        }
    }

    public void SetSlotSecondaryColor(int slot, SkinPattern.SkinColor secondaryColor)
    {
        switch (slot)
        {
            case 1:
                Slot1.SecondaryColor = secondaryColor;
                break;
            case 2:
                Slot2.SecondaryColor = secondaryColor;
                break;
            case 3:
                Slot3.SecondaryColor = secondaryColor;
                break;
            case 4:
                Slot4.SecondaryColor = secondaryColor;
                break;
            default:
                Debug.LogErrorFormat("No slot {0} in skin({1})!", slot, ToString());
                break;
        }
    }

    public void SetSlotSaturationChecked(int slot, float saturation)
    {
        switch (slot)
        {
            case 1:
                Slot1.Saturation = saturation;
                break;
            case 2:
                Slot2.Saturation = saturation;
                break;
            case 3:
                Slot3.Saturation = saturation;
                break;
            case 4:
                Slot4.Saturation = saturation;
                break;
            default:
                Debug.LogErrorFormat("No slot {0} in skin({1})!", slot, ToString());
                break;
        }
    }

    /// <summary>
    /// Stores the texture item reference and does not copy it.
    /// </summary>
    public void SetSlotTextureChecked(int slot, SkinPattern.SkinTexture texture)
    {
        switch (slot)
        {
            case 1:
                Slot1.SlotTexture = texture;
                break;
            case 2:
                Slot2.SlotTexture = texture;
                break;
            case 3:
                Slot3.SlotTexture = texture;
                break;
            case 4:
                Slot4.SlotTexture = texture;
                break;
            default:
                Debug.LogErrorFormat("No slot {0} in skin({1})!", slot, ToString());
                break;
        }
    }

    public void SetSlotBrightness(int slot, float brightness)
    {
        switch (slot)
        {
            case 1:
                Slot1.Brightness = brightness;
                break;
            case 2:
                Slot2.Brightness = brightness;
                break;
            case 3:
                Slot3.Brightness = brightness;
                break;
            case 4:
                Slot4.Brightness = brightness;
                break;
            default:
                Debug.LogErrorFormat("No slot {0} in skin({1})!", slot, ToString());
                break;
        }
    }

    /// <summary>
    /// Offset is stored as given; nothing here limits its range.
    /// </summary>
    public void SetSlotOffset(int slot, Vector2 offset)
    {
        switch (slot)
        {
            case 1:
                Slot1.Offset = offset;
                break;
            case 2:
                Slot2.Offset = offset;
                break;
            case 3:
                Slot3.Offset = offset;
                break;
            case 4:
                Slot4.Offset = offset;
                break;
            default:
                Debug.LogErrorFormat("No slot {0} in skin({1})!", slot, ToString());
                break;
        }
    }

    /// <summary>
    /// Builds "Patt_&lt;info&gt;/Slot1_&lt;slot&gt;/.../Slot4_&lt;slot&gt;" from Info's Variant and
    /// each slot's ToString. Info must be non-null, because Info.ToString() is called directly.
    /// </summary>
    public override string ToString()
    {
        return string.Format("Patt_{0}/Slot1_{1}/Slot2_{2}/Slot3_{3}/Slot4_{4}",
            Info.ToString(),
            GetSlotChecked(1).ToString(),
            GetSlotChecked(2).ToString(),
            GetSlotChecked(3).ToString(),
            GetSlotChecked(4).ToString());
    }

    /// <summary>
    /// Forwards to CopySlotsFrom, so Info stays unchanged here too.
    /// </summary>
    public void CopySlotsFromSource(SkinPattern other) { CopySlotsFrom(other); }

    /// <summary>
    /// ToString and Name both return the Variant inherited from the base class.
    /// </summary>
    [Serializable]
    public class PatternInfo : BotClassLabelFormatter
    {
        public int PatternId;
        public int Version;
        public int Rank;
        public SkinPattern.PatternInfo.BotClassThumbnail[] Thumbnails;

        public override string ToString()
        {
            return Variant;
        }

        /// <summary>
        /// Returns the fixed key for pattern items; ColorGroup, SkinColor and SkinTexture each
        /// return their own key.
        /// </summary>
        protected override string GetLookupKey()
        {
            return "SkinColorPattern";
        }

        /// <summary>
        /// Scans the thumbnails in order and returns the first one whose BotClassName exactly
        /// equals botClass.Name, or null if none match. If two entries share a name, the later one
        /// is never reached.
        /// </summary>
        public Sprite FindThumbnail(BotClass botClass)
        {
            for (int i = 0; i < Thumbnails.Length; i++)
            {
                SkinPattern.PatternInfo.BotClassThumbnail thumbnail = Thumbnails[i];
                if (thumbnail.BotClassName == botClass.Name)
                {
                    return thumbnail.Image;
                }
            }
            return null;
        }

        public string Name { get { return Variant; } }
        /// <summary>
        /// Forwards to the inherited CanBeUsed with the same arguments.
        /// </summary>
        public bool IsCompatible(int slot, BotClass botClass) { return CanBeUsed(slot, botClass); }
        /// <summary>
        /// This and the next four methods all forward to FindThumbnail and give identical results.
        /// </summary>
        public Sprite FindThumbnailSkipZero(BotClass botClass) { return FindThumbnail(botClass); }
        public Sprite FindThumbnailLoopZero(BotClass botClass) { return FindThumbnail(botClass); }
        public Sprite FindThumbnailStepZero(BotClass botClass) { return FindThumbnail(botClass); }
        public Sprite FindThumbnailSkipFirst(BotClass botClass) { return FindThumbnail(botClass); }
        public Sprite FindThumbnailLoopOne(BotClass botClass) { return FindThumbnail(botClass); }

        [Serializable]
        public struct BotClassThumbnail
        {
            public string BotClassName;
            public Sprite Image;
        }
    }

    /// <summary>
    /// SelectedIndex chooses one entry of Colors.
    /// </summary>
    [Serializable]
    public class ColorGroup : CustomizationItem
    {
        public int SelectedIndex;
        public SkinPattern.SkinColor[] Colors;

        /// <summary>
        /// SelectedIndex must lie in 0..Colors.Length-1; otherwise the array access throws
        /// IndexOutOfRangeException.
        /// </summary>
        public SkinPattern.SkinColor GetSelectedColor()
        {
            return Colors[SelectedIndex];
        }

        /// <summary>
        /// Ignores both arguments, so a color group is available for every slot and bot class.
        /// </summary>
        public override bool IsAvailableFor(int index, BotClass botClass)
        {
            return true;
        }

        /// <summary>
        /// Logs an error on every call, then still returns its key.
        /// </summary>
        protected override string GetLookupKey()
        {
            Debug.LogError("Skin.SkinBaseColor.GetUnlockCategoryName shouldn't be called anymore!");
            return "SkinBaseColor";
        }

        /// <summary>
        /// These four methods return exactly what GetSelectedColor returns.
        /// </summary>
        public SkinPattern.SkinColor GetSelectedColorAlt() { return GetSelectedColor(); }
        public SkinPattern.SkinColor GetSelectedColorThird() { return GetSelectedColor(); }
        public SkinPattern.SkinColor GetSelectedColorFifth() { return GetSelectedColor(); }
        public SkinPattern.SkinColor GetSelectedColorSixth() { return GetSelectedColor(); }
    }

    [Serializable]
    public class SkinColor : CustomizationItem
    {
        public Color32 Color;

        /// <summary>
        /// Walks the configured base color groups in order and returns the first group whose Colors
        /// contains this color. If no group does, it logs an error and falls back to
        /// CollectionUtil.LastOrDefault over the groups, with null as the default.
        /// </summary>
        public SkinPattern.ColorGroup FindMatchingBaseColor()
        {
            for (int i = 0; i < SkinCustomizer.Instance.Config.SkinBaseColors.Length; i++)
            {
                SkinPattern.ColorGroup group = SkinCustomizer.Instance.Config.SkinBaseColors[i];
                if (CollectionUtil.Contains<SkinPattern.SkinColor>(group.Colors, this))
                {
                    return group;
                }
            }
            Debug.LogErrorFormat("Unable to find skin base color for {0} skin color!", Variant);
            return CollectionUtil.LastOrDefault<SkinPattern.ColorGroup>(SkinCustomizer.Instance.Config.SkinBaseColors, (SkinPattern.ColorGroup)null);
        }

        /// <summary>
        /// Combines the color's own tier with its group's tier. For example, own tier 2 in a group
        /// of tier 3 gives 3 + 2 - 1 = 4, while own tier 1 just takes the group's tier. This calls
        /// FindMatchingBaseColor, so the result depends on SkinCustomizer.Instance.Config.
        /// </summary>
        public override int GetTier()
        {
            int ownTier = base.GetTier();
            int baseColorTier = FindMatchingBaseColor().GetTier();
            return baseColorTier + ownTier - 1;
        }

        protected override string GetLookupKey()
        {
            return "SkinColor";
        }
    }

    [Serializable]
    public class SkinTexture : CustomizationItem
    {
        public Texture Texture;
        /// <summary>
        /// A new instance starts with ScaleFactor 1 and MipLevel 2 until serialized data sets other
        /// values.
        /// </summary>
        public float ScaleFactor = 1f;
        public int MipLevel = 2;

        /// <summary>
        /// Returns (ScaleFactor, ScaleFactor × width / height). For a 512×256 texture with
        /// ScaleFactor 2: 512/256 = 2, giving (2, 4). The division is in float, so a height of zero
        /// gives an infinite or NaN y and no exception.
        /// </summary>
        public Vector2 GetScaledSize1()
        {
            return ScaleFactor * new Vector2(1f, (float)Texture.width / (float)Texture.height);
        }

        protected override string GetLookupKey()
        {
            return "SkinTexture";
        }

        public string Name { get { return Variant; } }
        /// <summary>
        /// Returns exactly what GetScaledSize1 returns.
        /// </summary>
        public Vector2 GetScaledSize1Alt() { return GetScaledSize1(); }
    }

    /// <summary>
    /// A default PatternSlot has null items, zero Hue, Saturation and Brightness, and a zero
    /// Offset.
    /// </summary>
    public struct PatternSlot
    {
        public SkinPattern.SkinColor PrimaryColor;
        public float Hue;
        public SkinPattern.SkinColor SecondaryColor;
        public float Saturation;
        public SkinPattern.SkinTexture SlotTexture;
        public float Brightness;
        public Vector2 Offset;

        public PatternSlot(SkinPattern.SkinColor primaryColor, float hue, SkinPattern.SkinColor secondaryColor, float saturation, SkinPattern.SkinTexture texture, float brightness, Vector2 offset)
        {
            PrimaryColor = primaryColor;
            Hue = hue;
            SecondaryColor = secondaryColor;
            Saturation = saturation;
            SlotTexture = texture;
            Brightness = brightness;
            Offset = offset;
        }

        /// <summary>
        /// Null items print as "?", colors print as hex through ColorFormatter, and the texture
        /// prints as its Variant. A default slot prints "Col_?_0+AltCol_?_0+Tex_?_0_0,0".
        /// string.Format uses the current culture, so the decimal separator of the floats can vary.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Col_{0}_{1}+AltCol_{2}_{3}+Tex_{4}_{5}_{6},{7}",
                PrimaryColor == null ? "?" : ColorFormatter.ToHex(PrimaryColor.Color),
                Hue,
                SecondaryColor == null ? "?" : ColorFormatter.ToHex(SecondaryColor.Color),
                Saturation,
                SlotTexture == null ? "?" : SlotTexture.Variant,
                Brightness,
                Offset.x,
                Offset.y);
        }
    }
}
