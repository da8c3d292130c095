using System;
using UnityEngine;

// Draws a button in the inspector under the field that calls the named method of the component
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class EditorButtonAttribute : PropertyAttribute
{
	public readonly string Label;
	public readonly string MethodName;
	public readonly bool PlayModeOnly;

	public EditorButtonAttribute(string label, string methodName, bool playModeOnly)
	{
		Label = label;
		MethodName = methodName;
		PlayModeOnly = playModeOnly;
	}
}
