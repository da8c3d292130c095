using UnityEngine;

// The animated body of a bot model: its animator (BotAnimator) and the points the views need
public class CharacterAnimationDriver : BotAnimator
{
	[SerializeField]
	private Transform body;
	[SerializeField]
	private Transform bodyAnchor;
	[SerializeField]
	private Transform bodyCenter;
	[SerializeField]
	private Transform weaponSlot;

	// Where shots land
	public Transform Body
	{
		get { return body != null ? body : GetRootTransform(); }
	}

	// Where the weapon model is mounted
	public Transform WeaponSlot
	{
		get { return weaponSlot != null ? weaponSlot : GetRootTransform(); }
	}

	public Transform GetBodyRoot() { return Body; }
	public Transform GetBodyAnchor() { return bodyAnchor != null ? bodyAnchor : Body; }
	public Transform GetBodyCenter() { return bodyCenter != null ? bodyCenter : Body; }

	public Transform GetWeaponAnchor() { return WeaponSlot; }
	public Transform GetWeaponPivot() { return WeaponSlot; }
	public Transform GetWeaponMount() { return WeaponSlot; }
	public Transform GetWeaponTip() { return WeaponSlot; }
	public Transform GetLeftWeaponSlot() { return WeaponSlot; }
	public Transform GetRightWeaponSlot() { return WeaponSlot; }
}
