using UnityEngine;

// Base of the behaviours attached to animation states (IdleStateBehaviour).
public class StateBehaviourBase : MonoBehaviour
{
}
