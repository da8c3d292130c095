/*
 * Asset type holding the CampaignLevel list that CampaignManager reads.
 */
using ColorPalette;
using UnityEngine;

namespace Gladiabots
{
	[CreateAssetMenu]
	public class CampaignMissionsConfig : StorableObjectsContainer<CampaignLevel>
	{
	}
}
