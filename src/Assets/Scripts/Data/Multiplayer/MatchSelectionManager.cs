/*
 * Serves the tournament match list over all match scopes. It stores the selected tournament ID
 * under a configurable key through UrlBuilder's integer get and set. Each newly constructed
 * instance overwrites the static Instance, and both static accessors return that value.
 */
using UnityEngine;

using Gladiabots;

/// <summary>
/// Lists the tournament matches and remembers the selected tournament.
/// </summary>
public class MatchSelectionManager : MatchListCache<MatchRecord>
{
    #region Properties
    /// <summary>
    /// This key is set in the Unity inspector, and GetSelectedIdC and SetSelectedIdB read and write
    /// the same key.
    /// </summary>
    [SerializeField]
    private string selectedTournamentIDPlayerPrefKey;

    public static MatchSelectionManager Instance { get; private set; }
    #endregion // Properties

    #region Constructors
    public MatchSelectionManager()
    {
        Instance = this;
    }
    #endregion // Constructors

    #region Interface
    public override MultiplayerMatch.MatchScope GetMatchScope()
    {
        return MultiplayerMatch.MatchScope.All;
    }

    /// <summary>
    /// Selected tournament ID, -1 if none.
    /// </summary>
    public int GetSelectedIdC()
    {
        return UrlBuilder.Instance.GetInt(selectedTournamentIDPlayerPrefKey, -1);
    }

    public void SetSelectedIdB(int tournamentId)
    {
        UrlBuilder.Instance.SetInt(selectedTournamentIDPlayerPrefKey, tournamentId);
    }
    #endregion // Interface

    public static MatchSelectionManager GetActiveInstance() => Instance;

    public static MatchSelectionManager GetDefaultInstance() => Instance;
}
