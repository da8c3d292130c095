/*
 * Stored item wrapping one TargetSelection key. Each FromStored override copies base data through
 * base.CopyFromStored, casts the source to TargetEntry and copies Key. Each comparison method
 * orders entries by Key.CompareTo, and CompareTo supplies IComparable ordering for sorting.
 */
using GARVINOR;
using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public class TargetEntry : StorableObject, IComparable<TargetEntry>
{
    /// <summary>
    /// The JSON name is "T", so renaming the attribute stops existing stored data from mapping onto
    /// Key.
    /// </summary>
    [JsonProperty("T")] public TargetSelection Key;

    /// <summary>
    /// Base fields are copied before the cast, so a source that is not a TargetEntry throws
    /// InvalidCastException after they have already been copied.
    /// </summary>
    public override void ApplyFromStored(StorableObject source, bool flag = default(bool))
    {
        base.CopyFromStored(source, flag);
        var entry = (TargetEntry)source;
        Key = entry.Key;
    }

    public override void SyncFromStored(StorableObject source, bool flag = default(bool))
    {
        base.CopyFromStored(source, flag);
        var entry = (TargetEntry)source;
        Key = entry.Key;
    }

    /// <summary>
    /// A null other throws NullReferenceException when reading other.Key.
    /// </summary>
    public int CompareByKey(TargetEntry other)
    {
        var key = this.Key;
        return key.CompareTo(other.Key);
    }

    public int RankAgainst(TargetEntry other)
    {
        var key = this.Key;
        return key.CompareTo(other.Key);
    }

    public int OrderRelativeTo(TargetEntry other)
    {
        var key = this.Key;
        return key.CompareTo(other.Key);
    }

    public override void LoadFromStored(StorableObject source, bool flag = default(bool))
    {
        base.CopyFromStored(source, flag);
        var entry = (TargetEntry)source;
        Key = entry.Key;
    }

    public int ComparePriority(TargetEntry other)
    {
        var key = this.Key;
        return key.CompareTo(other.Key);
    }

    public override void TransferFromStored(StorableObject source, bool flag = default(bool))
    {
        base.CopyFromStored(source, flag);
        var entry = (TargetEntry)source;
        Key = entry.Key;
    }

    public int SortAgainst(TargetEntry other)
    {
        var key = this.Key;
        return key.CompareTo(other.Key);
    }

    public override void MirrorFromStored(StorableObject source, bool flag = default(bool))
    {
        base.CopyFromStored(source, flag);
        var entry = (TargetEntry)source;
        Key = entry.Key;
    }

    public override void DuplicateFromStored(StorableObject source, bool flag = default(bool))
    {
        base.CopyFromStored(source, flag);
        var entry = (TargetEntry)source;
        Key = entry.Key;
    }

    /// <summary>
    /// Calls base.CopyFromStored, not itself, so there is no recursion. The other overrides also
    /// bypass this override.
    /// </summary>
    public override void CopyFromStored(StorableObject source, bool flag = default(bool))
    {
        base.CopyFromStored(source, flag);
        var entry = (TargetEntry)source;
        Key = entry.Key;
    }

    public override void ImportFromStored(StorableObject source, bool flag = default(bool))
    {
        base.CopyFromStored(source, flag);
        var entry = (TargetEntry)source;
        Key = entry.Key;
    }

    /// <summary>
    /// List sorting uses this, so entries order exactly as their TargetSelection keys do.
    /// </summary>
    public int CompareTo(TargetEntry other)
    {
        var key = this.Key;
        return key.CompareTo(other.Key);
    }

    public int WeighAgainst(TargetEntry other)
    {
        var key = this.Key;
        return key.CompareTo(other.Key);
    }

    public override void ReplaceFromStored(StorableObject source, bool flag = default(bool))
    {
        base.CopyFromStored(source, flag);
        var entry = (TargetEntry)source;
        Key = entry.Key;
    }

    public int ContrastWith(TargetEntry other)
    {
        var key = this.Key;
        return key.CompareTo(other.Key);
    }
}
