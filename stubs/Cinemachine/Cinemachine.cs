// Stand-in for Unity's Cinemachine package: virtual cameras, the brain that picks the live one by
// priority, and target groups. Nothing is drawn or moved.
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine {

	public interface ICinemachineCamera {
		int Priority { get; set; }
		Transform LookAt { get; set; }
		Transform Follow { get; set; }
	}

	public class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera {
		public int m_Priority = 10;
		public Transform m_LookAt, m_Follow;
		public int Priority { get { return m_Priority; } set { m_Priority = value; } }
		public Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }
		public Transform Follow { get { return m_Follow; } set { m_Follow = value; } }
	}

	public class CinemachineVirtualCamera : CinemachineVirtualCameraBase { }

	public class CinemachineBrain : MonoBehaviour {
		public ICinemachineCamera ActiveVirtualCamera {
			get {
				return FindObjectsOfType<CinemachineVirtualCameraBase>().OrderByDescending(c => c.Priority).FirstOrDefault();
			}
		}
		public Camera OutputCamera { get { return GetComponent<Camera>(); } }
	}

	public class CinemachineTargetGroup : MonoBehaviour {
		[Serializable]
		public struct Target {
			public Transform target;
			public float weight;
			public float radius;
		}
		public Target[] m_Targets = new Target[0];
		public bool IsEmpty { get { return m_Targets.All(t => t.target == null || t.weight <= 0f); } }
		public void AddMember(Transform t, float weight, float radius) {
			m_Targets = m_Targets.Concat(new[] { new Target { target = t, weight = weight, radius = radius } }).ToArray();
		}
		// as Cinemachine: the first member with that target leaves
		public void RemoveMember(Transform t) {
			int index = Array.FindIndex(m_Targets, m => m.target == t);
			if (index >= 0) m_Targets = m_Targets.Where((m, i) => i != index).ToArray();
		}
	}
}
