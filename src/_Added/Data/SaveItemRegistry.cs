using System.Collections.Generic;

// The tournaments, as the server last listed them (kept in PlayerPrefs).
public class SaveItemRegistry : KeyedStore<SaveItem>
{
	public static SaveItemRegistry Instance { get; private set; }

	public SaveItemRegistry()
	{
		Instance = this;
	}

	public static SaveItemRegistry GetInstanceB() { return Instance; }

	// Takes the server's list: updates the known tournaments (keeping whether they were seen), adds the new ones and drops the ones no longer listed.
	public void MergeRecords(MatchResultReporter.EntryListA[] records)
	{
		List<SaveItem> kept = new List<SaveItem>();
		for (int i = 0; records != null && i < records.Length; i++)
		{
			MatchResultReporter.EntryListA record = records[i];
			SaveItem item = FindById(record.Id, false);
			if (item == null)
			{
				item = new SaveItem();
				item.ID = record.Id;
				Add(item, false, false, false, -1);
			}
			item.Name = record.Name;
			item.State = record.Slot;
			item.IsReady = record.IsReady;
			kept.Add(item);
		}
		List<SaveItem> all = GetAll();
		for (int i = all.Count - 1; i >= 0; i--)
		{
			if (!kept.Contains(all[i]))
			{
				Remove(all[i], false, false);
			}
		}
		Save();
	}
}
