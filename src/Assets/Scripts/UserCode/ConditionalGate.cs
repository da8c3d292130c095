/*
 * Gates pointer input on a camera director's focus: each override combines base.IsEnabled with the
 * director's IsFocused flag. Some require focus off and some require it on, and the Inactive forms
 * pass when the base is disabled or when the focus condition holds.
 */
using UnityEngine;

public class ConditionalGate: BasePointerInputModule
{
	protected override bool IsActiveAndNotLocked()
	{
		return base.IsEnabled  () && !CameraDirector.Instance   .IsFocused;
	}
	protected override bool IsActiveAndNotLockedAlt()
	{
		return base.IsEnabled  () && !CameraDirector.Instance   .IsFocused;
	}
	protected override bool IsActiveAndOptionOn()
	{
		bool b = true;
		return base.IsEnabled  () && CameraDirector.GetInstance   ().IsFocused == b;
	}
	protected override bool IsInactiveOrNotLocked()
	{
		return !base.IsEnabled  () || !CameraDirector.Instance   .IsFocused;
	}
	protected override bool IsInactiveOrOptionOn()
	{
		bool b = true;
		return !base.IsEnabled  () || CameraDirector.GetInstance   ().IsFocused == b;
	}
	/// <summary>
	/// Every method here calls base.IsEnabled rather than this override, so none of them recurse or
	/// apply the focus test twice.
	/// </summary>
	protected override bool IsEnabled()
	{
		return base.IsEnabled  () && !CameraDirector.Instance   .IsFocused;
	}
	protected override bool IsActiveAndOptionOnAlt()
	{
		bool b = true;
		return base.IsEnabled  () && CameraDirector.GetInstance   ().IsFocused == b;
	}
	protected override bool IsInactiveOrFlagSet()
	{
		bool b = true;
		return !base.IsEnabled  () || CameraDirector.Instance   .IsFocused == b;
	}
	protected override bool IsActiveAndOptionOnAltTwo()
	{
		bool b = true;
		return base.IsEnabled  () && CameraDirector.GetInstance   ().IsFocused == b;
	}
}
