/*
 * Supplies tooltip text for a match list entry by forwarding both tooltip requests to the
 * serialized match element it holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchListItemView : ListElementBase {
    [SerializeField]
    private MultiplayerMatchUIListElement matchUIListElement;

    public override string GetDetailedTooltipText() {
        return matchUIListElement.GetDetailedTooltipText();
    }

    public override string GetTooltipText() {
        return matchUIListElement.GetTooltipText();
    }
}
