/*
 * Stores an AI behaviour graph as a flat list of AINode records linked by integer sub-node ids,
 * and gives it the editing, analysis and upgrade operations it needs. Edits go through AddNode,
 * CreateNode, RemoveNode and Reset, and then through RebuildLinks. RebuildLinks drops duplicate
 * and dangling child ids, orders each node's children by angle, bumps Version, takes an undo
 * snapshot and notifies listeners. Undo and redo swap copied snapshots into NodeList. The
 * reachability counters walk from the root node through child ids and follow references into other
 * graphs found by FindGraph. Loaded graphs are brought up to date by MigrateLegacyData, whose
 * numbered steps run in ascending order and each raise MigrationVersion.
 */
using System;
using System.Collections.Generic;
using ColorPalette;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A named, storable graph whose identity and ordering come from its full Name, a folder prefix
/// plus a bare name joined by "/". Nodes are kept in NodeList and refer to each other by NodeId,
/// not by object reference.
/// </summary>
[Serializable]
public class AiBehaviorTree : StorableObject, IComparable<AiBehaviorTree>, IEquatable<AiBehaviorTree>, IAIReference
{
	/// <summary>
	/// Only the first occurrence splits a full name. GetFolderName and GetNameWithoutFolder both
	/// use IndexOf, so "A/B/C" has folder "A" and bare name "B/C".
	/// </summary>
	public const string FolderSeparator = "/";

	public const string AiTypeCode = "A";

	public const string NodeTypeCode = "N";

	public const int MinNameLength = 3;

	public const int MaxNameLength = 40;

	/// <summary>
	/// Unlike the folder set below, this set does not include "/". ':' is also the character the
	/// Alpha 13 migration replaces in existing names.
	/// </summary>
	public const string ForbiddenNameCharacters = "'\"<>\\:";

	public const string NameTooShortKey = null;

	public const string NameTooLongKey = null;

	public const int MinFolderNameLength = 0;

	public const int MaxFolderNameLength = 20;

	public const string ForbiddenFolderCharacters = "'\"<>/\\:";

	public const string FolderNameTooShortKey = null;

	public const string FolderNameTooLongKey = null;

	public const int MinDescriptionLength = 1;

	public const int MaxDescriptionLength = 200;

	public const string DescriptionTooShortKey = null;

	public const string DescriptionTooLongKey = null;

	public const string InvalidCharactersKey = null;

	/// <summary>
	/// Each migration constant is the value MigrationVersion holds after the matching step in
	/// MigrateLegacyData has run.
	/// </summary>
	public const int MigrationVersionAlpha12 = 1;

	public const int MigrationVersionAlpha13 = 2;

	public const int MigrationVersionBeta2 = 3;

	public const int MigrationVersionBeta2RC3 = 4;

	public const int MigrationVersionBeta22 = 5;

	public const int MigrationVersionBeta23RC2 = 6;

	public const int MigrationVersionBeta23RC3 = 7;

	public const int MigrationVersionBeta3RC3 = 8;

	public const int MigrationVersionBeta4RC3 = 9;

	public const int MigrationVersionBeta4RC11 = 10;

	/// <summary>
	/// Must equal the highest step in MigrateLegacyData. The name-taking constructor writes the
	/// literal 10, so new graphs skip every step.
	/// </summary>
	public const int LatestMigrationVersion = 10;

	/// <summary>
	/// Shared scratch list for CountNodesToRemove. It is static, so every instance uses the same
	/// list.
	/// </summary>
	private static List<AiBehaviorTree> reachableGraphs;

	/// <summary>
	/// Serialized under "ND". The setter-only Nodes property below also fills this field when JSON
	/// uses the key "Nodes".
	/// </summary>
	[JsonProperty("ND")]
	public List<AINode> NodeList;

	/// <summary>
	/// A default-constructed or deserialized graph that lacks "M" starts at 0 and runs every
	/// migration step.
	/// </summary>
	[JsonProperty("M")]
	public int MigrationVersion;

	/// <summary>
	/// Snapshots of NodeList, oldest first. It stays null until the first undo query or
	/// RebuildLinks with saving enabled, and it is never serialized.
	/// </summary>
	[JsonIgnore]
	private List<List<AINode>> undoStates;

	/// <summary>
	/// Position in undoStates of the snapshot that matches the current NodeList. Entries after it
	/// are redo states.
	/// </summary>
	[JsonIgnore]
	private int undoIndex;

	/// <summary>
	/// Work queue for CollectReachableGraphs, and countSearchNodeIds below is the queue for
	/// CountDependentNodes. Both are kept as fields so their lists can be reused between calls.
	/// </summary>
	[JsonIgnore]
	private List<int> graphSearchNodeIds;

	[JsonIgnore]
	private List<TargetFilter> addedFilters;

	[JsonIgnore]
	private List<int> countSearchNodeIds;

	/// <summary>
	/// Per-iteration result holder for RemoveUnlinkedNodes. It is reset to null for each node so a
	/// null value shows that no parents were collected for that node yet.
	/// </summary>
	[JsonIgnore]
	private List<AINode> referencingNodes;

	/// <summary>
	/// Lazily cached delegates for the migration sorts, so each method group is turned into a
	/// delegate only once.
	/// </summary>
	private static Comparison<TargetFilter> filterCategoryComparison;

	private static Comparison<TargetFilter> filterOrderComparison;

	/// <summary>
	/// Change counter, raised by one on every RebuildLinks call and serialized under "V".
	/// </summary>
	[JsonProperty("V")]
	public int Version = 1;

	/// <summary>
	/// This property has no getter, so it only receives JSON data and never writes any.
	/// </summary>
	[JsonProperty("Nodes")]
	public List<AINode> Nodes
	{
		set
		{
			NodeList = value;
		}
	}

	/// <summary>
	/// Used by deserialization and by CopyFrom paths. It creates no root node and leaves
	/// MigrationVersion at 0.
	/// </summary>
	public AiBehaviorTree()
	{
		NodeList = new List<AINode>();
	}

	/// <summary>
	/// NodeList is null at this point. CopyNodes inside CopyFrom creates it through
	/// ListUtility.ResetList before filling it.
	/// </summary>
	public AiBehaviorTree(AiBehaviorTree source)
	{
		CopyFrom(source, false);
	}

	/// <summary>
	/// Seeds the graph with a single Active root at the origin. rebuild is false, so no undo
	/// snapshot is taken here, and EnsureUndoState records the first one later.
	/// </summary>
	public AiBehaviorTree(string name) : base(name)
	{
		NodeList = new List<AINode>();
		AINode rootNode = new AINode(AINode.NodeType.Active, Vector2I.zero);
		AddNode(rootNode, false);
		MigrationVersion = 10;
	}

	/// <summary>
	/// Empty or null folder gives the bare name. Example: ("Bots", "Rush") gives "Bots/Rush", and
	/// ("", "Rush") gives "Rush".
	/// </summary>
	public static string JoinPathWithName(string folder, string name)
	{
		string text = name;
		if (!StringUtil.IsNullOrEmpty(folder))
		{
			text = folder + "/" + text;
		}
		return text;
	}

	/// <summary>
	/// Returns the text before the first "/". With no separator it returns the localized AIEditor
	/// "DefaultFolderName" text, or null when useDefault is false. CompareTo relies on that null.
	/// </summary>
	public static string GetFolderName(string fullName, bool useDefault = true)
	{
		if (fullName.Contains("/"))
		{
			return fullName.Substring(0, fullName.IndexOf("/"));
		}
		if (useDefault)
		{
			return ((LocalizationService)LanguageManager.Instance).GetText("AIEditor", "DefaultFolderName", new string[0]);
		}
		return null;
	}

	/// <summary>
	/// Returns everything after the first "/", or the whole string when there is none.
	/// </summary>
	public static string GetNameWithoutFolder(string fullName)
	{
		if (fullName.Contains("/"))
		{
			return fullName.Substring(fullName.IndexOf("/") + 1);
		}
		return fullName;
	}

	/// <summary>
	/// Runs MigrateLegacyData with updateSelection true on every graph the initializer returns.
	/// Each graph that needed any step also gets a RebuildLinks call.
	/// </summary>
	public static void MigrateGraphs(Initializer<AiBehaviorTree> initializer)
	{
		List<AiBehaviorTree> graphs = initializer.GetAll();
		for (int i = 0; i < graphs.Count; i++)
		{
			AiBehaviorTree graph = graphs[i];
			graph.MigrateLegacyData(true);
		}
	}

	/// <summary>
	/// Lazily records the current nodes as the first snapshot, so the first undo query has a
	/// baseline state to return to.
	/// </summary>
	private void EnsureUndoState()
	{
		if (undoStates == null)
		{
			SaveUndoState();
		}
	}

	public string GetFolderName(bool useDefault = true)
	{
		return GetFolderName(Name, useDefault);
	}

	public string GetNameWithoutFolder()
	{
		return GetNameWithoutFolder(Name);
	}

	/// <summary>
	/// Cleans each node's child list in place, in two passes. First, a repeated id or an id with no
	/// matching node is removed, and j is stepped back so the element shifted into slot j is still
	/// checked. Second, the surviving children are sorted by angle around the parent's output
	/// position. Example: SubNodeIds [4,7,4,9] where node 9 no longer exists becomes [4,7] before
	/// sorting.
	/// </summary>
	public void RebuildLinks(bool saveUndoState = true, bool updateSelection = true)
	{
		List<int> seenIds = new List<int>();
		for (int i = 0; i < NodeList.Count; i++)
		{
			// The comparer is rebuilt per node and its Origin is set just before the sort. The
			// angles are therefore measured from this node's output position.
			NodeAngleComparer comparer = new NodeAngleComparer();
			comparer.Tree = this;
			AINode node = NodeList[i];
			node.TargetNode.PruneUnusedCategories();
			seenIds.Clear();
			for (int j = 0; j < node.SubNodeIds.Count; j++)
			{
				int subNodeId = node.SubNodeIds[j];
				if (seenIds.Contains(subNodeId))
				{
					node.SubNodeIds.RemoveAt(j);
					j--;
				}
				else
				{
					seenIds.Add(subNodeId);
					if (FindNodeById(subNodeId) == null)
					{
						node.SubNodeIds.RemoveAt(j);
						j--;
					}
				}
			}
			comparer.Origin = node.GetOutputPosition();
			node.SubNodeIds.Sort(comparer.Compare);
		}
		// Version always rises here, even when nothing in the lists changed.
		Version++;
		if (saveUndoState)
		{
			SaveUndoState();
		}
		// The base NotifyChanged runs after the snapshot, so listeners see the rebuilt lists.
		base.NotifyChanged(false, updateSelection);
	}

	/// <summary>
	/// Equality is an ordinal comparison of the full Name, folder included. Node contents are not
	/// compared.
	/// </summary>
	public bool Equals(AiBehaviorTree other)
	{
		if (other != null)
		{
			return Name.Equals(other.Name, StringComparison.Ordinal);
		}
		return false;
	}

	/// <summary>
	/// A linear scan over NodeList, returning the first match or null. RebuildLinks and the
	/// comparer call it for every child id.
	/// </summary>
	public AINode FindNodeById(int nodeId)
	{
		for (int i = 0; i < NodeList.Count; i++)
		{
			AINode node = NodeList[i];
			if (node.NodeId == nodeId)
			{
				return node;
			}
		}
		return null;
	}

	/// <summary>
	/// The id must be assigned before the Add, because NextNodeId reads the node that is currently
	/// last.
	/// </summary>
	public void AddNode(AINode node, bool rebuild = true)
	{
		node.NodeId = NextNodeId();
		NodeList.Add(node);
		if (rebuild)
		{
			RebuildLinks(true, true);
		}
	}

	/// <summary>
	/// Only the node object leaves NodeList. Its id stays in parents' SubNodeIds until RebuildLinks
	/// drops it as dangling, so passing rebuild false leaves those links in place.
	/// </summary>
	public void RemoveNode(AINode node, bool rebuild = true)
	{
		NodeList.Remove(node);
		if (rebuild)
		{
			RebuildLinks(true, true);
		}
	}

	/// <summary>
	/// The root is the first node of type Active in list order. When there is none, an error is
	/// logged and null is returned, and the counting and reachability walks then return early.
	/// </summary>
	public AINode FindRootNode()
	{
		for (int i = 0; i < NodeList.Count; i++)
		{
			AINode node = NodeList[i];
			if (node.Type2 == AINode.NodeType.Active)
			{
				return node;
			}
		}
		Debug.LogError("Unable to get root node for \"" + Name + "\" ai!");
		return null;
	}

	/// <summary>
	/// Clones sourceNode at a new position with a fresh id. With linkToParents, every node that
	/// lists sourceNode as a child is also offered the clone through TryAddSubNode. Example: if
	/// nodes 2 and 5 both point to source 8, the clone is offered to 2 and 5 as a sibling of 8.
	/// </summary>
	public AINode CreateNode(AINode sourceNode, Vector2I position, bool linkToParents = false, bool deepCopy = false, bool rebuild = true)
	{
		AINode node = new AINode(sourceNode, NextNodeId(), position, deepCopy);
		NodeList.Add(node);
		if (linkToParents)
		{
			List<AINode> list = new List<AINode>();
			CollectNodesReferencingId(sourceNode.NodeId, ref list);
			for (int i = 0; i < list.Count; i++)
			{
				AINode parentNode = list[i];
				parentNode.TryAddSubNode(node);
			}
		}
		if (rebuild)
		{
			RebuildLinks(true, true);
		}
		return node;
	}

	/// <summary>
	/// Looks the id up in this graph's storage manager when there is one. Otherwise it asks the
	/// current match for the bot in a player slot. With neither available it returns null.
	/// </summary>
	public AiBehaviorTree FindGraph(int graphId, bool exceptionIfNotExisting = true)
	{
		AiBehaviorTree graph = null;
		if (base.StorageManager != null)
		{
			graph = base.StorageManager.GetObject(graphId, exceptionIfNotExisting) as AiBehaviorTree;
		}
		else if (MatchController2.Instance.CurrentSetup != null)
		{
			Match match = MatchController2.Instance.CurrentSetup;
			// The slot comes from the selected entity's player when an entity is selected, and
			// otherwise from the match's own PlayerSlot.
			int slot = (MatchController2.Instance.SelectedEntity != null) ? MatchController2.Instance.SelectedEntity.Player.GetSlotIndex() : match.PlayerSlot;
			graph = match.FindBot(slot, graphId, exceptionIfNotExisting);
		}
		return graph;
	}

	/// <summary>
	/// Redo is possible while snapshots exist past undoIndex.
	/// </summary>
	public bool CanRedo()
	{
		EnsureUndoState();
		if (!CollectionUtil.IsNullOrEmpty(undoStates) && undoIndex < undoStates.Count - 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves forward one snapshot and copies it into NodeList. It neither bumps Version nor calls
	/// NotifyChanged.
	/// </summary>
	public bool Redo()
	{
		EnsureUndoState();
		if (!CanRedo())
		{
			return false;
		}
		undoIndex++;
		List<AINode> src = undoStates[undoIndex];
		// Fresh AINode objects are built from the snapshot, so later edits to NodeList do not
		// touch the node objects stored in undoStates.
		CopyNodes(src, ref NodeList);
		return true;
	}

	/// <summary>
	/// Undo needs a snapshot before undoIndex. Right after the first save, undoIndex is 0 and undo
	/// is refused.
	/// </summary>
	public bool CanUndo()
	{
		EnsureUndoState();
		if (!CollectionUtil.IsNullOrEmpty(undoStates) && undoIndex > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Steps back one snapshot and copies it into NodeList. As with Redo, there is no RebuildLinks,
	/// Version change or notification here.
	/// </summary>
	public bool UndoAndRestoreNodes()
	{
		EnsureUndoState();
		if (!CanUndo())
		{
			return false;
		}
		undoIndex--;
		List<AINode> src = undoStates[undoIndex];
		CopyNodes(src, ref NodeList);
		return true;
	}

	/// <summary>
	/// Saving after an undo discards the redo branch. The oldest entries are then trimmed to the
	/// configured MaxAIUndoListSize, and the index points at the newest snapshot. Example: 5 states
	/// at index 2 lose entries 3 and 4, gain the new one, and end with 4 states at index 3.
	/// </summary>
	private void SaveUndoState()
	{
		ListUtility.EnsureList(ref undoStates, null);
		while (undoIndex < undoStates.Count - 1)
		{
			undoStates.RemoveAt(undoStates.Count - 1);
		}
		List<AINode> snapshot = null;
		CopyNodes(NodeList, ref snapshot);
		undoStates.Add(snapshot);
		while (undoStates.Count > SharedConfigManager.Instance.AppConfig.MaxAIUndoListSize)
		{
			undoStates.RemoveAt(0);
		}
		undoIndex = undoStates.Count - 1;
	}

	/// <summary>
	/// target is cleared or created through ListUtility.ResetList and then filled with new AINode
	/// instances made by AINode's copy constructor, in source order.
	/// </summary>
	private static void CopyNodes(List<AINode> source, ref List<AINode> target)
	{
		ListUtility.ResetList(ref target, null);
		for (int i = 0; i < source.Count; i++)
		{
			AINode node = source[i];
			AINode item = new AINode(node);
			target.Add(item);
		}
	}

	/// <summary>
	/// Keeps only Active nodes. The index is stepped back after each removal so no element is
	/// skipped. RebuildLinks then strips the root's now-dangling child ids and records an undo
	/// state.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < NodeList.Count; i++)
		{
			if (NodeList[i].Type2 == AINode.NodeType.Active)
			{
				continue;
			}
			NodeList.RemoveAt(i);
			i--;
		}
		RebuildLinks(true, true);
	}

	/// <summary>
	/// The id is one more than the id of the node that is currently last in the list, not the
	/// largest id present. Example: ids [1,2,5] give 6. An empty list gives 1.
	/// </summary>
	public int NextNodeId()
	{
		if (!CollectionUtil.IsNullOrEmpty(NodeList))
		{
			return NodeList[NodeList.Count - 1].NodeId + 1;
		}
		return 1;
	}

	/// <summary>
	/// Graphs without a folder sort before graphs with one. Otherwise the full names are compared
	/// with string.CompareTo, which is culture-sensitive, unlike the ordinal Equals. Example:
	/// "Alpha" sorts before "X/Beta".
	/// </summary>
	public int CompareTo(AiBehaviorTree other)
	{
		string text = this.GetFolderName(false);
		string text2 = other.GetFolderName(false);
		if (StringUtil.IsNullOrEmpty(text) && !StringUtil.IsNullOrEmpty(text2))
		{
			return -1;
		}
		if (!StringUtil.IsNullOrEmpty(text) && StringUtil.IsNullOrEmpty(text2))
		{
			return 1;
		}
		return Name.CompareTo(other.Name);
	}

	/// <summary>
	/// Counts the nodes whose child list contains the id, not the total number of occurrences.
	/// </summary>
	public int CountNodesReferencingId(int nodeId)
	{
		int num = 0;
		for (int i = 0; i < NodeList.Count; i++)
		{
			AINode node = NodeList[i];
			if (node.SubNodeIds.Contains(nodeId))
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// result is reset and then filled with the parents in NodeList order. It may come back empty
	/// but is not left null.
	/// </summary>
	public void CollectNodesReferencingId(int nodeId, ref List<AINode> result)
	{
		ListUtility.ResetList(ref result, null);
		for (int i = 0; i < NodeList.Count; i++)
		{
			AINode node = NodeList[i];
			if (node.SubNodeIds.Contains(nodeId))
			{
				result.Add(node);
			}
		}
	}

	/// <summary>
	/// A breadth-first walk from the root's children that counts Paused and Finished nodes. The
	/// walk only expands the children of Finished and Group nodes. AddRangeUnique keeps each id
	/// queued once, so cycles end, and ids with no node are skipped.
	/// </summary>
	public int CountDependentNodes(AINode node = null)
	{
		AINode rootNode = FindRootNode();
		if (rootNode == null || CollectionUtil.IsNullOrEmpty(rootNode.SubNodeIds))
		{
			return 0;
		}
		ListUtility.ResetList(ref countSearchNodeIds, null);
		countSearchNodeIds.AddRange(rootNode.SubNodeIds);
		int num = 0;
		for (int i = 0; i < countSearchNodeIds.Count; i++)
		{
			int nodeId = countSearchNodeIds[i];
			AINode current = FindNodeById(nodeId);
			if (current != null)
			{
				switch (current.Type2)
				{
				case AINode.NodeType.Paused:
				case AINode.NodeType.Finished:
					num++;
					break;
				}
				switch (current.Type2)
				{
				case AINode.NodeType.Finished:
				case AINode.NodeType.Group:
					if (!CollectionUtil.IsNullOrEmpty(current.SubNodeIds))
					{
						CollectionUtil.AddRangeUnique(countSearchNodeIds, current.SubNodeIds, null);
					}
					break;
				}
			}
		}
		countSearchNodeIds.Clear();
		return num;
	}

	/// <summary>
	/// Queues node ids from the root's children and follows Finished and Group children, the same
	/// walk as the counter. Each Ready node names another graph by ExtraId, and that graph is
	/// searched recursively with maxDepth reduced by one. A false result means the depth limit was
	/// reached somewhere, and it stops the outer loop at once.
	/// </summary>
	public bool CollectReachableGraphs(ref List<AiBehaviorTree> graphs, bool unique = true, int maxDepth = 100)
	{
		// A depth of zero reports failure without touching graphs, which is how the recursion
		// signals that it went too deep.
		if (maxDepth <= 0)
		{
			return false;
		}
		ListUtility.EnsureList(ref graphs, null);
		ListUtility.ResetList(ref graphSearchNodeIds, null);
		AINode rootNode = FindRootNode();
		if (rootNode == null || CollectionUtil.IsNullOrEmpty(rootNode.SubNodeIds))
		{
			return true;
		}
		bool flag = false;
		graphSearchNodeIds.AddRange(rootNode.SubNodeIds);
		for (int i = 0; i < graphSearchNodeIds.Count; i++)
		{
			int nodeId = graphSearchNodeIds[i];
			AINode node = FindNodeById(nodeId);
			if (node == null)
			{
				continue;
			}
			switch (node.Type2)
			{
			case AINode.NodeType.Ready:
				{
					AiBehaviorTree graph = FindGraph(node.ExtraId, false);
					if (graph != null)
					{
						// In unique mode a graph that is already listed is neither added nor
						// searched again, so cyclic references end. In non-unique mode every
						// reference recurses, and only maxDepth bounds the recursion.
						bool added = !unique;
						if (unique)
						{
							added = CollectionUtil.AddUnique(graphs, graph, null);
						}
						else
						{
							graphs.Add(graph);
						}
						if (added && !graph.CollectReachableGraphs(ref graphs, unique, maxDepth - 1))
						{
							flag = true;
						}
					}
					break;
				}
			case AINode.NodeType.Finished:
			case AINode.NodeType.Group:
				if (!CollectionUtil.IsNullOrEmpty(node.SubNodeIds))
				{
					CollectionUtil.AddRangeUnique(graphSearchNodeIds, node.SubNodeIds, null);
				}
				break;
			}
			if (flag)
			{
				break;
			}
		}
		graphSearchNodeIds.Clear();
		return !flag;
	}

	/// <summary>
	/// One pruning pass. Active and Idle nodes are always kept. A Group with no children is
	/// removed, and any other node is removed when no node lists it as a child. Removing a node
	/// also strips its id from any parents, and i is stepped back so the next node is not skipped.
	/// </summary>
	private int RemoveUnlinkedNodes()
	{
		int num = 0;
		for (int i = 0; i < NodeList.Count; i++)
		{
			AINode node = NodeList[i];
			bool remove = false;
			referencingNodes = null;
			switch (node.Type2)
			{
			case AINode.NodeType.Active:
			case AINode.NodeType.Idle:
				continue;
			case AINode.NodeType.Group:
				remove = CollectionUtil.IsNullOrEmpty(node.SubNodeIds);
				break;
			}
			if (!remove)
			{
				CollectNodesReferencingId(node.NodeId, ref referencingNodes);
				remove = CollectionUtil.IsNullOrEmpty(referencingNodes);
			}
			if (remove)
			{
				NodeList.RemoveAt(i);
				// For an empty Group the parent lookup was skipped above, so it is gathered here
				// before the parents' links are cut.
				if (referencingNodes == null)
				{
					CollectNodesReferencingId(node.NodeId, ref referencingNodes);
				}
				for (int j = 0; j < referencingNodes.Count; j++)
				{
					AINode parentNode = referencingNodes[j];
					parentNode.SubNodeIds.Remove(node.NodeId);
				}
				num++;
				i--;
			}
		}
		return num;
	}

	/// <summary>
	/// Repeats passes until one removes nothing. Removing a node can orphan its children or empty a
	/// Group listed earlier. Example: Group G with no parents owns C, and C precedes G in the list.
	/// Pass 1 keeps C and removes G, pass 2 removes C, and pass 3 removes nothing, so the total is
	/// 2.
	/// </summary>
	public int RemoveUnlinkedNodesUntilStable()
	{
		int num = 0;
		int num2 = 1;
		while (num2 > 0)
		{
			num2 = RemoveUnlinkedNodes();
			num += num2;
		}
		return num;
	}

	/// <summary>
	/// Moves the graph into a folder by renaming it to folder plus its bare name. It returns false
	/// without renaming when storage already holds an object with that full name.
	/// </summary>
	public bool TryCreateStorageEntry(string folder)
	{
		string newFileName = JoinPathWithName(folder, GetNameWithoutFolder());
		if (base.StorageManager.GetObject(newFileName, false) != null)
		{
			return false;
		}
		base.Rename(newFileName, true);
		return true;
	}

	/// <summary>
	/// Adds this graph's dependent-node count to the counts of every graph reached through
	/// references, searched in non-unique mode so repeated references count again. int.MaxValue is
	/// returned when the reference depth of 100 is exceeded.
	/// </summary>
	public int CountNodesToRemove()
	{
		int num = CountDependentNodes(null);
		ListUtility.ResetList(ref reachableGraphs, null);
		reachableGraphs.Add(this);
		if (!CollectReachableGraphs(ref reachableGraphs, false, 100))
		{
			return int.MaxValue;
		}
		// Starts at 1 because slot 0 holds this graph, whose count is already in num.
		for (int i = 1; i < reachableGraphs.Count; i++)
		{
			AiBehaviorTree graph = reachableGraphs[i];
			num += graph.CountDependentNodes(null);
		}
		reachableGraphs.Clear();
		return num;
	}

	/// <summary>
	/// Copies the base state and the node list, with nodes rebuilt through CopyNodes.
	/// MigrationVersion is copied too, so the copy does not migrate again. The undo history and
	/// Version are not copied.
	/// </summary>
	public override void CopyFrom(StorableObject source, bool keepIdentity = false)
	{
		base.CopyFrom(source, keepIdentity);
		AiBehaviorTree other = (AiBehaviorTree)source;
		CopyNodes(other.NodeList, ref NodeList);
		MigrationVersion = other.MigrationVersion;
	}

	/// <summary>
	/// Each step checks MigrationVersion against its own threshold and then raises it, so the steps
	/// cascade. A graph at version 7 runs steps 8, 9 and 10 in that order. flag records whether any
	/// step ran, so only changed graphs are rebuilt.
	/// </summary>
	public void MigrateLegacyData(bool updateSelection = true)
	{
		bool flag = false;
		if (MigrationVersion < 1)
		{
			Debug.LogFormat("{0} > Alpha 12 migration...", Name);
			flag = true;
			for (int i = 0; i < NodeList.Count; i++)
			{
				AINode node = NodeList[i];
				bool needsConversion = true;
				bool converted = false;
				// Finished nodes with one of the three legacy group conditions gain a fixed set of
				// target filters. Their condition becomes NJJDANHNDGJ, and AddUnique skips filters
				// that are already present.
				switch (node.Type2)
				{
				case AINode.NodeType.Finished:
					switch (node.Condition2)
					{
					case AINode.ConditionKind.LegacyTargetGroup1:
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Orb
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Pulse
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Trap
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Repair
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Link
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Nova
						}, null);
						node.Condition2 = AINode.ConditionKind.NJJDANHNDGJ;
						converted = true;
						break;
					case AINode.ConditionKind.LegacyTargetGroup2:
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Mark
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Totem
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Salvage
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Trample
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Gather
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Recycle
						}, null);
						node.Condition2 = AINode.ConditionKind.NJJDANHNDGJ;
						converted = true;
						break;
					case AINode.ConditionKind.LegacyTargetGroup3:
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Chain
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Pierce
						}, null);
						CollectionUtil.AddUnique(node.TargetNode.Filters2, new TargetFilter
						{
							FilterKind = TargetSelection.FilterKind.Craft
						}, null);
						node.Condition2 = AINode.ConditionKind.NJJDANHNDGJ;
						converted = true;
						break;
					case AINode.ConditionKind.NJJDANHNDGJ:
					case AINode.ConditionKind.OMCDAKJNALH:
					case AINode.ConditionKind.NBFHIOIBMLE:
					case AINode.ConditionKind.ALHJDFINHEA:
					case AINode.ConditionKind.JJOHBEIGPGJ:
					case AINode.ConditionKind.IMPJPDHLHII:
					case AINode.ConditionKind.FIJBDBCEHIG:
					case AINode.ConditionKind.PHBGOFNEKDB:
					case AINode.ConditionKind.KPEHAPEPKKF:
					case AINode.ConditionKind.HALJKCBIEKF:
					case AINode.ConditionKind.MIKPENIEEAL:
					case AINode.ConditionKind.MILCHEBPDHK:
					case AINode.ConditionKind.DFDJBHNDBFO:
					case AINode.ConditionKind.BOALLDLDPJC:
					case AINode.ConditionKind.NOEGLCBKCFA:
					case AINode.ConditionKind.PEGDDABGINH:
					case AINode.ConditionKind.HHBPIIJMBGH:
					case AINode.ConditionKind.HAPJBELOECP:
					case AINode.ConditionKind.DIEKICLEMBF:
					case AINode.ConditionKind.JICEHHFIJDB:
					case AINode.ConditionKind.MPEIIGMOOGF:
					case AINode.ConditionKind.DBLKCBFDHMO:
					case AINode.ConditionKind.KNBHCIGGDPB:
					case AINode.ConditionKind.DFOLPCAPFOC:
					case AINode.ConditionKind.ANHJAEAKDAM:
					case AINode.ConditionKind.JIPCLBIAMMC:
					case AINode.ConditionKind.IPNEKKKKJMB:
					case AINode.ConditionKind.AJBHAMKINLO:
					case AINode.ConditionKind.ELMLHOAOECE:
					case AINode.ConditionKind.IAKIJADPKEG:
					case AINode.ConditionKind.IDEOLIHEFKJ:
					case AINode.ConditionKind.AFHMAAKAFAJ:
						needsConversion = false;
						break;
					// Conditions without a case are looked up in the game config's
					// TargetFilterConfigs by LinkedCondition. The first match adds its filter and
					// replaces the condition. A node with no match is reported by the error log
					// below and left unchanged.
					default:
						for (int j = 0; j < SharedConfigManager.Instance.GameConfig.TargetFilterConfigs.Length; j++)
						{
							TargetSelection.FilterConfig filterConfig = SharedConfigManager.Instance.GameConfig.TargetFilterConfigs[j];
							if (filterConfig.LinkedCondition == node.Condition2)
							{
								TargetFilter filter = default(TargetFilter);
								filter.FilterKind = filterConfig.TargetFilter;
								CollectionUtil.AddUnique(node.TargetNode.Filters2, filter, null);
								node.Condition2 = AINode.ConditionKind.NJJDANHNDGJ;
								converted = true;
								break;
							}
						}
						break;
					}
					break;
				case AINode.NodeType.Paused:
					break;
				default:
					needsConversion = false;
					break;
				}
				if (!converted && needsConversion)
				{
					Debug.LogErrorFormat("{0} > Could not convert\n{1}", Name, node.ToString());
				}
			}
			Debug.LogFormat("{0} > Alpha 12 migration DONE!", Name);
			MigrationVersion = 1;
		}
		if (MigrationVersion < 2)
		{
			Debug.LogFormat("{0} > Alpha 13 migration...", Name);
			flag = true;
			// ':' is a forbidden name character. When a storage manager exists the name is changed
			// through Rename, and otherwise the field is set directly.
			if (Name.Contains(":"))
			{
				string newName = Name.Replace(":", " ");
				if (base.StorageManager != null)
				{
					base.Rename(newName, true);
				}
				else
				{
					Name = newName;
				}
			}
			for (int k = 0; k < NodeList.Count; k++)
			{
				AINode node2 = NodeList[k];
				// This target-mode check runs before the action remap below. A node that the remap
				// turns into GJNJOJBINJA in this same pass keeps its earlier target mode.
				if (node2.Type2 == AINode.NodeType.Paused && (node2.Action2 == AINode.ActionKind.GJNJOJBINJA || node2.Action2 == AINode.ActionKind.DDHFLHPNPME || node2.Action2 == AINode.ActionKind.OMAKLIAEFFN || node2.Action2 == AINode.ActionKind.CILPKBKIEPG) && (node2.TargetMode == TargetSelection.SelectorKind.Unlimited || node2.TargetMode == TargetSelection.SelectorKind.Self))
				{
					node2.TargetMode = TargetSelection.SelectorKind.Nearest;
				}
				if (node2.Type2 != AINode.NodeType.Paused)
				{
					continue;
				}
				switch (node2.Action2)
				{
				case AINode.ActionKind.LegacyAttack:
					node2.Action2 = AINode.ActionKind.GJNJOJBINJA;
					break;
				case AINode.ActionKind.LegacyDefend:
					node2.Action2 = AINode.ActionKind.Defend;
					break;
				case AINode.ActionKind.LegacyHeal:
					node2.Action2 = AINode.ActionKind.Heal;
					break;
				case AINode.ActionKind.LegacyFlee:
					node2.Action2 = AINode.ActionKind.MICGBJPECDM;
					break;
				case AINode.ActionKind.Melee:
					node2.Action2 = AINode.ActionKind.GJNJOJBINJA;
					break;
				case AINode.ActionKind.Magic:
					node2.Action2 = AINode.ActionKind.GJNJOJBINJA;
					break;
				case AINode.ActionKind.Physical:
					node2.Action2 = AINode.ActionKind.GJNJOJBINJA;
					break;
				case AINode.ActionKind.Elemental:
					node2.Action2 = AINode.ActionKind.GJNJOJBINJA;
					break;
				case AINode.ActionKind.Ice:
					node2.Action2 = AINode.ActionKind.GJNJOJBINJA;
					break;
				}
			}
			Debug.LogFormat("{0} > Alpha 13 migration DONE!", Name);
			MigrationVersion = 2;
		}
		if (MigrationVersion < 3)
		{
			Debug.LogFormat("{0} > Beta 2 migration...", Name);
			flag = true;
			for (int n = 0; n < NodeList.Count; n++)
			{
				AINode node3 = NodeList[n];
				// New filters are gathered in addedFilters and appended after the scan, so the
				// loop over Filters2 never walks the entries it has just added. Each added filter
				// copies the Inverted flag of its source filter.
				ListUtility.ResetList(ref addedFilters, null);
				if (!CollectionUtil.IsNullOrEmpty(node3.TargetNode.Filters2))
				{
					for (int m = 0; m < node3.TargetNode.Filters2.Count; m++)
					{
						TargetFilter filter2 = node3.TargetNode.Filters2[m];
						if (filter2.FilterKind == TargetSelection.FilterKind.Slow)
						{
							addedFilters.Add(new TargetFilter
							{
								FilterKind = TargetSelection.FilterKind.Brew,
								Inverted = filter2.Inverted
							});
						}
						if (filter2.FilterKind == TargetSelection.FilterKind.Silence)
						{
							addedFilters.Add(new TargetFilter
							{
								FilterKind = TargetSelection.FilterKind.Cook,
								Inverted = filter2.Inverted
							});
						}
						if (filter2.FilterKind == TargetSelection.FilterKind.Sleep)
						{
							addedFilters.Add(new TargetFilter
							{
								FilterKind = TargetSelection.FilterKind.Bake,
								Inverted = filter2.Inverted
							});
						}
					}
				}
				if (!CollectionUtil.IsNullOrEmpty(addedFilters))
				{
					node3.TargetNode.Filters2.AddRange(addedFilters);
				}
			}
			Debug.LogFormat("{0} > Beta 2 migration DONE!", Name);
			MigrationVersion = 3;
		}
		if (MigrationVersion < 4)
		{
			Debug.LogFormat("{0} > Beta 2 RC3 migration...", Name);
			flag = true;
			for (int num2 = 0; num2 < NodeList.Count; num2++)
			{
				AINode node4 = NodeList[num2];
				if (CollectionUtil.IsNullOrEmpty(node4.TargetNode.Filters2))
				{
					continue;
				}
				List<TargetFilter> filters = node4.TargetNode.Filters2;
				// The filters are grouped by category first. Then a category is disabled wherever
				// both filters of a listed pair are present in inverted form, for example inverted
				// Slow together with inverted Brew for Defensive.
				if (filterCategoryComparison == null)
				{
					filterCategoryComparison = CompareFilterCategories;
				}
				filters.Sort(filterCategoryComparison);
				if (node4.TargetNode.IsCategoryEnabled(TargetSelection.FilterCategory.Defensive) && node4.TargetNode.Filters2.Contains(new TargetFilter
				{
					FilterKind = TargetSelection.FilterKind.Slow,
					Inverted = true
				}) && node4.TargetNode.Filters2.Contains(new TargetFilter
				{
					FilterKind = TargetSelection.FilterKind.Brew,
					Inverted = true
				}))
				{
					node4.TargetNode.SetCategoryState(TargetSelection.FilterCategory.Defensive, false);
				}
				if (node4.TargetNode.IsCategoryEnabled(TargetSelection.FilterCategory.Support) && node4.TargetNode.Filters2.Contains(new TargetFilter
				{
					FilterKind = TargetSelection.FilterKind.Sleep,
					Inverted = true
				}) && node4.TargetNode.Filters2.Contains(new TargetFilter
				{
					FilterKind = TargetSelection.FilterKind.Bake,
					Inverted = true
				}))
				{
					node4.TargetNode.SetCategoryState(TargetSelection.FilterCategory.Support, false);
				}
				if (node4.TargetNode.IsCategoryEnabled(TargetSelection.FilterCategory.Support) && node4.TargetNode.Filters2.Contains(new TargetFilter
				{
					FilterKind = TargetSelection.FilterKind.Silence,
					Inverted = true
				}) && node4.TargetNode.Filters2.Contains(new TargetFilter
				{
					FilterKind = TargetSelection.FilterKind.Cook,
					Inverted = true
				}))
				{
					node4.TargetNode.SetCategoryState(TargetSelection.FilterCategory.Support, false);
				}
			}
			Debug.LogFormat("{0} > Beta 2 RC3 migration DONE!", Name);
			MigrationVersion = 4;
		}
		// Filters are ordered by the position of their category config in
		// TargetFilterCategoryConfigs, and then by the filter's position within that category.
		// CompareFilterOrder below does the comparison.
		if (MigrationVersion < 5)
		{
			Debug.LogFormat("{0} > Beta 2 RC3 migration...", Name);
			flag = true;
			for (int num3 = 0; num3 < NodeList.Count; num3++)
			{
				AINode node5 = NodeList[num3];
				if (!CollectionUtil.IsNullOrEmpty(node5.TargetNode.Filters2))
				{
					List<TargetFilter> filters2 = node5.TargetNode.Filters2;
					if (filterOrderComparison == null)
					{
						filterOrderComparison = CompareFilterOrder;
					}
					filters2.Sort(filterOrderComparison);
				}
			}
			Debug.LogFormat("{0} > Beta 2.2 migration DONE!", Name);
			MigrationVersion = 5;
		}
		// Finished nodes with a listed condition get the matching general condition and a new
		// Manual TargetSelection. Its CustomValue holds an integer computed from the old
		// condition's enum value, and any previous ConditionNode is replaced.
		if (MigrationVersion < 6)
		{
			Debug.LogFormat("{0} > Beta 2.3 RC2 migration...", Name);
			flag = true;
			for (int num4 = 0; num4 < NodeList.Count; num4++)
			{
				AINode node6 = NodeList[num4];
				if (node6.Type2 != AINode.NodeType.Finished)
				{
					continue;
				}
				int value = 0;
				switch (node6.Condition2)
				{
				case AINode.ConditionKind.OMCDAKJNALH:
				case AINode.ConditionKind.NBFHIOIBMLE:
				case AINode.ConditionKind.ALHJDFINHEA:
				case AINode.ConditionKind.JJOHBEIGPGJ:
				case AINode.ConditionKind.IMPJPDHLHII:
				case AINode.ConditionKind.FIJBDBCEHIG:
				case AINode.ConditionKind.PHBGOFNEKDB:
				case AINode.ConditionKind.KPEHAPEPKKF:
				case AINode.ConditionKind.HALJKCBIEKF:
				case AINode.ConditionKind.MIKPENIEEAL:
				case AINode.ConditionKind.MILCHEBPDHK:
					value = (int)(node6.Condition2 - 67);
					node6.Condition2 = AINode.ConditionKind.MLJLIKIHPCM;
					node6.ConditionNode = new TargetSelection
					{
						TargetType2 = TargetSelection.TargetKind.Manual,
						CustomValue = value.ToString()
					};
					break;
				case AINode.ConditionKind.DFDJBHNDBFO:
				case AINode.ConditionKind.BOALLDLDPJC:
				case AINode.ConditionKind.NOEGLCBKCFA:
				case AINode.ConditionKind.PEGDDABGINH:
				case AINode.ConditionKind.HHBPIIJMBGH:
				case AINode.ConditionKind.HAPJBELOECP:
				case AINode.ConditionKind.DIEKICLEMBF:
				case AINode.ConditionKind.JICEHHFIJDB:
				case AINode.ConditionKind.MPEIIGMOOGF:
				case AINode.ConditionKind.DBLKCBFDHMO:
					value = (int)(node6.Condition2 - 78 + 1);
					node6.Condition2 = AINode.ConditionKind.BOCGNKDCDCC;
					node6.ConditionNode = new TargetSelection
					{
						TargetType2 = TargetSelection.TargetKind.Manual,
						CustomValue = value.ToString()
					};
					break;
				case AINode.ConditionKind.KNBHCIGGDPB:
				case AINode.ConditionKind.DFOLPCAPFOC:
				case AINode.ConditionKind.ANHJAEAKDAM:
				case AINode.ConditionKind.JIPCLBIAMMC:
				case AINode.ConditionKind.IPNEKKKKJMB:
				case AINode.ConditionKind.AJBHAMKINLO:
				case AINode.ConditionKind.ELMLHOAOECE:
				case AINode.ConditionKind.IAKIJADPKEG:
				case AINode.ConditionKind.IDEOLIHEFKJ:
				case AINode.ConditionKind.AFHMAAKAFAJ:
					value = (int)(node6.Condition2 - 88 + 1);
					node6.Condition2 = AINode.ConditionKind.TimerAtLeast;
					node6.ConditionNode = new TargetSelection
					{
						TargetType2 = TargetSelection.TargetKind.Manual,
						CustomValue = value.ToString()
					};
					break;
				// Legacy timer conditions become TimerAtLeast with the number from their case.
				// Example: LegacyTimer60 gives CustomValue "60".
				case AINode.ConditionKind.LegacyTimer240:
				case AINode.ConditionKind.LegacyTimer180:
				case AINode.ConditionKind.LegacyTimer120:
				case AINode.ConditionKind.LegacyTimer60:
				case AINode.ConditionKind.LegacyTimer30:
				case AINode.ConditionKind.LegacyTimer20:
				case AINode.ConditionKind.LegacyTimer10:
					switch (node6.Condition2)
					{
					case AINode.ConditionKind.LegacyTimer240:
						value = 240;
						break;
					case AINode.ConditionKind.LegacyTimer180:
						value = 180;
						break;
					case AINode.ConditionKind.LegacyTimer120:
						value = 120;
						break;
					case AINode.ConditionKind.LegacyTimer60:
						value = 60;
						break;
					case AINode.ConditionKind.LegacyTimer30:
						value = 30;
						break;
					case AINode.ConditionKind.LegacyTimer20:
						value = 20;
						break;
					case AINode.ConditionKind.LegacyTimer10:
						value = 10;
						break;
					}
					node6.Condition2 = AINode.ConditionKind.TimerAtLeast;
					node6.ConditionNode = new TargetSelection
					{
						TargetType2 = TargetSelection.TargetKind.Manual,
						CustomValue = value.ToString()
					};
					break;
				}
			}
			Debug.LogFormat("{0} > Beta 2.3 RC2 migration DONE!", Name);
			MigrationVersion = 6;
		}
		// A targeted Finished node with condition NJJDANHNDGJ is rewritten to BOCGNKDCDCC with "1"
		// when not inverted. When inverted it becomes MLJLIKIHPCM with "0" and its inversion is
		// cleared.
		if (MigrationVersion < 7)
		{
			Debug.LogFormat("{0} > Beta 2.3 RC3 migration...", Name);
			flag = true;
			for (int num5 = 0; num5 < NodeList.Count; num5++)
			{
				AINode node7 = NodeList[num5];
				if (node7.Type2 != AINode.NodeType.Finished)
				{
					continue;
				}
				if (node7.Condition2 == AINode.ConditionKind.NJJDANHNDGJ && node7.TargetNode.TargetType2 != TargetSelection.TargetKind.None)
				{
					if (!node7.InvertCondition)
					{
						node7.Condition2 = AINode.ConditionKind.BOCGNKDCDCC;
						node7.ConditionNode = new TargetSelection
						{
							TargetType2 = TargetSelection.TargetKind.Manual,
							CustomValue = "1"
						};
					}
					else
					{
						node7.Condition2 = AINode.ConditionKind.MLJLIKIHPCM;
						node7.InvertCondition = false;
						node7.ConditionNode = new TargetSelection
						{
							TargetType2 = TargetSelection.TargetKind.Manual,
							CustomValue = "0"
						};
					}
				}
			}
			Debug.LogFormat("{0} > Beta 2.3 RC3 migration DONE!", Name);
			MigrationVersion = 7;
		}
		// Paused nodes that have a target mode and one of the listed actions have their target
		// mode set to None.
		if (MigrationVersion < 8)
		{
			Debug.LogFormat("{0} > Beta 3 RC3 migration...", Name);
			flag = true;
			for (int num6 = 0; num6 < NodeList.Count; num6++)
			{
				AINode node8 = NodeList[num6];
				if (node8.Type2 != AINode.NodeType.Paused || node8.TargetMode == TargetSelection.SelectorKind.None)
				{
					continue;
				}
				switch (node8.Action2)
				{
				case AINode.ActionKind.KEEICPGNBKD:
				case AINode.ActionKind.EFPNILFFKOL:
				case AINode.ActionKind.AJACPBOMKLK:
				case AINode.ActionKind.INPGBNGHICI:
				case AINode.ActionKind.HHNMKEOJGGJ:
				case AINode.ActionKind.KDJIPDGKLIO:
				case AINode.ActionKind.FNBOJHEKBIM:
				case AINode.ActionKind.JOFOMBGLEDG:
				case AINode.ActionKind.MIMFLHDFCLB:
				case AINode.ActionKind.DBABGLJCFAG:
				case AINode.ActionKind.KGGBMANFNEE:
				case AINode.ActionKind.EINCMHJFENC:
				case AINode.ActionKind.EHAMHIBGIIO:
				case AINode.ActionKind.ICIIOCHIEKN:
				case AINode.ActionKind.OKFBMKMHBKE:
				case AINode.ActionKind.GAJEIKHBPCJ:
				case AINode.ActionKind.FAAGENNAOAJ:
				case AINode.ActionKind.LHFAEEAEMKH:
				case AINode.ActionKind.EFAPPJGIAGB:
				case AINode.ActionKind.BCCPNFEPBHK:
				case AINode.ActionKind.BJDPKGPGCAA:
				case AINode.ActionKind.BIGEJCHPBJE:
				case AINode.ActionKind.HMFHJEIIAIA:
				case AINode.ActionKind.KLPLFFOKBCG:
				case AINode.ActionKind.KLJMJPHECNG:
				case AINode.ActionKind.KLIKBANIGCK:
				case AINode.ActionKind.LKGAIGLEOHD:
				case AINode.ActionKind.CJADJNACEBB:
				case AINode.ActionKind.HJGAFEBLDGF:
				case AINode.ActionKind.APIBJEJKNFP:
					node8.TargetMode = TargetSelection.SelectorKind.None;
					break;
				}
			}
			Debug.LogFormat("{0} > Beta 3 RC3 migration DONE!", Name);
			MigrationVersion = 8;
		}
		// An inverted Finished condition is replaced by its counterpart and the inversion flag is
		// cleared. TimerAtLeast and TimerLessThan swap, BOCGNKDCDCC and GGEGLMIAJJM swap, and
		// MLJLIKIHPCM and NJJDANHNDGJ map one way. Any other inverted condition keeps its flag.
		if (MigrationVersion < 9)
		{
			Debug.LogFormat("{0} > Beta 4 RC3 migration...", Name);
			flag = true;
			for (int num7 = 0; num7 < NodeList.Count; num7++)
			{
				AINode node9 = NodeList[num7];
				if (node9.Type2 != AINode.NodeType.Finished || !node9.InvertCondition)
				{
					continue;
				}
				switch (node9.Condition2)
				{
				default:
					if (node9.Condition2 == AINode.ConditionKind.NJJDANHNDGJ)
					{
						node9.Condition2 = AINode.ConditionKind.JOMFDECMDDB;
						node9.InvertCondition = false;
					}
					break;
				case AINode.ConditionKind.MLJLIKIHPCM:
					node9.Condition2 = AINode.ConditionKind.LAEHJMHNELJ;
					node9.InvertCondition = false;
					break;
				case AINode.ConditionKind.BOCGNKDCDCC:
					node9.Condition2 = AINode.ConditionKind.GGEGLMIAJJM;
					node9.InvertCondition = false;
					break;
				case AINode.ConditionKind.TimerAtLeast:
					node9.Condition2 = AINode.ConditionKind.TimerLessThan;
					node9.InvertCondition = false;
					break;
				case AINode.ConditionKind.TimerLessThan:
					node9.Condition2 = AINode.ConditionKind.TimerAtLeast;
					node9.InvertCondition = false;
					break;
				case AINode.ConditionKind.GGEGLMIAJJM:
					node9.Condition2 = AINode.ConditionKind.BOCGNKDCDCC;
					node9.InvertCondition = false;
					break;
				}
			}
			Debug.LogFormat("{0} > Beta 4 RC3 migration DONE!", Name);
			MigrationVersion = 9;
		}
		if (MigrationVersion < 10)
		{
			Debug.LogFormat("{0} > Beta 4 RC11 migration...", Name);
			flag = true;
			for (int num8 = 0; num8 < NodeList.Count; num8++)
			{
				AINode node10 = NodeList[num8];
				node10.TargetNode.PruneUnusedCategories();
			}
			Debug.LogFormat("{0} > Beta 4 RC11 migration DONE!", Name);
			MigrationVersion = 10;
		}
		// RebuildLinks always saves an undo state here. updateSelection is passed through to its
		// notification.
		if (flag)
		{
			RebuildLinks(true, updateSelection);
		}
	}

	/// <summary>
	/// Orders two filters by the Category of their category configs, using that value's own
	/// CompareTo.
	/// </summary>
	private static int CompareFilterCategories(TargetFilter first, TargetFilter second)
	{
		TargetSelection.FilterCategoryConfig filterCategoryConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(first.FilterKind);
		TargetSelection.FilterCategoryConfig filterCategoryConfig2 = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(second.FilterKind);
		return filterCategoryConfig.Category.CompareTo(filterCategoryConfig2.Category);
	}

	/// <summary>
	/// Orders two filters by their category config's index in the game config's category list. A
	/// tie is broken by each filter's index in its config's Filters list.
	/// </summary>
	private static int CompareFilterOrder(TargetFilter first, TargetFilter second)
	{
		TargetSelection.FilterCategoryConfig firstConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(first.FilterKind);
		TargetSelection.FilterCategoryConfig secondConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(second.FilterKind);
		int num = CollectionUtil.IndexOf(SharedConfigManager.Instance.GameConfig.TargetFilterCategoryConfigs, firstConfig);
		int num2 = CollectionUtil.IndexOf(SharedConfigManager.Instance.GameConfig.TargetFilterCategoryConfigs, secondConfig);
		int num3 = num.CompareTo(num2);
		if (num3 != 0)
		{
			return num3;
		}
		int num4 = CollectionUtil.IndexOf(firstConfig.Filters, first.FilterKind);
		int num5 = CollectionUtil.IndexOf(secondConfig.Filters, second.FilterKind);
		return num4.CompareTo(num5);
	}

	/// <summary>
	/// Sorts child ids by the angle of each child's input position around Origin. Vector2.Angle
	/// gives 0 to 180 from +y, and points with x greater than Origin are mapped to 360 minus that
	/// angle. As a result, +y gives 0, the -x side 90, -y 180 and the +x side 270, and ascending
	/// order sweeps through them in that sequence.
	/// </summary>
	private sealed class NodeAngleComparer
	{
		internal Vector2I Origin;

		internal AiBehaviorTree Tree;

		internal int Compare(int firstId, int secondId)
		{
			AINode firstNode = Tree.FindNodeById(firstId);
			AINode secondNode = Tree.FindNodeById(secondId);
			Vector2I firstPosition = firstNode.GetInputPosition();
			Vector2I secondPosition = secondNode.GetInputPosition();
			float firstAngle = Vector2.Angle(Vector2.up, Vector2I.Subtract(firstPosition, Origin).ToVector2(1000));
			if (firstPosition.x > Origin.x)
			{
				firstAngle = 360f - firstAngle;
			}
			float secondAngle = Vector2.Angle(Vector2.up, Vector2I.Subtract(secondPosition, Origin).ToVector2(1000));
			if (secondPosition.x > Origin.x)
			{
				secondAngle = 360f - secondAngle;
			}
			// Children at equal angles are ordered by x, with the larger x placed later.
			if (firstAngle != secondAngle)
			{
				return (firstAngle < secondAngle) ? (-1) : 1;
			}
			return (firstPosition.x >= secondPosition.x) ? 1 : (-1);
		}
	}



	/// <summary>
	/// These members forward to the methods above and add no logic of their own.
	/// </summary>
	public string GetName() { return GetNameWithoutFolder(); }

	public string GetDisplayName() { return GetNameWithoutFolder(); }

	public string GetNameKey() { return GetNameWithoutFolder(); }

	public string GetNameForStorage() { return Name; }

	public string GetGroupKey(bool useDefault = true) { return GetFolderName(useDefault); }

	public string GetFolderKey(bool useDefault = true) { return GetFolderName(useDefault); }

	public AiBehaviorTree FindSubTree(int graphId, bool exceptionIfNotExisting = true) { return FindGraph(graphId, exceptionIfNotExisting); }

	public AiBehaviorTree GetReferencedAI(int graphId, bool exceptionIfNotExisting = true) { return FindGraph(graphId, exceptionIfNotExisting); }

	public int CountReachableNodes(AINode node = null) { return CountDependentNodes(node); }

	public bool UndoAndKeepNodes() { return UndoAndRestoreNodes(); }

	public bool RedoAndKeepNodes() { return Redo(); }
}
