using System.Collections;

// The untyped view of a repository (Initializer<T>): what a StorableObject knows of the repository it is kept in.
public interface ChapterDataSource
{
	StorableObject GetObject(int id, bool warnIfMissing = true);
	StorableObject GetObject(string name, bool warnIfMissing = true);
	StorableObject GetElementByIndex(int index, bool warnIfMissing = true);
	IList GetAll();
	void AddObject(StorableObject item, bool save = true);
	void SaveObject(StorableObject item, bool force = false);
	void RemoveObject(StorableObject item, bool save = true, bool notify = true);
}
