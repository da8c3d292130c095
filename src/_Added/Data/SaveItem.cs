using System.Collections.Generic;
using Newtonsoft.Json;

// A tournament the server lists (kept by SaveItemRegistry): its state, whether it takes registrations, and whether the player has seen it.
public class SaveItem : StorableObject
{
	public enum ObjectState
	{
		Active,
		Deleted
	}

	public static readonly IEqualityComparer<SaveItem> IdComparer = EqualityComparer<SaveItem>.Create(
		(a, b) => a == null ? b == null : b != null && a.ID == b.ID,
		item => item == null ? 0 : item.ID);

	[JsonProperty("S")]
	public ObjectState State;

	[JsonProperty("R")]
	public bool IsReady;

	[JsonProperty("V")]
	public bool IsValid;

	// Not seen yet by the player.
	public bool IsUnlockable()
	{
		return !IsValid;
	}

	public override void CopyFromStored(StorableObject source, bool copyIdentity = false)
	{
		base.CopyFromStored(source, copyIdentity);
		SaveItem other = source as SaveItem;
		if (other != null)
		{
			State = other.State;
			IsReady = other.IsReady;
			IsValid = other.IsValid;
		}
	}
}
