/*
 * Specializes the generic entry list for action kinds, adding no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class NodeDefinitionList : EntryListBase<AINode.ActionKind>
{
}
