using System;
using Newtonsoft.Json;

namespace ColorPalette
{
	// An object kept in a repository (Initializer<T>): unique ID, name, copy and JSON.
	[Serializable]
	public class StorableObject
	{
		[JsonProperty("I")]
		public int ID;
		[JsonProperty("N")]
		public string Name;

		[JsonIgnore]
		public ChapterDataSource StorageManager { get; internal set; }

		public StorableObject()
		{
		}

		public StorableObject(string name)
		{
			Name = name;
		}

		// Copies the fields of source; the ID and the name only when copyIdentity is set.
		public virtual void CopyFromStored(StorableObject source, bool copyIdentity = false)
		{
			if (copyIdentity)
			{
				ID = source.ID;
				Name = source.Name;
			}
		}

		public virtual void CopyFrom(StorableObject source, bool copyIdentity = false) { CopyFromStored(source, copyIdentity); }
		public virtual void CopyFromAlt(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void CopyFromDefault(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void ApplyFromStored(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void SyncFromStored(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void LoadFromStored(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void TransferFromStored(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void MirrorFromStored(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void DuplicateFromStored(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void ImportFromStored(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void ReplaceFromStored(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void CopyLevelFrom(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void LoadLevelFrom(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void RestoreLevelFrom(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void CopyFromTutorialC(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }
		public virtual void CopyFromTutorialD(StorableObject source, bool copyIdentity = false) { CopyFrom(source, copyIdentity); }

		// A copy with the same ID and name, added to the given repository.
		public T Clone<T>(Initializer<T> storage, bool save = true, bool notify = true) where T : StorableObject, new()
		{
			T copy = new T();
			copy.CopyFrom(this, true);
			storage.Add(copy, save, true, notify, -1);
			return copy;
		}

		// A copy under a new name (and a new ID) in this object's repository.
		public StorableObject Duplicate(string newName, bool save = true)
		{
			StorableObject copy = (StorableObject)Activator.CreateInstance(GetType());
			copy.CopyFrom(this, false);
			copy.Name = newName;
			if (StorageManager != null)
			{
				StorageManager.AddObject(copy, save);
			}
			return copy;
		}

		public void Rename(string newName, bool save = true)
		{
			Name = newName;
			if (save)
			{
				SaveWithNodes(false, true);
			}
		}

		public void SetName(string newName, bool save = true) { Rename(newName, save); }

		// The object changed: writes its repository (as SaveWithNodes)
		public void NotifyChanged(bool forceSave = false, bool notify = true)
		{
			SaveWithNodes(forceSave, notify);
		}

		// Writes the repository this object belongs to.
		public virtual void SaveWithNodes(bool forceSave = false, bool notify = true)
		{
			if (StorageManager != null)
			{
				StorageManager.SaveObject(this, forceSave);
			}
		}

		public void Delete(bool save = true, bool notify = true)
		{
			if (StorageManager != null)
			{
				StorageManager.RemoveObject(this, save, notify);
			}
			else
			{
				DeleteNodeConfigs();
			}
		}

		// Called when the object leaves its repository: subclasses drop what they keep beside it.
		public virtual void DeleteNodeConfigs()
		{
		}

		public override string ToString()
		{
			return string.Format("{0} #{1} {2}", GetType().Name, ID, Name);
		}
	}
}
