/*
 * Declares an empty subclass that adds nothing to AdsManager's behaviour.
 */
using UnityEngine;

public class PassthroughCondition : AdsManager { }
