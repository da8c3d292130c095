/*
 * Specializes the generic entry list base for BotClass, adding nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class EntryList : EntryListBase<BotClass>
{
}
