/*
 * Specializes the generic entry list for condition kinds, adding no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class LinkDefinitionList : EntryListBase<AINode.ConditionKind>
{
}
