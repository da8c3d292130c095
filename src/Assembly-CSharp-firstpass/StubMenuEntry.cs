/*
 * Declares an empty ChapterListItem subclass that adds no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class StubMenuEntry : ChapterListItem
{
}
