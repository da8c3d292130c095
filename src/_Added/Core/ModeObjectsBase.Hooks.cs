using System;
using System.Collections.Generic;

// Hooks that the subclasses override under their several generated names; the base does nothing more by default
public abstract partial class ModeObjectsBase<T> : SequencedObjectsBase<T> where T : ModeSelectedObject, new()
{
	public virtual bool IsLevelOpen(int chapter) { return false; }
	public virtual bool IsLevelPlayable(int chapter) { return false; }
	public virtual bool IsMissionOpen(int chapter) { return false; }
}
