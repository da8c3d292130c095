/*
 * Asset container holding AiBehaviorTree objects, creatable from Unity's asset menu.
 */
using ColorPalette;
using UnityEngine;

namespace Gladiabots
{
    [CreateAssetMenu]
    public class AIsConfig : StorableObjectsContainer<AiBehaviorTree>
    {

    }
}
