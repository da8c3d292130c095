/*
 * Exposes the player-scoped ranked match cache through a static Instance that the constructor
 * sets, so the most recently constructed object is the one returned.
 */
using Gladiabots;

/// <summary>
/// Match cache holding the matches played by the local player.
/// </summary>
public class PlayerDescriptor : RankedMatchCache
{
    #region Properties
    public static PlayerDescriptor Instance { get; private set; }
    #endregion // Properties

    #region Constructors
    public PlayerDescriptor()
    {
        Instance = this;
    }
    #endregion // Constructors

    #region Interface
    public override MultiplayerMatch.MatchScope GetMatchScope()
    {
        return MultiplayerMatch.MatchScope.Player;
    }
    #endregion // Interface

    /// <summary>
    /// All three accessors return the same Instance, which stays null until an object is
    /// constructed.
    /// </summary>
    public static PlayerDescriptor GetActiveInstance() => Instance;

    public static PlayerDescriptor GetDefaultInstance() => Instance;

    public static PlayerDescriptor GetSharedInstance() => Instance;
}
