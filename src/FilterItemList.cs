/*
 * A list view over TargetFilter items that adds nothing to its ListViewBase base.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class FilterItemList : ListViewBase<TargetFilter>
{
}
