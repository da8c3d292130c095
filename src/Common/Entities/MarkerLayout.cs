/*
 * Holds a serializable list of placement markers and turns it into game entities or keeps it in a
 * set order. Each marker carries an entity kind, slot, position, facing and an optional duration.
 * The BuildEntities methods walk Entries once and create one entity for each marker of a handled
 * kind, handing bots a running index within their slot. Sorting goes through CompareMarkers, whose
 * position tie-breaks depend on Sort, so the resulting order holds only for one Sort value. The
 * Snap and Mirror methods work on BotUnit components under transforms held by MapSelector, passing
 * local positions through GridMath.Snap or adding symmetric copies.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ColorPalette;


/// <summary>
/// Serialized with short JSON keys; the write-only long-key properties further down let data using
/// "Entities", "Position" and similar names fill the same fields.
/// </summary>
[Serializable]
public class MarkerLayout : StorableObject
{
    public const int FormatVersion = 1;

    [Newtonsoft.Json.JsonPropertyAttribute("E")]
    public Marker[] Entries;

    [Newtonsoft.Json.JsonPropertyAttribute("W")]
    public long Seed;

    [Newtonsoft.Json.JsonPropertyAttribute("H")]
    public long Checksum;

    /// <summary>
    /// Chooses which position tie-breaks CompareMarkers applies once Kind and Slot are equal.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("S")]
	public SymmetryMode Sort;

	/// <summary>
	/// Scans every entry and keeps the highest Slot, so slots 2, 1, 3 give 3. Returns 0 for an
	/// empty array or when no slot is above 0. BuildEntities sizes its per-slot counters from this
	/// value.
	/// </summary>
	public int GetMaxSlot()
	{
		int result = 0;
		for (int i = 0; i < this.Entries.Length; i++)
		{
			Marker entity = this.Entries[i];
			if (entity.Slot > result)
			{
				result = entity.Slot;
			}
		}
		return result;
	}

	/// <summary>
	/// Creates one entity per marker in array order, and kinds without a case are skipped. Entries
	/// must be non-null; an empty array creates nothing.
	/// </summary>
	public void BuildEntities()
	{
		int num = this.GetMaxSlot();
		// Holds one counter per slot, indexed by Slot - 1, so every Bot marker needs a Slot from 1
		// to GetMaxSlot(); Slot 0 would index -1.
		int[] array = new int[num];
		for (int i = 0; i < this.Entries.Length; i++)
		{
			Marker marker = this.Entries[i];
			EntityKind kind = marker.Kind;
			switch (kind)
			{
			case EntityKind.Bot:
			{
				Bot bot = new Bot();
				// The fourth argument is the bot's index within its slot. Three Bot markers in
				// slot 2 get 0, 1 and 2 from array[1] in array order, so sorting first makes those
				// indices repeatable.
				bot.Initialize(marker.Slot, marker.Position, marker.Forward, array[marker.Slot - 1], -1);
				array[marker.Slot - 1]++;
				break;
			}
			case EntityKind.DominationBase:
			{
				DominationBase dominationBase = new DominationBase();
				dominationBase.ResetCaptureState(marker.Slot, marker.Position, marker.Forward);
				break;
			}
			case EntityKind.Waypoint:
			{
				TeamSetupNode setupNode = new TeamSetupNode();
				setupNode.ApplySpawnPosition(marker.Slot, marker.Position, marker.Forward);
				break;
			}
			case EntityKind.HealthPack:
				// A positive Duration makes a respawning spawn point with that duration; zero or a
				// negative value makes a single health pack item.
				if (marker.Duration > 0L)
				{
					HealthPackSpawnPoint spawnPoint = new HealthPackSpawnPoint();
					spawnPoint.InitWithRespawn(marker.Slot, marker.Position, marker.Forward, marker.Duration);
				}
				else
				{
					HealthPackItem healthPack = new HealthPackItem();
					healthPack.Initialize(marker.Slot, marker.Position, marker.Forward);
				}
				break;
			case EntityKind.CoverSpot:
			{
				CoverSpot coverSpot = new CoverSpot();
				coverSpot.Initialize(marker.Slot, marker.Position, marker.Forward);
				break;
			}
			}
		}
	}

    /// <summary>
    /// Stays -1 unless JSON sets it, and is exposed read-only through SetIndex.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("GS")]
    public int GroupIndex = -1;

    // Constructors
    public MarkerLayout(string key) : base(key)
    {
        
    }

	/// <summary>
	/// Works like GetMaxSlot but starts at index 1, so the first entry's slot is never counted.
	/// Returns 0 when there are fewer than two entries.
	/// </summary>
	public int GetMaxSlotAfterFirst()
	{
		int num = 0;
		for (int i = 1; i < this.Entries.Length; i++)
		{
			Marker marker = this.Entries[i];
			if (marker.Slot > num)
			{
				num = marker.Slot;
			}
		}
		return num;
	}

    /// <summary>
    /// Sorts Entries in place with CompareMarkers unless CollectionUtil reports it already sorted.
    /// SortEntries and SortEntriesByOrder do the same.
    /// </summary>
    public void EnsureEntriesSorted()
    {
        if (!CollectionUtil.IsSorted<Marker>(this.Entries))
        {
            CollectionUtil.SortInPlace<Marker>(this.Entries, new System.Comparison<Marker>(this.CompareMarkers));
        }
    }

    /// <summary>
    /// Orders by Kind, then Slot, then by position according to Sort. Once Slot is equal, testing
    /// first.Slot is the same as testing second.Slot, so slot 1 can be ordered opposite to the
    /// other slots.
    /// </summary>
    private int CompareMarkers(Marker first, Marker second)
	{
		int num = 0;
		num = first.Kind.CompareTo(second.Kind);
		if (num != 0)
		{
			return num;
		}
		num = first.Slot.CompareTo(second.Slot);
		if (num != 0)
		{
			return num;
		}
		switch (this.Sort)
		{
		// MirrorZ sorts z ascending, then x descending for slot 1 and ascending for others. For
		// example, two slot-1 markers with equal z at x = 2 and x = 5 put the x = 5 one first.
		case SymmetryMode.MirrorZ:
			num = first.Position.z.CompareTo(second.Position.z);
			if (num != 0)
			{
				return num;
			}
			if (first.Slot == 1)
			{
				num = -first.Position.x.CompareTo(second.Position.x);
			}
			else
			{
				num = first.Position.x.CompareTo(second.Position.x);
			}
			break;
		// Rotate sorts slot 1 by z ascending, then x descending. Other slots go z descending, then
		// x ascending, so each order runs the reverse of the other.
		case SymmetryMode.Rotate:
			if (first.Slot == 1)
			{
				num = first.Position.z.CompareTo(second.Position.z);
			}
			else
			{
				num = -first.Position.z.CompareTo(second.Position.z);
			}
			if (num != 0)
			{
				return num;
			}
			if (first.Slot == 1)
			{
				num = -first.Position.x.CompareTo(second.Position.x);
			}
			else
			{
				num = first.Position.x.CompareTo(second.Position.x);
			}
			break;
		default:
			// Any mode other than the three named reaches here with num still 0 from the equal
			// Slot, so markers of the same kind and slot compare equal.
			if (this.Sort != SymmetryMode.MirrorX)
			{
				return num;
			}
			// MirrorX sorts x ascending, then z ascending for slot 1 and descending for others.
			num = first.Position.x.CompareTo(second.Position.x);
			if (num != 0)
			{
				return num;
			}
			if (first.Slot == 1)
			{
				num = first.Position.z.CompareTo(second.Position.z);
			}
			else
			{
				num = -first.Position.z.CompareTo(second.Position.z);
			}
			break;
		}
		return num;
	}

	public void SortEntries()
	{
		if (!CollectionUtil.IsSorted<Marker>(this.Entries))
		{
			CollectionUtil.SortInPlace<Marker>(this.Entries, new System.Comparison<Marker>(this.CompareMarkers));
		}
	}

	/// <summary>
	/// Same walk as BuildEntities; only the respawning health pack path calls InitWithRespawnFor
	/// instead of InitWithRespawn.
	/// </summary>
	public void BuildEntitiesAlt()
	{
		int num = this.GetMaxSlot();
		int[] array = new int[num];
		for (int i = 0; i < this.Entries.Length; i++)
		{
			Marker marker = this.Entries[i];
			EntityKind kind = marker.Kind;
			switch (kind)
			{
			case EntityKind.Bot:
			{
				Bot bot = new Bot();
				bot.Initialize(marker.Slot, marker.Position, marker.Forward, array[marker.Slot - 1], -1);
				array[marker.Slot - 1]++;
				break;
			}
			case EntityKind.DominationBase:
			{
				DominationBase dominationBase = new DominationBase();
				dominationBase.ResetCaptureState(marker.Slot, marker.Position, marker.Forward);
				break;
			}
			case EntityKind.Waypoint:
			{
				TeamSetupNode setupNode = new TeamSetupNode();
				setupNode.ApplySpawnPosition(marker.Slot, marker.Position, marker.Forward);
				break;
			}
			case EntityKind.HealthPack:
				if (marker.Duration > 0L)
				{
					HealthPackSpawnPoint spawnPoint = new HealthPackSpawnPoint();
					spawnPoint.InitWithRespawnFor(marker.Slot, marker.Position, marker.Forward, marker.Duration);
				}
				else
				{
					HealthPackItem healthPack = new HealthPackItem();
					healthPack.Initialize(marker.Slot, marker.Position, marker.Forward);
				}
				break;
			case EntityKind.CoverSpot:
			{
				CoverSpot coverSpot = new CoverSpot();
				coverSpot.Initialize(marker.Slot, marker.Position, marker.Forward);
				break;
			}
			}
		}
	}

	/// <summary>
	/// Counts Waypoint markers across the whole array and returns 0 for an empty one.
	/// </summary>
	public int CountWaypoints()
	{
		int num = 0;
		for (int i = 0; i < this.Entries.Length; i++)
		{
			Marker marker = this.Entries[i];
			if (marker.Kind == EntityKind.Waypoint)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Snaps the local positions of BotUnits under GetMapOrigin(). It starts at index 1, so the
	/// first BotUnit returned keeps its position.
	/// </summary>
	public void SnapChildPositions()
	{
		BotUnit[] componentsInChildren = MapSelector.Instance.GetMapOrigin().GetComponentsInChildren<BotUnit>();
		for (int i = 1; i < componentsInChildren.Length; i++)
		{
			BotUnit unit = componentsInChildren[i];
			unit.transform.localPosition = GridMath.Snap(unit.transform.localPosition);
		}
	}

	/// <summary>
	/// Starts at 1 and counts Bot markers of the slot from index 1 on. Entries [Bot slot 1, Bot
	/// slot 1, Waypoint] give 1 + 1 = 2, where CountSpawnsInSlotExcludingFirst starts at 0 and
	/// gives 1.
	/// </summary>
	public int CountSpawnsInSlotFromSecond(int slot = 1)
	{
		int num = 1;
		for (int i = 1; i < this.Entries.Length; i++)
		{
			Marker marker = this.Entries[i];
			if (marker.Kind == EntityKind.Bot && marker.Slot == slot)
			{
				num++;
			}
		}
		return num;
	}

	public void SortEntriesByOrder()
	{
		if (!CollectionUtil.IsSorted<Marker>(this.Entries))
		{
			CollectionUtil.SortInPlace<Marker>(this.Entries, new System.Comparison<Marker>(this.CompareMarkers));
		}
	}

	/// <summary>
	/// Snaps every BotUnit found under MapTransform, the first one included.
	/// </summary>
	public void SnapAllMarkers()
	{
		BotUnit[] componentsInChildren = MapSelector.Instance.MapTransform.GetComponentsInChildren<BotUnit>();
		foreach (BotUnit unit in componentsInChildren)
		{
			unit.transform.localPosition = GridMath.Snap(unit.transform.localPosition);
		}
	}

	public int CountSpawnsInSlotExcludingFirst(int slot = 1)
	{
		int num = 0;
		for (int i = 1; i < this.Entries.Length; i++)
		{
			Marker marker = this.Entries[i];
			if (marker.Kind == EntityKind.Bot && marker.Slot == slot)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Counts Bot markers of the slot across every entry, index 0 included.
	/// </summary>
	public int CountSpawnsInSlotAll(int slot = 1)
	{
		int num = 0;
		for (int i = 0; i < this.Entries.Length; i++)
		{
			Marker marker = this.Entries[i];
			if (marker.Kind == EntityKind.Bot && marker.Slot == slot)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// The loop adds 0 for each match, so the result is 1 for any non-null Entries.
	/// </summary>
	public int GetSpawnSlotBaseCount(int slot = 1)
	{
		int num = 1;
		for (int i = 1; i < this.Entries.Length; i++)
		{
			Marker marker = this.Entries[i];
			if (marker.Kind == EntityKind.Bot && marker.Slot == slot)
			{
				num += 0;
			}
		}
		return num;
	}

	/// <summary>
	/// Does the same snapping as SnapAllMarkers, but under the transform from GetMapPivot().
	/// </summary>
	public void SnapSecondaryMarkers()
	{
		BotUnit[] componentsInChildren = MapSelector.GetInstance().GetMapPivot().GetComponentsInChildren<BotUnit>();
		foreach (BotUnit unit in componentsInChildren)
		{
			unit.transform.localPosition = GridMath.Snap(unit.transform.localPosition);
		}
	}

    /// <summary>
    /// Copies Seed, Checksum and the markers into a new array. Marker is a struct, so element
    /// values are copied and sorting one layout does not reorder the other. Sort keeps its default
    /// and GroupIndex stays -1.
    /// </summary>
    public MarkerLayout(MarkerLayout other)
    {
        this.Seed = other.Seed;
        this.Checksum = other.Checksum;
        this.Entries = new Marker[other.Entries.Length];
        other.Entries.CopyTo(this.Entries, 0);
    }

    public MarkerLayout()
    {
    }

    /// <summary>
    /// Write-only alias: JSON under "Entities" replaces Entries, the same as "E".
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("Entities")]
    public Marker[] Entities
    {
        set
        {
            this.Entries = value;
        }
    }

	/// <summary>
	/// Adds a symmetric copy of each BotUnit under MapTransform, using MapGenerator's placement for
	/// the given mode. Existing positions are keyed first, so a copy is skipped when its target
	/// spot is already taken.
	/// </summary>
	public void MirrorMarkersVerbose(SymmetryMode mode, bool swapSlots)
	{
		BotUnit[] componentsInChildren = MapSelector.Instance.MapTransform.GetComponentsInChildren<BotUnit>();
		Dictionary<Vector3L, BotUnit> dictionary = new Dictionary<Vector3L, BotUnit>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			BotUnit unit = componentsInChildren[i];
			// Positions enter Vector3L with factor 1000f. Two units with equal keys make
			// Dictionary.Add throw, which stops the method before any copy is made.
			Vector3L key = new Vector3L(unit.transform.localPosition, 1000f);
			dictionary.Add(key, unit);
		}
		for (int j = 0; j < componentsInChildren.Length; j++)
		{
			BotUnit source = componentsInChildren[j];
			Vector3L front = new Vector3L(source.transform.localPosition, 1000f);
			Vector3L normal = new Vector3L(source.transform.forward, 1000f);
			int num = source.PlayerSlot;
			// With swapSlots, slot 1 becomes 2 and any other positive slot becomes 1 (2 → 1, 3 →
			// 1). Slot 0 and below keep their value.
			if (swapSlots && source.PlayerSlot > 0)
			{
				num = ((source.PlayerSlot != 1) ? 1 : 2);
			}
			Vector3L a = Vector3L.zero;
			Vector3L b = Vector3L.zero;
			// a receives the mirrored position and b the mirrored forward, both computed from the
			// source's position and facing.
			MapGenerator.Instance.GetSymmetricPlacement(mode, front, normal, ref a, ref b);
			// A marker whose mirror is its own position lies on the symmetry axis, so a copy would
			// stack on top of it.
			if (Vector3L.Approximately(a, front))
			{
				Debug.LogFormat("Skipping {0} marker at {1}: central position", new object[]
				{
					source.name,
					front
				});
			}
			else if (dictionary.ContainsKey(a))
			{
				Debug.LogFormat("Skipping {0} marker at {1}: {2} already at the symmetric position", new object[]
				{
					source.name,
					a,
					dictionary[a].name
				});
			}
			else
			{
				// The new marker is created from the prefab at the origin under MapTransform. It
				// is then given the source's kind, the possibly swapped slot, and the mirrored
				// position and forward through ApplySpawnInfo.
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(MapSelector.Instance.EntityMarkerPrefab, Vector3.zero, Quaternion.identity);
				gameObject.transform.SetParent(MapSelector.Instance.MapTransform);
				BotUnit component = gameObject.GetComponent<BotUnit>();
				component.ApplySpawnInfo(new Marker
				{
					Kind = source.BotType,
					Slot = num,
					Position = a,
					Forward = b
				});
			}
		}
	}

	/// <summary>
	/// Read-only view of GroupIndex. JSON ignores it, so it is not written alongside "GS".
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public int SetIndex
	{
		get { return GroupIndex; }
	}

	/// <summary>
	/// Delegates to BuildEntities, so it starts at index 0 like that method.
	/// </summary>
	public void BuildEntitiesFromSecond()
	{
		BuildEntities();
	}

    /// <summary>
    /// Values are stored as ints and 0 is the default, so an unset Sort behaves as MirrorZ.
    /// </summary>
    public enum SymmetryMode : int
    {
        MirrorZ = 0,
        MirrorX = 1,
        Rotate = 2
    }

    /// <summary>
    /// Orders by CompareTo when sorted through IComparable; the layout's own sorting uses
    /// CompareMarkers instead.
    /// </summary>
    [Serializable]
    public struct Marker : System.IComparable<Marker>
    {
        [Newtonsoft.Json.JsonPropertyAttribute("T")]
        public EntityKind Kind;

        [Newtonsoft.Json.JsonPropertyAttribute("S")]
        public int Slot;

        [Newtonsoft.Json.JsonPropertyAttribute("P")]
        public Vector3L Position;

        [Newtonsoft.Json.JsonPropertyAttribute("F")]
        public Vector3L Forward;

		/// <summary>
		/// In BuildEntities, a positive value makes a HealthPack marker a respawning spawn point;
		/// other kinds do not read it there.
		/// </summary>
		[Newtonsoft.Json.JsonPropertyAttribute("D")]
        public long Duration;

        [Newtonsoft.Json.JsonPropertyAttribute("A")]
        public string Label;

        [Newtonsoft.Json.JsonPropertyAttribute("C")]
        public string Tag;

		/// <summary>
		/// Editor-only state that is excluded from JSON and hidden in the inspector, so it does not
		/// survive a save and load.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore()]
        [HideInInspector()]
        public int EditorOrder;

		[HideInInspector()]
        [Newtonsoft.Json.JsonIgnore()]
        public int InspectorGroup;

		[HideInInspector()]
        [Newtonsoft.Json.JsonIgnore()]
        public bool InspectorLocked;

        /// <summary>
        /// Write-only long-key aliases: "Position", "PlayerSlot", "Type" and "Forward" fill the
        /// same fields as "P", "S", "T" and "F".
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Position")]
        public Vector3L PositionInput
        {
            set
            {
                this.Position = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("PlayerSlot")]
        public int PlayerSlotInput
        {
            set
            {
                this.Slot = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Type")]
        public EntityKind KindInput
        {
            set
            {
                this.Kind = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Forward")]
        public Vector3L ForwardInput
        {
            set
            {
                this.Forward = value;
            }
        }

		/// <summary>
		/// Each of these Set methods assigns one field. Marker is a struct, so calling one on a
		/// copy, such as a local read from Entries, leaves the array element unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
        public void SetForwardValue(Vector3L value)
        {
            this.Forward = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetPosition(Vector3L value)
        {
            this.Position = value;
        }

		/// <summary>
		/// Orders by Kind, then Slot. For equal slots the result comes from x, ascending when Slot
		/// is 1 and descending otherwise.
		/// </summary>
		public int CompareToEvenSlot(Marker other)
        {
            int result = 1;
            result = this.Kind.CompareTo(other.Kind);
            if (result != 0)
            {
                return result;
            }
            result = this.Slot.CompareTo(other.Slot);
            if (result != 0)
            {
                return result;
            }
            if (this.Slot == 0)
            {
                result = this.Position.z.CompareTo(other.Position.z);
            }
            else
            {
                result = -this.Position.z.CompareTo(other.Position.z);
            }

            if (this.Slot == 1)
            {
                result = this.Position.x.CompareTo(other.Position.x);
            }
            else
            {
                result = -this.Position.x.CompareTo(other.Position.x);
            }

            return result;
        }

        /// <summary>
        /// Gives the same result as CompareTo for every pair.
        /// </summary>
        public int CompareToDefaultSlot(Marker other)
        {
            int result = 1;
            result = this.Kind.CompareTo(other.Kind);
            if (result != 0)
            {
                return result;
            }
            result = this.Slot.CompareTo(other.Slot);
            if (result != 0)
            {
                return result;
            }
            if (this.Slot == 1)
            {
                result = this.Position.z.CompareTo(other.Position.z);
            }
            else
            {
                result = -this.Position.z.CompareTo(other.Position.z);
            }

            if (this.Slot == 1)
            {
                result = this.Position.x.CompareTo(other.Position.x);
            }
            else
            {
                result = -this.Position.x.CompareTo(other.Position.x);
            }

            return result;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetKindValue(EntityKind value)
        {
            Kind = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetPositionRaw(Vector3L value)
        {
            Position = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetKindAlt(EntityKind value)
        {
            this.Kind = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetPositionDirect(Vector3L value)
        {
            Position = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetKindRaw(EntityKind value)
        {
            this.Kind = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetForward(Vector3L value)
        {
            Forward = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPositionLocal(Vector3L value)
        {
            this.Position = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetKindCopy(EntityKind value)
        {
            this.Kind = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetSlotCopy(int value)
        {
            this.Slot = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetForwardRaw(Vector3L value)
        {
            Forward = value;
        }

        /// <summary>
        /// Orders by Kind first, then Slot; equal kind and slot fall to x, ascending for slot 1 and
        /// descending for others. For example, slot-2 markers at x = 1 and x = 4 put x = 4 first.
        /// </summary>
        public int CompareTo(Marker other)
        {
            int result = 0;
            result = this.Kind.CompareTo(other.Kind);
            if (result != 0)
            {
                return result;
            }
            result = this.Slot.CompareTo(other.Slot);
            if (result != 0)
            {
                return result;
            }
            if (this.Slot == 1)
            {
                result = this.Position.z.CompareTo(other.Position.z);
            }
            else
            {
                result = -this.Position.z.CompareTo(other.Position.z);
            }

            if (this.Slot == 1)
            {
                result = this.Position.x.CompareTo(other.Position.x);
            }
            else
            {
                result = -this.Position.x.CompareTo(other.Position.x);
            }

            return result;
        }

        /// <summary>
        /// Gives the same result as CompareTo for every pair.
        /// </summary>
        public int CompareToOddSlot(Marker other)
        {
            int result = 0;
            result = this.Kind.CompareTo(other.Kind);
            if (result != 0)
            {
                return result;
            }
            result = this.Slot.CompareTo(other.Slot);
            if (result != 0)
            {
                return result;
            }
            if (this.Slot == 1)
            {
                result = this.Position.z.CompareTo(other.Position.z);
            }
            else
            {
                result = -this.Position.z.CompareTo(other.Position.z);
            }

            if (this.Slot == 1)
            {
                result = this.Position.x.CompareTo(other.Position.x);
            }
            else
            {
                result = -this.Position.x.CompareTo(other.Position.x);
            }

            return result;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetSlotValue(int value)
        {
            this.Slot = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetSlotRaw(int value)
        {
            this.Slot = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetPositionValue(Vector3L value)
        {
            this.Position = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetPositionCopy(Vector3L value)
        {
            Position = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetKind(EntityKind value)
        {
            this.Kind = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetSlotOrdinal(int value)
        {
            this.Slot = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetSlot(int value)
        {
            this.Slot = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetSlotIndex(int value)
        {
            this.Slot = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPositionLatest(Vector3L value)
        {
            this.Position = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void SetPositionBackup(Vector3L value)
        {
            this.Position = value;
        }
    }
}
