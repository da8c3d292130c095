/*
 * A container asset of sandbox missions, creatable from the Unity editor's Create menu through
 * CreateAssetMenu.
 */
using UnityEngine;
using GARVINOR;
using Gladiabots.Simulation;
using Newtonsoft.Json;
using Gladiabots.Simulation.Tiles;
using Gladiabots.UserInterface;
using Gladiabots.Arbitrations;
using Gladiabots.Quests;
using Gladiabots;

namespace Gladiabots
{
    [CreateAssetMenu]
    public class SandboxMissionsConfig : StorableObjectsContainer<SandboxMission>
    {
    }
}
