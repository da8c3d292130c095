/*
 * Declares an empty subclass that adds nothing to StateBehaviourBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class IdleStateBehaviour : StateBehaviourBase { }
