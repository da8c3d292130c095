/*
 * Holds a character's saved appearance as a key plus four layers, each with two tints and a decal
 * transform, and maps it to compact JSON with one- or two-letter property names. A skin is built
 * from a SkinPattern by copying the pattern's info and its four slots, or filled by
 * Newtonsoft.Json from stored data. When reading, write-only properties accept other shapes: a
 * bare key label, bare tint and decal names, or a layer array. Slots are numbered 1 to 4 (Head,
 * Torso, Legs, Feet), and every per-slot getter and setter switches on that number and logs an
 * error for any other value. All types here are structs, so setters change only the instance they
 * are called on.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public struct CharacterSkin : IEquatable<CharacterSkin> {
    [Serializable]
    public struct SkinKey : IEquatable<CharacterSkin.SkinKey> {
        [JsonProperty("N")]
        public string Name;

        public SkinKey(SkinPattern.PatternInfo info) {
            Name = info.Name;
        }

        public bool Equals(CharacterSkin.SkinKey other) {
            return Name == other.Name;
        }

        /// <summary>
        /// Marked JsonIgnore so the name is written once, under "N", and not repeated through this
        /// alias.
        /// </summary>
        [JsonIgnore]
        public string Identifier { get { return Name; } }
    }

    [Serializable]
    public struct TintSetting : IEquatable<CharacterSkin.TintSetting> {
        [JsonProperty("C")]
        public string ColorName;
        [JsonProperty("E")]
        public float Intensity;

        public bool Equals(CharacterSkin.TintSetting other) {
            return ColorName == other.ColorName && Intensity == other.Intensity;
        }

        public TintSetting(SkinPattern.SkinColor color, float intensity) {
            ColorName = ColorFormatter.GetName(color.Color);
            Intensity = intensity;
        }
    }

    [Serializable]
    public struct SpriteTransform : IEquatable<CharacterSkin.SpriteTransform> {
        [JsonProperty("N")]
        public string Name;
        [JsonProperty("S")]
        public float Scale;
        [JsonProperty("M")]
        public UnityEngine.Vector2 Offset;

        public SpriteTransform(SkinPattern.SkinTexture texture, float scale, UnityEngine.Vector2 offset) {
            Name = texture.Name;
            Scale = scale;
            Offset = offset;
        }

        public bool Equals(CharacterSkin.SpriteTransform other) {
            return Name == other.Name && Offset == other.Offset;
        }
    }

    [Serializable]
    public struct SkinLayer : IEquatable<CharacterSkin.SkinLayer> {
        [JsonProperty("D")]
        public CharacterSkin.TintSetting PrimaryTint;
        [JsonProperty("B")]
        public CharacterSkin.TintSetting SecondaryTint;
        [JsonProperty("U")]
        public CharacterSkin.SpriteTransform Decal;

        public SkinLayer(CharacterSkin.TintSetting primaryTint, CharacterSkin.TintSetting secondaryTint, CharacterSkin.SpriteTransform decal) {
            PrimaryTint = primaryTint;
            SecondaryTint = secondaryTint;
            Decal = decal;
        }

        /// <summary>
        /// Write-only, so Newtonsoft.Json uses it only when reading. A JSON "C" string sets just
        /// the primary tint's color name and leaves its intensity as it was, so stored data may
        /// give a name instead of a full "D" object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("C")]
        public string PrimaryTintName {
            set {
                PrimaryTint.ColorName = value;
            }
        }

        public override string ToString() {
            return string.Format("{0}+{1}+{2}", (object)PrimaryTint, (object)SecondaryTint, (object)Decal);
        }

        /// <summary>
        /// Reading-only counterpart for the decal: a JSON "T" string sets Decal.Name and keeps the
        /// decal's scale and offset.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("T")]
        public string DecalName {
            set {
                Decal.Name = value;
            }
        }

        public bool Equals(CharacterSkin.SkinLayer other) {
            return PrimaryTint.Equals(other.PrimaryTint) && SecondaryTint.Equals(other.SecondaryTint) && Decal.Equals(other.Decal);
        }

        /// <summary>
        /// Maps a pattern slot onto a layer. The primary color takes the slot's Hue as intensity,
        /// the secondary color takes Saturation, and the texture takes Brightness as scale along
        /// with the slot's Offset.
        /// </summary>
        public SkinLayer(SkinPattern.PatternSlot slot) {
            PrimaryTint = new CharacterSkin.TintSetting(slot.PrimaryColor, slot.Hue);
            SecondaryTint = new CharacterSkin.TintSetting(slot.SecondaryColor, slot.Saturation);
            Decal = new CharacterSkin.SpriteTransform(slot.SlotTexture, slot.Brightness, slot.Offset);
        }

        /// <summary>
        /// Reading-only counterpart for the secondary tint: a JSON "A" string sets only its color
        /// name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("A")]
        public string SecondaryTintName {
            set {
                SecondaryTint.ColorName = value;
            }
        }
    }

    [Newtonsoft.Json.JsonProperty("Q")]
    public CharacterSkin.SkinKey Key;
    [Newtonsoft.Json.JsonProperty("S1")]
    public CharacterSkin.SkinLayer Head;
    [Newtonsoft.Json.JsonProperty("S2")]
    public CharacterSkin.SkinLayer Torso;
    [Newtonsoft.Json.JsonProperty("S3")]
    public CharacterSkin.SkinLayer Legs;
    [Newtonsoft.Json.JsonProperty("S4")]
    public CharacterSkin.SkinLayer Feet;

    /// <summary>
    /// Alternate JSON input: a bare "P" string fills Key.Name, the same result as a "Q" object with
    /// an "N" field.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("P")]
    public string KeyLabel {
        set {
            this.Key.Name = value;
        }
    }

    /// <summary>
    /// Private and write-only, so it is read from a JSON "S" array as an alternative to S1 through
    /// S4. Elements fill the slots in order and the other slots keep their current values: a
    /// two-element array sets Head and Torso only, and elements past the fourth are ignored. An
    /// array that CollectionUtil.IsNullOrEmpty reports as null or empty changes nothing.
    /// </summary>
    [JsonProperty("S")]
    CharacterSkin.SkinLayer[] Layers {
        set {
            if (CollectionUtil.IsNullOrEmpty<CharacterSkin.SkinLayer>(value))
                return;

            if (value.Length >= 1)
                this.Head = value[0];
            if (value.Length >= 2)
                this.Torso = value[1];
            if (value.Length >= 3)
                this.Legs = value[2];
            if (value.Length >= 4)
                this.Feet = value[3];
        }
    }

    /// <summary>
    /// Returns a copy of the layer, so changing the result does not alter this skin; write changes
    /// back with SetLayer or the per-part setters. Slot numbers are 1-based. Slot 0 or 5 logs an
    /// error naming the skin and yields a default layer with null names and zero values.
    /// </summary>
    public CharacterSkin.SkinLayer GetLayer(int slot) {
        switch (slot) {
            case 1:
                return this.Head;
            case 2:
                return this.Torso;
            case 3:
                return this.Legs;
            case 4:
                return this.Feet;
            default:
                UnityEngine.Debug.LogErrorFormat("No slot {0} in skin({1})!", (object)slot, (object)this.ToString());
                return default(CharacterSkin.SkinLayer);
        }
    }

    /// <summary>
    /// Replaces only the decal of the chosen slot and keeps its tints; an invalid slot logs an
    /// error and changes nothing.
    /// </summary>
    public void SetSpriteTransform(int slot, CharacterSkin.SpriteTransform transform) {
        switch (slot) {
            case 1: {
                    this.Head.Decal = transform;
                    break;
                }
            case 2: {
                    this.Torso.Decal = transform;
                    break;
                }
            case 3: {
                    this.Legs.Decal = transform;
                    break;
                }
            case 4: {
                    this.Feet.Decal = transform;
                    break;
                }
            default: {
                    UnityEngine.Debug.LogErrorFormat("No slot {0} in skin({1})!", (object)slot, (object)this.ToString());
                    break;
                }
        }
    }

    /// <summary>
    /// Compares the key and all four layers through GetLayer with slots 1 to 4, so the comparison
    /// never reaches the error branch.
    /// </summary>
    public bool Equals(CharacterSkin other) {
        return this.Key.Equals(other.Key) && this.GetLayer(1).Equals(other.GetLayer(1)) && this.GetLayer(2).Equals(other.GetLayer(2)) && this.GetLayer(3).Equals(other.GetLayer(3)) && this.GetLayer(4).Equals(other.GetLayer(4));
    }

    /// <summary>
    /// Pattern slots 1 to 4 go to Head, Torso, Legs and Feet in that order, matching GetLayer's
    /// numbering.
    /// </summary>
    public CharacterSkin(SkinPattern pattern) {
        this.Key = new CharacterSkin.SkinKey(pattern.Info);
        this.Head = new CharacterSkin.SkinLayer(pattern.Slot1);
        this.Torso = new CharacterSkin.SkinLayer(pattern.Slot2);
        this.Legs = new CharacterSkin.SkinLayer(pattern.Slot3);
        this.Feet = new CharacterSkin.SkinLayer(pattern.Slot4);
    }

    /// <summary>
    /// Replaces the whole primary tint of one slot, both name and intensity.
    /// </summary>
    public void SetPrimaryTint(int slot, CharacterSkin.TintSetting tint) {
        switch (slot) {
            case 1: {
                    this.Head.PrimaryTint = tint;
                    break;
                }
            case 2: {
                    this.Torso.PrimaryTint = tint;
                    break;
                }
            case 3: {
                    this.Legs.PrimaryTint = tint;
                    break;
                }
            case 4: {
                    this.Feet.PrimaryTint = tint;
                    break;
                }
            default: {
                    UnityEngine.Debug.LogErrorFormat("No slot {0} in skin({1})!", (object)slot, (object)this.ToString());
                    break;
                }
        }
    }

    public void SetSpriteTransform(int slot, SkinPattern.SkinTexture texture, float scale, UnityEngine.Vector2 offset) {
        SetSpriteTransform(slot, new CharacterSkin.SpriteTransform(texture, scale, offset));
    }

    public void SetPrimaryColor(int slot, SkinPattern.SkinColor color, float intensity) {
        SetPrimaryTint(slot, new CharacterSkin.TintSetting(color, intensity));
    }

    public void SetSecondaryColor(int slot, SkinPattern.SkinColor color, float intensity) {
        // The TintSetting argument makes overload resolution pick SetSecondaryColor(int,
        // TintSetting) below, so this method does not call itself.
        SetSecondaryColor(slot, new CharacterSkin.TintSetting(color, intensity));
    }

    /// <summary>
    /// Replaces all three parts of a slot at once; an invalid slot logs an error and leaves the
    /// skin unchanged.
    /// </summary>
    public void SetLayer(int slot, CharacterSkin.SkinLayer layer) {
        switch (slot) {
            case 1: {
                    this.Head = layer;
                    break;
                }
            case 2: {
                    this.Torso = layer;
                    break;
                }
            case 3: {
                    this.Legs = layer;
                    break;
                }
            case 4: {
                    this.Feet = layer;
                    break;
                }
            default: {
                    UnityEngine.Debug.LogErrorFormat("No slot {0} in skin({1})!", (object)slot, (object)this.ToString());
                    break;
                }
        }
    }

    public void SetSecondaryColor(int slot, CharacterSkin.TintSetting tint) {
        switch (slot) {
            case 1: {
                    this.Head.SecondaryTint = tint;
                    break;
                }
            case 2: {
                    this.Torso.SecondaryTint = tint;
                    break;
                }
            case 3: {
                    this.Legs.SecondaryTint = tint;
                    break;
                }
            case 4: {
                    this.Feet.SecondaryTint = tint;
                    break;
                }
            default: {
                    UnityEngine.Debug.LogErrorFormat("No slot {0} in skin({1})!", (object)slot, (object)this.ToString());
                    break;
                }
        }
    }

    /// <summary>
    /// Joins the key and the four layers with slashes. GetLayer is called here only with valid
    /// slots, so formatting never logs, and the error messages that call ToString do not loop back
    /// into it.
    /// </summary>
    public override string ToString() {
        return string.Format("{0}/{1}/{2}/{3}/{4}", (object)this.Key, (object)this.GetLayer(1).ToString(), (object)this.GetLayer(2).ToString(), (object)this.GetLayer(3).ToString(), (object)this.GetLayer(4).ToString());
    }

    /// <summary>
    /// Another read path to Key, ignored by JSON so the key is serialized once.
    /// </summary>
    [JsonIgnore]
    public CharacterSkin.SkinKey Info { get { return Key; } }
    /// <summary>
    /// TryGetLayer and the two methods after it are plain aliases of GetLayer, with the same copy
    /// semantics and error logging. TryGetLayer reports a bad slot only through the log and the
    /// default value it returns.
    /// </summary>
    public CharacterSkin.SkinLayer TryGetLayer(int slot) { return GetLayer(slot); }
    public CharacterSkin.SkinLayer GetLayerAt(int slot) { return GetLayer(slot); }
    public CharacterSkin.SkinLayer LookupLayer(int slot) { return GetLayer(slot); }
}
