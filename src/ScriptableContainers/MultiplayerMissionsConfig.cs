using UnityEngine;
using GARVINOR;

namespace Gladiabots {
    [CreateAssetMenu]
    public class MultiplayerMissionsConfig : StorableObjectsContainer<MultiplayerMission> { }
}
