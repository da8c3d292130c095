/*
 * Asset type holding the TutorialMission list, creatable from Unity's Create menu.
 */
using UnityEngine;

using ColorPalette;

namespace Gladiabots
{

[CreateAssetMenu]
public class TutorialMissionsConfig : StorableObjectsContainer<TutorialMission>
{
}

} // namespace Gladiabots
