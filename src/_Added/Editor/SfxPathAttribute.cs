using System;
using UnityEngine;

// Marks a string field as the path of a sound effect (the inspector offers the sound bank's paths)
[AttributeUsage(AttributeTargets.Field)]
public class SfxPathAttribute : PropertyAttribute
{
}
