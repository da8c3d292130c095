/*
 * Asset type that holds the list of BotClass definitions.
 */
using UnityEngine;

namespace Gladiabots
{
    [CreateAssetMenu]
    public class BotClassesConfig : ColorPalette.StorableObjectsContainer<BotClass> {}
}
