using UnityEngine;

// Base of the video recording helpers (RecordingScripts), a scene component.
public class RecordingBase : MonoBehaviour
{
}
