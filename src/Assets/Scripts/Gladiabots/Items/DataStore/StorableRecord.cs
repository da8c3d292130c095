/// <summary>
/// Serializable StorableObject whose constructors either forward a key or take none.
/// </summary>
[System.Serializable]
public class StorableRecord : ColorPalette.StorableObject
{
    public StorableRecord(string key) : base(key) { }
    public StorableRecord() { }
}
