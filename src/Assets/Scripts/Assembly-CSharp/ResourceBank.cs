/*
 * Scene component holding game modes plus starting and maximum currency.
 */
using UnityEngine;

[SelectionBase]
public class ResourceBank : MonoBehaviour
{
	public MatchController2.GameMode2[] ResourceEntries;

	public long InitialCurrency = 50000L;

	public long MaxCurrency = 50000L;
}
