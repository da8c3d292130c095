/// <summary>
/// Pairs a filter category with an on/off flag, serialized under short keys.
/// </summary>
[System.Serializable]
public struct CategoryToggle {
    [Newtonsoft.Json.JsonPropertyAttribute("F")]
    public TargetSelection.FilterCategory Category;
    [Newtonsoft.Json.JsonPropertyAttribute("C")]
    public bool Enabled;
}
