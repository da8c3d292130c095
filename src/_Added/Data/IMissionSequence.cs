/*
 * Missions grouped into numbered modes; the default chapter helpers read a chapter number as the
 * mode of the same number.
 */
using System.Collections.Generic;

// An ordered set of missions split into chapters (modes): SequencedObjectsBase<T>.
public interface IMissionSequence
{
	int GetHighestMode();
	void GetMissionsForMode(int mode, ref List<Mission> missions);
	Mission GetNextObject(Mission mission);
	bool IsModeCompleted(int mode);
	bool IsModeAvailable(int mode);
	int CountCompletedForMode(int mode);

	bool IsChapterComplete(int chapter) { return IsModeCompleted(chapter); }
	bool IsChapterUnlocked(int chapter) { return IsModeAvailable(chapter); }
	/// <summary>
	/// A chapter stays new until one of its missions is completed.
	/// </summary>
	bool IsChapterNew(int chapter) { return CountCompletedForMode(chapter) == 0; }
}
