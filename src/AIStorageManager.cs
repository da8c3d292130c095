/*
 * Imports batches of behavior trees into this store. Each incoming tree is matched by its
 * folder-prefixed, optionally translated name: a match is overwritten in place and keeps its ID,
 * and an unmatched tree is added as a new copy. A second pass then rewrites the tree IDs held by
 * Ready nodes to the stored IDs, and the folder browser, if one is resolved, is reloaded. The
 * constructor sets the static Instance that the accessors return, and an empty store imports the
 * editor session's trees on start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug=UnityEngine.Debug;

public class AIStorageManager : ObjectManagerBase<AiBehaviorTree>
{   
	protected override void RegisterConverters()
	{
		base.RegisterConverters();
		base.SerializerSettings.Converters.Add(new AiNodeConverter());
		base.SerializerSettings.Converters.Add(new AiTreeConverter());
	}
	
	/// <summary>
	/// Maps each incoming tree's own ID to the ID it has in this store after the import; it is
	/// cleared at the start of every ImportAIs call.
	/// </summary>
	private Dictionary<int, int> importedIdMap;
	
	private List<AiBehaviorTree> importedAIs;
	
	[SerializeField]
	[Header("AIs Import")]
	private string aisImportSerial;
	
	[SerializeField]
	private string aisImportFolder;
	
	[EditorButton("ImportAIsFromSerial", "ImportAIsFromSerial", true)]
	public bool ImportAIsFromSerial;
	
	[ContextMenu("AssertAIsMigrationsDone")]
	public void AssertAIsMigrationsDone()
	{
		Debug.LogFormat("{0} > AssertAIsMigrationsDone: Migrating AIs...", new object[]
		{
			base.name
		});
		AiBehaviorTree.MigrateGraphs(this);
		Debug.LogFormat("{0} > AssertAIsMigrationsDone: DONE!", new object[]
		{
			base.name
		});
	}
	
	public void ImportAIs(IList<AiBehaviorTree> ais, string folder = null, string localizationCategory = null)
	{
		// Records the phase reached (1 reset, 2 copy, 3 remap, 4 browser refresh) so that a
		// NullReferenceException can be rethrown with the failing step.
		int num = 1;
		try
		{
			ListUtility.ResetOrCreate<int, int>(ref this.importedIdMap, null);
			ListUtility.ResetOrCreate<AiBehaviorTree>(ref this.importedAIs, null);
			num++;
			for (int i = 0; i < ais.Count; i++)
			{
				AiBehaviorTree source = ais[i];
				source.MigrateLegacyData(true);
				int iD = source.ID;
				int num2 = -1;
				string text = source.Name;
				bool flag = !StringUtil.IsNullOrEmpty(localizationCategory);
				if (flag)
				{
					// Translation happens before the folder is joined, so the store lookup uses
					// the translated name under that folder.
					text = LanguageManager.Instance.Translate(localizationCategory, text, new string[0]);
				}
				text = AiBehaviorTree.JoinPathWithName(folder, text);
				AiBehaviorTree existing = this.FindByName(text, false);
				bool flag2 = existing != null;
				if (flag2)
				{
					existing.CopyFromStored(source, false);
					num2 = existing.ID;
					this.importedAIs.Add(existing);
				}
				else
				{
					AiBehaviorTree created = new AiBehaviorTree(source)
					{
						Name = text
					};
					this.AddItem(created, true, true, true, -1);
					num2 = created.ID;
					this.importedAIs.Add(created);
				}
				// Two incoming trees with the same source ID make Add throw, and that exception is
				// not caught by the handler below.
				this.importedIdMap.Add(iD, num2);
			}
			num++;
			for (int j = 0; j < this.importedAIs.Count; j++)
			{
				AiBehaviorTree tree = this.importedAIs[j];
				bool flag3 = false;
				for (int k = 0; k < tree.NodeList.Count; k++)
				{
					AINode node = tree.NodeList[k];
					// Only Ready nodes are treated as holding another tree's ID in ExtraId.
					bool flag4 = node.Type2 != AINode.NodeType.Ready;
					if (!flag4)
					{
						int referencedId = node.ExtraId;
						// TryGetValue writes straight into node.ExtraId, so a source ID of 7
						// mapped to 12 becomes 12, while an unknown ID is overwritten with 0; that
						// is why referencedId keeps the old value for the log.
						bool flag5 = !this.importedIdMap.TryGetValue(node.ExtraId, out node.ExtraId);
						if (flag5)
						{
							Debug.LogErrorFormat("Error while importing AIs: unknown #{0} AI", new object[]
							{
								referencedId
							});
						}
						else
						{
							flag3 = true;
						}
					}
				}
				bool flag6 = flag3;
				if (flag6)
				{
					// Links are rebuilt only for trees in which at least one reference was
					// remapped.
					tree.RebuildLinks(true, true);
				}
			}
			num++;
			FolderBrowser folderBrowser = ServiceLocator2.GetInstance().Resolve<FolderBrowser>();
			bool flag7 = folderBrowser != null;
			if (flag7)
			{
				folderBrowser.ReloadItemsPruned(true);
			}
		}
		catch (NullReferenceException innerException)
		{
			throw new NullReferenceException(string.Format("PlayerAIStorageManager.ImportAIs > importAIs={0} folder={1} localizationCategory={2} step={3}", new object[]
			{
				ais == null ? 0 : ais.Count,
				folder,
				localizationCategory,
				num
			}), innerException);
		}
	}
	
	public static AIStorageManager Instance
	{
		get;
		private set;
	}
	
	public void ImportFromSerialDefault()
	{
		List<AiBehaviorTree> list = null;
		bool flag = !StringUtil.IsNullOrEmpty(aisImportSerial);
		if (flag)
		{
			base.Deserialize<List<AiBehaviorTree>>(aisImportSerial, ref list);
		}
		this.ImportAIs(list, aisImportFolder, null);
	}
	
	public AIStorageManager()
	{
		AIStorageManager.Instance = this;
	}
	
	public void ImportAIEditorAIs()
	{
		List<AiBehaviorTree> items = SessionManager.Instance.GetItems();
		this.ImportAIs(items, null, "AIEditor/AI");
	}
	
	public void OpenEditorPanel()
	{
		base.SetVisible(false);
		this.ImportAIEditorAIs();
		base.SetVisible(true);
	}
	
	protected override void CheckSettingsOnStart()
	{
		base.CheckSettingsOnStart();
		// When the store holds no trees at startup, it is filled from the editor session's trees
		// under the "AIEditor/AI" localization category.
		bool flag = base.GetItemCount() < 1;
		if (flag)
		{
			this.OpenEditorPanel();
		}
	}

	public static AIStorageManager FetchInstance() { return Instance; }

	public static AIStorageManager GetInstanceAlt() { return Instance; }

	public static AIStorageManager GetInstanceOther() { return Instance; }

	public void LogTimeAndDuplicate() { AssertAIsMigrationsDone(); }

	public void LogTutorial() { AssertAIsMigrationsDone(); }

	public void ReportStartAndDefeat() { AssertAIsMigrationsDone(); }
}
