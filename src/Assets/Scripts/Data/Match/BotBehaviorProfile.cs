/*
 * Builds a match on a sandbox mission. It keeps the mission ID and sizes both teams from the
 * slot-1 spawn count. It creates no weapon, gives every weapon a weight of 1 and uses the
 * configured default timeout.
 */
using Gladiabots;

/// <summary>
/// Match played on a sandbox mission.
/// </summary>
[System.Serializable]
public class BotBehaviorProfile : Match
{
    #region Constructors
    public BotBehaviorProfile(SandboxMission mission, int gameSetIndex = -1)
    {
        MissionId = mission.ID;
        // A negative index, which is the default, leaves GameSetIndex at whatever value the base
        // gives it.
        if (gameSetIndex >= 0)
        {
            GameSetIndex = gameSetIndex;
        }

        MarkerLayout spawnLayout = GetSpawnList();
        int spawnCount = spawnLayout.CountSpawnsInSlotAll(1);
        Team1 = new Match.TeamSetup2(spawnCount);
        Team2 = new Match.TeamSetup2(spawnCount);
    }
    #endregion // Constructors

    #region Interface
    public override BotClass CreateWeapon()
    {
        return null;
    }

    public override float GetWeaponWeight(string weaponName)
    {
        return 1f;
    }

    public override long GetMissionTimeout()
    {
        return SharedConfigManager.Instance.GameConfig.DefaultMissionTimeout;
    }

    public override Mission CreateMission(bool strict = false)
    {
        return ((Initializer<SandboxMission>)SandboxMissionManager.Instance).GetMission(MissionId, strict);
    }
    #endregion // Interface
}
