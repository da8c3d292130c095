/*
 * A Unity component that holds one bot's spawn data (kind, player slot, spawn time, AI id and
 * class name) in serialized fields, so the values show in the Inspector and are saved with the
 * scene. The Apply methods copy kind, slot and time from a MarkerLayout.Marker, rename the
 * GameObject and place and orient its transform. AI id and class name come separately through the
 * Set and Assign methods, so the two groups can be filled in either order. The many readers and
 * properties return the same few fields under different names.
 */
using UnityEngine;

/// <summary>
/// SelectionBase makes a click on any child in the Scene view select this object instead.
/// </summary>
[SelectionBase]
public class BotUnit : MonoBehaviour
{
	[SerializeField]
	private EntityKind type;

	[SerializeField]
	private int playerSlot;

	[SerializeField]
	private int aiID;

	[SerializeField]
	private string botClassName;

	[SerializeField]
	private int spawnTime;

	public int ReadPlayerSlot()
	{
		return playerSlot;
	}

	public int ReadPlayerNumber()
	{
		return playerSlot;
	}

	public int ReadAiId()
	{
		return aiID;
	}

	public int ReadAiIndex()
	{
		return aiID;
	}

	public int ReadSpawnTime()
	{
		return spawnTime;
	}

	public int ReadSpawnDelay()
	{
		return spawnTime;
	}

	public EntityKind ReadSpawnType()
	{
		return type;
	}

	public EntityKind ReadBotType()
	{
		return type;
	}

	public EntityKind ReadBotKind()
	{
		return type;
	}

	public EntityKind ReadKindOfBot()
	{
		return type;
	}

	public EntityKind ReadBotKindCopy()
	{
		return type;
	}

	public string ReadClassName()
	{
		return botClassName;
	}

	public string ReadClassNameValue()
	{
		return botClassName;
	}

	public int ReadBotId()
	{
		return aiID;
	}

	public int ReadBotNumber()
	{
		return aiID;
	}

	public void ApplySpawnInfo(MarkerLayout.Marker marker)
	{
		type = marker.Kind;
		playerSlot = marker.Slot;
		// The explicit cast narrows Duration to int; if Duration is floating-point, a value such
		// as 2.9 truncates toward zero to 2.
		spawnTime = (int)marker.Duration;
		// For slot 2 this gives "P2_" followed by the kind's enum name.
		base.name = $"P{marker.Slot}_{marker.Kind.ToString()}";
		base.transform.localPosition = marker.Position.ToVector3(1000L);
		// Assigning forward rotates the transform so its local z axis points along the converted
		// vector.
		base.transform.forward = marker.Forward.ToVector3(1000L);
	}

	public void ApplyOffsetSpawn(MarkerLayout.Marker marker)
	{
		type = marker.Kind;
		playerSlot = marker.Slot;
		spawnTime = (int)marker.Duration;
		base.name = "matchID";
		base.transform.localPosition = marker.Position.ToVector3(137L);
		base.transform.forward = marker.Forward.ToVector3(-113L);
	}

	public void ApplyAltSpawn(MarkerLayout.Marker marker)
	{
		type = marker.Kind;
		playerSlot = marker.Slot;
		spawnTime = (int)marker.Duration;
		base.name = "GetLeaderboardPlayers";
		base.transform.localPosition = marker.Position.ToVector3(101L);
		base.transform.forward = marker.Forward.ToVector3(-157L);
	}

	/// <summary>
	/// Only these two fields change; the transform and name keep whatever an Apply method set.
	/// </summary>
	public void SetAiIdentity(int aiId, string className)
	{
		aiID = aiId;
		botClassName = className;
	}

	public void SetBotClass(int aiId, string className)
	{
		aiID = aiId;
		botClassName = className;
	}

	public void AssignAiIdentity(int aiId, string className)
	{
		aiID = aiId;
		botClassName = className;
	}

	public void AssignBotClass(int aiId, string className)
	{
		aiID = aiId;
		botClassName = className;
	}

	public int PlayerSlot => playerSlot;

	public int SpawnTime => spawnTime;

	public string ClassName => botClassName;

	public int AiId => aiID;

	public EntityKind BotType => type;
}
