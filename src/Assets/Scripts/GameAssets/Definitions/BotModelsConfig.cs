/*
 * Asset type that holds the list of BotModel definitions.
 */
using UnityEngine;

namespace Gladiabots
{
    [CreateAssetMenu]
    public class BotModelsConfig : ColorPalette.StorableObjectsContainer<BotModel> {}
}
