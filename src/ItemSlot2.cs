/*
 * Declares an ItemCollection of TutorialMission that adds no members of its own.
 */
using UnityEngine;

public class ItemSlot2 : ItemCollection<TutorialMission>
{
}
