/*
 * GECPPCKEGLK replaces the wanted list and adds each new transform to the Cinemachine group at
 * weight 0, or at weight 1 when instant. Each Update then moves every member's weight toward 1 if
 * wanted and toward 0 if not, and removes a member once its weight reaches 0.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

// Feeds a Cinemachine target group with the transforms the camera frames; members join and leave by fading their weight unless the change is instant
public class TargetGroupController : MonoBehaviour
{
	[SerializeField]
	private CinemachineTargetGroup targetGroup;

	[SerializeField]
	private float targetRadius = 1f;

	[SerializeField]
	private float weightFadeSpeed = 2f;

	private readonly List<Transform> wanted = new List<Transform>();

	public void GECPPCKEGLK(List<Transform> targets, bool instant)
	{
		wanted.Clear();
		if (targets != null)
		{
			wanted.AddRange(targets);
		}
		for (int i = 0; i < wanted.Count; i++)
		{
			if (wanted[i] != null && IndexOf(wanted[i]) < 0)
			{
				targetGroup.AddMember(wanted[i], instant ? 1f : 0f, targetRadius);
			}
		}
		if (instant)
		{
			// New members already start at 1 here, so this unbounded step mainly takes unwanted
			// members straight to 0 and removes them at once.
			UpdateWeights(float.MaxValue);
		}
	}

	int IndexOf(Transform target)
	{
		for (int i = 0; i < targetGroup.m_Targets.Length; i++)
		{
			if (targetGroup.m_Targets[i].target == target)
			{
				return i;
			}
		}
		return -1;
	}

	void Update()
	{
		UpdateWeights(weightFadeSpeed * Time.deltaTime);
	}

	void UpdateWeights(float step)
	{
		CinemachineTargetGroup.Target[] members = targetGroup.m_Targets;
		// Walking backwards keeps the remaining indices valid after RemoveMember shrinks the
		// group, and members is re-read so the loop sees the array as it is after removal.
		for (int i = members.Length - 1; i >= 0; i--)
		{
			Transform target = members[i].target;
			bool keep = target != null && wanted.Contains(target);
			members[i].weight = Mathf.MoveTowards(members[i].weight, keep ? 1f : 0f, step);
			if (!keep && members[i].weight <= 0f)
			{
				targetGroup.RemoveMember(target);
				members = targetGroup.m_Targets;
			}
		}
	}
}
