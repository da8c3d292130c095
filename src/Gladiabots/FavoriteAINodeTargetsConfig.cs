/*
 * Unity asset type, creatable from the Create menu, holding TargetEntry objects.
 */
using GARVINOR;
using UnityEngine;

namespace Gladiabots
{
    [CreateAssetMenu]
    public class FavoriteAINodeTargetsConfig : StorableObjectsContainer<TargetEntry>
    {
    }
}
