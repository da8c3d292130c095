/// <summary>
/// Answers yes/no questions about the entries in this collection by reading the Id of each item
/// view's data. An Id below 1 counts as not complete and an Id below 0 as negative. The methods
/// differ in whether they start at index 0 or skip the first view, and in whether they report a
/// match or its absence.
/// </summary>
public class LeagueEntryCollection : ItemCollection<MatchResultReporter.EntryListC> {
    public bool HasIncompleteEntries() {
        // Starting at 1 skips the first view, so with one view or none the loop never runs and the
        // result is false.
        for (int i = 1; i < ItemViews.Count; i++) {
            if (ItemViews[i].GetData().Id < 1) {
                return true;
            }
        }
        return false;
    }

    public bool AllEntriesCompleteFromSecond() {
        for (int i = 1; i < ItemViews.Count; i++) {
			if (ItemViews[i].GetData().Id < 1) {
                return false;
            }
        }
        return true;
    }

    public bool HasUnfinishedEntries() {
        for (int i = 1; i < ItemViews.Count; i++) {
            if (ItemViews[i].GetData().Id < 1) {
                return true;
            }
        }
        return false;
    }
	
	public bool HasPendingEntries() {
		for (int i = 1; i < ItemViews.Count; i++) {
			if (ItemViews[i].GetData().Id < 1) {
				return true;
			}
		}
		return false;
	}

    public bool AllEntriesCompleteAfterFirst() {
        for (int i = 1; i < ItemViews.Count; i++) {
            if (ItemViews[i].GetData().Id < 1) {
                return false;
            }
        }
        return true;
    }

    public bool AnyEntryNegative() {
        for (int i = 0; i < ItemViews.Count; i++) {
            if (ItemViews[i].GetData().Id < 0) {
                return true;
            }
        }
        return false;
    }

	public bool AllEntriesComplete() {
		for (int i = 0; i < ItemViews.Count; i++) {
			if (ItemViews[i].GetData().Id < 1) {
				return false;
			}
		}
		return true;
	}

    public bool AllEntriesNonNegative() {
        for (int i = 0; i < ItemViews.Count; i++) {
			if (ItemViews[i].GetData().Id < 0) {
                return false;
            }
        }
        return true;
    }
}
