/// <summary>
/// Works on a collection of multiplayer matches whose items are read as match list elements.
/// TryFindLastAny makes up to three passes from the last item to the first and returns the first
/// hit of the first pass that finds one: a locally decided match, then a rankable one, then one
/// open for joining. With no hit, or no items, it yields null and false. For example, if only the
/// items at index 1 and 3 are rankable and none is locally decided, it returns item 3.
/// SelectAllItems and SelectAllItemsAgain both mark every match untimed and save it with its nodes.
/// </summary>
public class SelectableItemList : ItemCollection<MultiplayerMatch> {
    public bool TryFindLastAny(out MultiplayerMatch match) {
        for (int index = GetItemCount() - 1; index >= 0; index--) {
            MultiplayerMatchUIListElement element = GetItemAt(index) as MultiplayerMatchUIListElement;
            match = element.GetData();
            if (match.IsLocallyDecided()) {
                return true;
            }
        }

        for (int index = GetItemCount() - 1; index >= 0; index--) {
            MultiplayerMatchUIListElement element = GetItemAt(index) as MultiplayerMatchUIListElement;
            match = element.GetData();
            if (match.IsRankable()) {
                return true;
            }
        }

        for (int index = GetItemCount() - 1; index >= 0; index--) {
            MultiplayerMatchUIListElement element = GetItemAt(index) as MultiplayerMatchUIListElement;
            match = element.GetData();
            if (match.IsOpenForJoin()) {
                return true;
            }
        }

        match = null;
        return false;
    }

    public void SelectAllItems(MultiplayerMatch.MatchType matchType) {
        for (int index = 0; index < GetItemCount(); index++) {
            MultiplayerMatchUIListElement element = GetItemAt(index) as MultiplayerMatchUIListElement;
            MultiplayerMatch match = element.GetData();
            match.IsUntimed = true;
            match.SaveWithNodes(false, true);
        }
    }

    public void SelectAllItemsAgain(MultiplayerMatch.MatchType matchType) {
        for (int index = 0; index < GetItemCount(); index++) {
            MultiplayerMatchUIListElement element = GetItemAt(index) as MultiplayerMatchUIListElement;
            MultiplayerMatch match = element.GetData();
            match.IsUntimed = true;
            match.SaveWithNodes(false, true);
        }
    }
}
