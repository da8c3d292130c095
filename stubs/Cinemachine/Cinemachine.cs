// Stand-in for Unity's Cinemachine package: virtual cameras, the brain that picks the live one by priority, and target groups.
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{

	public interface ICinemachineCamera
	{
		Transform LookAt { get; set; }
	}

	public class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
	{
		public Transform m_LookAt;
		public int Priority { get; set; } = 10;
		public Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }
	}

	public class CinemachineVirtualCamera : CinemachineVirtualCameraBase { }

	public class CinemachineBrain : MonoBehaviour
	{
		public ICinemachineCamera ActiveVirtualCamera
		{
			get
			{
				return FindObjectsOfType<CinemachineVirtualCameraBase>().OrderByDescending(c => c.Priority).FirstOrDefault();
			}
		}
	}

	public class CinemachineTargetGroup : MonoBehaviour
	{
		[Serializable]
		public struct Target
		{
			public Transform target;
			public float weight;
			public float radius;
		}
		public Target[] m_Targets = new Target[0];
		public void AddMember(Transform t, float weight, float radius)
		{
			m_Targets = m_Targets.Concat(new[] { new Target { target = t, weight = weight, radius = radius } }).ToArray();
		}
		// as Cinemachine: the first member with that target leaves
		public void RemoveMember(Transform t)
		{
			int index = Array.FindIndex(m_Targets, m => m.target == t);
			if (index >= 0) m_Targets = m_Targets.Where((m, i) => i != index).ToArray();
		}
	}
}
