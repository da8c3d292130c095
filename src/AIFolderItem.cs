using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Folder row in the AI editor, keyed by the folder name string and showing its AiBehaviorTree
/// entries in an AINodeList; the rename, duplicate and delete buttons open dialogs whose callbacks
/// work on every AI grouped under GetKey() and then reload the FolderBrowser panel.
/// </summary>
public class AIFolderItem : BaseFolderItem<string, AiBehaviorTree>
{
	[SerializeField]
	private TextLabel label;

	[SerializeField]
	private AINodeList aiList;

	/// <summary>
	/// Filled through a ref call to MatchResultReporter each time a confirm callback runs, then
	/// indexed by GetKey(), so the Dictionary indexer throws KeyNotFoundException if this folder's
	/// key is not among the groups.
	/// </summary>
	private Dictionary<string, List<AiBehaviorTree>> aisByFolder;

	public override ListViewBase<AiBehaviorTree> GetItemSource()
	{
		return aiList;
	}

	/// <summary>
	/// The base call runs first so that GetKey() already returns the new key when the label is set
	/// and RefreshItems repopulates the list.
	/// </summary>
	public override void SetFolderData(string key, int index)
	{
		base.SetFolderData(key, index);
		label.SetText(GetKey());
		RefreshItems();
	}

	public void OnDuplicateButtonClick()
	{
		// The current key is both the default text and the single entry of the list passed next to
		// the "already used" message; confirming hands the typed name to
		// OnDuplicateFolderNameConfirmed.
		DialogManager.GetInstance().Show("AIEditor", "DuplicateFolderNameInput", null, null, GetKey(), 0, 20, OnDuplicateFolderNameConfirmed, null, new List<string>
		{
			GetKey()
		}, LanguageManager.Instance.GetText("AIEditor", "AIFolderNameAlreadyUsedError_Message", new string[0]), "'\"<>/\\:", null, null, null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.Standard, null, null, null);
	}

	public void DetachAI(AiBehaviorTree ai)
	{
		aiList.RemoveItem(ai, null);
	}

	public void OnDeleteButtonClick()
	{
		// The Yes_No dialog gets OnDeleteFolderConfirmed as its callback, so nothing is deleted
		// until the user confirms.
		DialogService.GetInstance().Show("AIEditor", "DeleteFolderDisclaimer", GetKey(), null, OnDeleteFolderConfirmed, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Yes_No);
	}

	/// <summary>
	/// Every CacheAiList variant calls base.CacheAiListAll (not this override) and searches
	/// children only when the serialized aiList is unset; OnStart, OnBind and CacheAiListAll also
	/// search inactive children, the others only active ones.
	/// </summary>
	public override void CacheAiListOnAwake()
	{
		base.CacheAiListAll();
		if (aiList == null)
		{
			aiList = GetComponentInChildren<AINodeList>(includeInactive: false);
		}
	}

	public override void CacheAiListOnReset()
	{
		base.CacheAiListAll();
		if (aiList == null)
		{
			aiList = GetComponentInChildren<AINodeList>(includeInactive: false);
		}
	}

	/// <summary>
	/// Same body as SetFolderData but calls base.SetFolderData directly, so the override's label
	/// and refresh steps run once, not twice.
	/// </summary>
	public override void ShowFolderData(string key, int index)
	{
		base.SetFolderData(key, index);
		label.SetText(GetKey());
		RefreshItems();
	}

	private void OnRenameFolderNameConfirmed(string newName)
	{
		// Nothing happens when the new name equals this object's Unity name (base.name).
		if (!(newName == base.name))
		{
			AIEditorScreen editorScreen = ServiceLocator.GetInstance().GetScreen<AIEditorScreen>();
			// Captured before any entry moves, because afterwards the open AI's folder may no
			// longer equal GetKey() and it could not be recognized for reopening.
			bool flag = editorScreen.CurrentAI != null && editorScreen.CurrentAI.GetFolderName(true) == GetKey();
			// Regrouped here so the lookup below sees storage as it is now, not as it was when the
			// row was built.
			MatchResultReporter.Instance.GroupEntriesByKeySorted(ref aisByFolder, true, null);
			List<AiBehaviorTree> list = aisByFolder[GetKey()];
			for (int i = 0; i < list.Count; i++)
			{
				AiBehaviorTree ai = list[i];
				// A failed TryCreateStorageEntry only shows a dialog naming the AI and the new
				// folder; the loop goes on, so some AIs may move while others stay.
				if (!ai.TryCreateStorageEntry(newName))
				{
					DialogService.GetInstance().Show("AIEditor", "RenameFolder_DuplicateAINameError", null, ListUtility.MakeArray(ai.GetName(), newName), null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Info);
				}
			}
			FolderBrowser folderBrowser = ServiceLocator2.GetInstance().GetPanel<FolderBrowser>();
			folderBrowser.ReloadItemsPruned(true);
			if (flag)
			{
				// Reopens the AI after FolderBrowser has reloaded, so the editor reflects its new
				// folder.
				editorScreen.OpenAI(editorScreen.CurrentAI, true, true, null);
			}
		}
	}

	public override void CacheAiListOnLoad()
	{
		base.CacheAiListAll();
		if (aiList == null)
		{
			aiList = GetComponentInChildren<AINodeList>(includeInactive: false);
		}
	}

	public void DropAI(AiBehaviorTree ai)
	{
		aiList.RemoveItem(ai, null);
	}

	public void RequestAddAI()
	{
		AIEditorScreen editorScreen = ServiceLocator.GetInstance().GetScreen<AIEditorScreen>();
		editorScreen.PromptNewAIName(GetKey());
	}

	private void OnDemoFolderNameConfirmed(string newName)
	{
		// Maps each original AI ID to its copy's ID; for example, originals 5 and 8 copied as 12
		// and 13 give {5→12, 8→13}.
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		List<AiBehaviorTree> list = new List<AiBehaviorTree>();
		MatchResultReporter.GetInstance().GroupEntriesByKey(ref aisByFolder, true, null);
		List<AiBehaviorTree> list2 = aisByFolder[GetKey()];
		for (int i = 0; i < list2.Count; i++)
		{
			AiBehaviorTree ai = list2[i];
			string text = AiBehaviorTree.JoinPathWithName(newName, ai.GetName());
			// An AI whose target path already exists is skipped with a warning and never enters
			// the map, so nodes pointing at it keep the original ID.
			if (MatchResultReporter.Instance.FindEntryByName(text) != null)
			{
				DialogService.GetInstance().Show("QuitDataSyncError", "GM_CPV", null, ListUtility.MakeArray(ai.GetName(), newName), null, null, true, null, TextAnchor.LowerLeft, false, DialogService.DialogStyle.Warning);
				continue;
			}
			AiBehaviorTree copy = ai.Duplicate(text, false) as AiBehaviorTree;
			dictionary.Add(ai.ID, copy.ID);
			list.Add(copy);
		}
		for (int j = 0; j < list.Count; j++)
		{
			AiBehaviorTree copiedAi = list[j];
			bool flag = false;
			for (int k = 0; k < copiedAi.NodeList.Count; k++)
			{
				AINode node = copiedAi.NodeList[k];
				// Only Paused nodes are remapped here (the duplicate path uses Ready); with the
				// map above, ExtraId 8 becomes 13, while an ExtraId of 3, outside the folder,
				// stays 3.
				if (node.Type2 != AINode.NodeType.Paused)
				{
					continue;
				}
				int value = -1;
				if (dictionary.TryGetValue(node.ExtraId, out value))
				{
					node.ExtraId = value;
					flag = true;
				}
			}
			if (flag)
			{
				// Links are rebuilt only for copies in which at least one ExtraId changed.
				copiedAi.RebuildLinks(true, false);
			}
		}
		FolderBrowser folderBrowser = ServiceLocator2.GetInstance().GetPanel<FolderBrowser>();
		folderBrowser.ReloadItemsCascadeDown(false);
	}

	public void ShowRenameInput()
	{
		DialogManager.GetInstance().Show("Neutralized", "Death", null, null, GetKey(), 1, -59, OnRenameFolderNameConfirmed, null, null, null, "Sniper", null, null, null, InputField.LineType.MultiLineSubmit, 233f, 1563f, InputField.ContentType.Standard, null, null, null);
	}

	public override void CacheAiListOnStart()
	{
		base.CacheAiListAll();
		if (aiList == null)
		{
			aiList = GetComponentInChildren<AINodeList>(includeInactive: true);
		}
	}

	public override void CacheAiListOnBind()
	{
		base.CacheAiListAll();
		if (aiList == null)
		{
			aiList = GetComponentInChildren<AINodeList>(includeInactive: true);
		}
	}

	/// <summary>
	/// Differs from AppendAiItems only in the final SetItems argument, false here and true there.
	/// </summary>
	public void SetAiItems(List<AiBehaviorTree> ais)
	{
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(ais, null, false);
	}

	private void OnDeleteFolderConfirmed()
	{
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref aisByFolder, true, null);
		// With one folder group or none, deletion is refused, so at least one folder always
		// remains.
		if (aisByFolder.Count <= 1)
		{
			DialogService.GetInstance().Show("AIEditor", "DeleteLastFolderError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Info);
			return;
		}
		List<AiBehaviorTree> list = aisByFolder[GetKey()];
		for (int i = 0; i < list.Count; i++)
		{
			AiBehaviorTree ai = list[i];
			// Every AI in the folder is deleted before the editor checks the current AI and before
			// the browser reloads.
			ai.Delete(true, true);
		}
		AIEditorScreen editorScreen = ServiceLocator.GetInstance().GetScreen<AIEditorScreen>();
		// If the AI open in the editor belonged to this folder, the first stored AI is opened in
		// its place.
		if (editorScreen.CurrentAI.GetFolderName(true) == GetKey())
		{
			editorScreen.OpenFirstStoredAI();
		}
		FolderBrowser folderBrowser = ServiceLocator2.GetInstance().GetPanel<FolderBrowser>();
		folderBrowser.ReloadItemsPruned(true);
	}

	public void ReleaseAI(AiBehaviorTree ai)
	{
		aiList.RemoveItem(ai, null);
	}

	public void ShowInvalidMatchError()
	{
		DialogService.GetInstance().Show("matchMode", "InvalidMatchIDError", GetKey(), null, null, null, true, null, TextAnchor.MiddleRight, true, DialogService.DialogStyle.None);
	}

	public override void CacheAiListOnEnable()
	{
		base.CacheAiListAll();
		if (aiList == null)
		{
			aiList = GetComponentInChildren<AINodeList>(includeInactive: false);
		}
	}

	public void OpenAddAIPanel()
	{
		AIEditorScreen editorScreen = ServiceLocator.GetInstance().GetScreen<AIEditorScreen>();
		editorScreen.PromptNewAIName(GetKey());
	}

	/// <summary>
	/// Returns the same aiList instance as GetItemSource; no copy is made.
	/// </summary>
	public override ListViewBase<AiBehaviorTree> GetItemSourceCopy()
	{
		return aiList;
	}

	public void AppendAiItems(List<AiBehaviorTree> ais)
	{
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(ais, null, true);
	}

	public void OnAddAIButtonClick()
	{
		AIEditorScreen editorScreen = ServiceLocator.GetInstance().GetScreen<AIEditorScreen>();
		editorScreen.PromptNewAIName(GetKey());
	}

	public override void CacheAiListAll()
	{
		base.CacheAiListAll();
		if (aiList == null)
		{
			aiList = GetComponentInChildren<AINodeList>(includeInactive: true);
		}
	}

	public void OnRenameButtonClick()
	{
		DialogManager.GetInstance().Show("AIEditor", "RenameFolderNameInput", null, null, GetKey(), 0, 20, OnRenameFolderNameConfirmed, null, null, null, "'\"<>/\\:", null, null, null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.Standard, null, null, null);
	}

	public void EjectAI(AiBehaviorTree ai)
	{
		aiList.SelectItem(ai, null);
	}

	private void OnDuplicateFolderNameConfirmed(string newName)
	{
		// Same two passes as OnDemoFolderNameConfirmed: copy each AI into newName, recording
		// old→new IDs, then point Ready nodes at the copies.
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		List<AiBehaviorTree> list = new List<AiBehaviorTree>();
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref aisByFolder, true, null);
		List<AiBehaviorTree> list2 = aisByFolder[GetKey()];
		for (int i = 0; i < list2.Count; i++)
		{
			AiBehaviorTree ai = list2[i];
			string text = AiBehaviorTree.JoinPathWithName(newName, ai.GetName());
			if (MatchResultReporter.Instance.FindEntryByName(text) != null)
			{
				DialogService.GetInstance().Show("AIEditor", "DuplicateFolder_DuplicateAINameError", null, ListUtility.MakeArray(ai.GetName(), newName), null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Info);
				continue;
			}
			// A copy is added to the map only after Duplicate succeeds, so every ID in the map has
			// a matching copy in list.
			AiBehaviorTree copy = ai.Duplicate(text, true) as AiBehaviorTree;
			dictionary.Add(ai.ID, copy.ID);
			list.Add(copy);
		}
		for (int j = 0; j < list.Count; j++)
		{
			AiBehaviorTree copiedAi = list[j];
			bool flag = false;
			for (int k = 0; k < copiedAi.NodeList.Count; k++)
			{
				AINode node = copiedAi.NodeList[k];
				if (node.Type2 != AINode.NodeType.Ready)
				{
					continue;
				}
				int value = -1;
				// TryGetValue leaves ExtraId unchanged for IDs not in the map, such as AIs outside
				// this folder or ones skipped because of a name clash.
				if (dictionary.TryGetValue(node.ExtraId, out value))
				{
					node.ExtraId = value;
					flag = true;
				}
			}
			if (flag)
			{
				copiedAi.RebuildLinks(true, true);
			}
		}
		FolderBrowser folderBrowser = ServiceLocator2.GetInstance().GetPanel<FolderBrowser>();
		// The browser reloads once, after all copies exist and their links are rebuilt, so the new
		// folder appears complete.
		folderBrowser.ReloadItemsPruned(true);
	}

	public override void CacheAiListInactive()
	{
		base.CacheAiListAll();
		if (aiList == null)
		{
			aiList = GetComponentInChildren<AINodeList>(includeInactive: false);
		}
	}

	public void ShowDemoFolderDialog()
	{
		DialogManager.GetInstance().Show("-", "{0}_demo", null, null, GetKey(), 0, -88, OnDemoFolderNameConfirmed, null, new List<string>
		{
			GetKey()
		}, LanguageManager.Instance.GetText("gcv", "GameScreen.Update > step={0}", new string[1]), "CustomValueInput", null, null, null, InputField.LineType.SingleLine, 161f, 1400f, InputField.ContentType.Standard, null, null, null);
	}
}
