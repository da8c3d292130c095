using UnityEngine;
using UnityEngine.UI;

// The animated weapon of a bot model: its animator (BotAnimator), muzzle points and team-colored UI
public class WeaponFeedback : BotAnimator
{
	[SerializeField]
	private Transform[] muzzleFlashSlots = new Transform[0];
	[SerializeField]
	private Image[] colorImages = new Image[0];

	public Transform[] MuzzleFlashSlots
	{
		get { return muzzleFlashSlots; }
	}

	public Image[] ColorImages
	{
		get { return colorImages; }
	}

	public Transform[] GetMuzzleSlotsPrimary() { return muzzleFlashSlots; }
	public Transform[] GetMuzzleSlotsSecondary() { return muzzleFlashSlots; }
	public Transform[] GetMuzzleSlotsTertiary() { return muzzleFlashSlots; }
	public Transform[] GetMuzzleSlotsQuaternary() { return muzzleFlashSlots; }
}
