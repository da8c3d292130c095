/*
 * A container asset of multiplayer missions that CreateAssetMenu lets the Unity editor create from
 * its Create menu.
 */
using UnityEngine;
using GARVINOR;
using Gladiabots.Simulation;
using Gladiabots.Simulation.Tiles;
using Gladiabots.Trophies.Exceptions;
using Gladiabots.Arbitrations;
using Gladiabots.Multiplayer;

namespace Gladiabots {
    [CreateAssetMenu]
    public class MultiplayerMissionsConfig : StorableObjectsContainer<MultiplayerMission> { }
}
