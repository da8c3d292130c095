using Gladiabots;

/// <summary>
/// Match whose first team is checked when creating its weapon.
/// </summary>
[System.Serializable]
public abstract partial class ScoredBehaviorBase : Match
{
    #region Constructors
    protected ScoredBehaviorBase()
    {
    }
    #endregion // Constructors

    #region Interface
    public override BotClass CreateWeapon()
    {
        // Only Team1 is checked here; Team2 has no part in choosing the weapon.
        return CheckTeamComposition(Team1);
    }
    #endregion // Interface
}
