/*
 * An editor-creatable asset that holds MarkerLayout objects entirely through its base container.
 */
using ColorPalette;
using UnityEngine;

namespace Gladiabots
{
	[CreateAssetMenu]
	public class MapsConfig : StorableObjectsContainer<MarkerLayout>
	{
	}
}
