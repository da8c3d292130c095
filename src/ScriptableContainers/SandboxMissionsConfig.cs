using UnityEngine;
using GARVINOR;
using Newtonsoft.Json;
using Gladiabots;

namespace Gladiabots
{
    [CreateAssetMenu]
    public class SandboxMissionsConfig : StorableObjectsContainer<SandboxMission>
    {
    }
}
