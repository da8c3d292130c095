/*
 * Declares three inspector-editable test fields on an AudioManager subclass.
 */
using UnityEngine;

public class AnalyticsEventTrigger : AudioManager
{
    [SerializeField, Header("Test")] string eventName;
    [SerializeField] string paramName;
    [SerializeField] float paramValue;

}
