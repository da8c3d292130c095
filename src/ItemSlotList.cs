/// <summary>
/// A slot type whose item is fixed to SkinPattern.SkinTexture.
/// </summary>
public class ItemSlotList : ItemSlot<SkinPattern.SkinTexture>
{
}
