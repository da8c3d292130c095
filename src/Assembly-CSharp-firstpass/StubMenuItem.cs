/*
 * Declares an empty ChapterListItem subclass with no added members or behavior.
 */
using UnityEngine;

public class StubMenuItem : ChapterListItem
{
}
