/*
 * Runs a skin editor for one character. A skin is a colour pattern plus up to Version numbered
 * slots, each with primary and secondary colours, two emission values, a texture, a texture scale
 * and a move speed; slot ids are 1-based and index every per-slot array as id - 1. User edits go
 * through the Change* methods, which write to currSkinSlotSet and its widgets through the Set*
 * methods and then call HandleSkinChange to preview the skin on the team and recompute the usable,
 * unlocked and unlockable states behind the unlock and apply buttons. Option lists remember the
 * value present when they open, so closing one can restore it. LoadCharacter must run before any
 * edit, because it sets SelectedCharacterKey and fills currSkinSlotSet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinCustomizationScreen : SelectablePanel<CustomizationItem> {
	[SerializeField, Header("Color patterns")]
	private Image colorPatternImg;
	[SerializeField]
	private ItemListView2 colorPatternList;

	/// <summary>
	/// One group per slot; SetColorPattern shows the group at 1-based position i only while i is at
	/// most the pattern's Version.
	/// </summary>
	[SerializeField]
	private RectTransform[] colorSlotGroups;

	[SerializeField, Header("Colors")]
	private Image[] colorSlotColorImgs;
	[SerializeField]
	private Image[] colorSlotColorAltImgs;
	[SerializeField]
	private ActionButton[] colorSlotColorAltButtons;
	[SerializeField]
	private ButtonListView skinColorList;
	[SerializeField]
	private RectTransform skinColorListPosRT;
	/// <summary>
	/// Indexed by slot id - 1, so the colour list is placed next to the slot that opened it.
	/// </summary>
	[SerializeField]
	private ColorPalette.RelativePosition[] colorSlotsSkinColorListRelPos;
	[SerializeField]
	private Scrollbar skinColorEmissionSB;
	/// <summary>
	/// Emission range mapped onto the scrollbar: x at 0 and y at 1. For example, range (0, 2) at
	/// scrollbar 0.25 gives 0.5. OpenSkinColorList divides by y - x, so the two ends must differ.
	/// </summary>
	[SerializeField]
	private Vector2 colorEmissionRange;

	[SerializeField, Header("Textures")]
	private TiledImage[] colorSlotTextureImgs;
	[SerializeField]
	private ItemSlotList skinTextureList;
	[SerializeField]
	private RectTransform skinTextureListPosRT;
	/// <summary>
	/// Indexed by slot id - 1, so the texture list is placed next to the slot that opened it.
	/// </summary>
	[SerializeField]
	private ColorPalette.RelativePosition[] colorSlotsSkinTextureListRelPos;
	[SerializeField]
	private Scrollbar skinTextureScalingSB;
	[SerializeField]
	private Scrollbar skinTextureMoveSpeedXSB;
	[SerializeField]
	private Scrollbar skinTextureMoveSpeedYSB;
	/// <summary>
	/// Texture scale range mapped onto its scrollbar in the same way as colorEmissionRange.
	/// </summary>
	[SerializeField]
	private Vector2 textureScalingRange;
	/// <summary>
	/// One range shared by the X and Y move speed scrollbars.
	/// </summary>
	[SerializeField]
	private Vector2 textureMoveSpeedRange;

	[SerializeField, Header("Unlock")]
	private ActionButton unlockSkinButton;
	[SerializeField]
	private TextLabel unlockButtonLabel;
	[SerializeField]
	private ActionButton unlockExclusiveSkinsButton;
	/// <summary>
	/// Shown while the AdvancedSkins feature is locked and hidden once it unlocks; see
	/// RefreshAdvancedSkinsLockTags.
	/// </summary>
	[SerializeField]
	private RectTransform[] advancedSkinsLockTags;
	[SerializeField]
	private ActionButton applyToTeamButton;

	public BotClass SelectedCharacterKey { get; private set; }
	/// <summary>
	/// The skin being edited. Every Set* method writes here, and HandleSkinChange previews this
	/// value.
	/// </summary>
	private SkinPattern currSkinSlotSet;
	/// <summary>
	/// Whole-skin copy buffer. Both paste paths check its Info for null before applying it.
	/// </summary>
	private SkinPattern skinSlotSetCopy;
	/// <summary>
	/// Single-slot copy buffer, filled by OnCopySkinColorButtonClick.
	/// </summary>
	private SkinPattern.PatternSlot skinSlotCopy;
	/// <summary>
	/// Which colour of SelectedSlot the open colour list edits: false for primary, true for
	/// secondary.
	/// </summary>
	private bool isSkinColorAltSlot;
	/// <summary>
	/// Pattern present when the pattern list opened; RestorePreviousColorPattern puts it back.
	/// </summary>
	private SkinPattern.PatternInfo colorPatternCopy;
	/// <summary>
	/// Colour present when the colour list opened; ApplyPendingColor re-applies it.
	/// </summary>
	private SkinPattern.SkinColor skinColorSlotCopy;
	/// <summary>
	/// Texture present when the texture list opened; RestorePreviousTexture re-applies it.
	/// </summary>
	private SkinPattern.SkinTexture skinTextureSlotCopy;
	/// <summary>
	/// 1-based slot that the scrollbar and list callbacks act on. It is set when a slot's colour or
	/// texture list opens.
	/// </summary>
	public int SelectedSlot { get; private set; }

	/// <summary>
	/// Scratch list reset by both GetUnlockPrice and UnlockSkinItems, which use it to drop repeated
	/// item keys or paths.
	/// </summary>
	private List<string> skinIDs;
	/// <summary>
	/// Refilled in place by SkinCustomizer through ref, then used either as list contents or as a
	/// pool to pick from at random.
	/// </summary>
	private List<SkinPattern.PatternInfo> colorPatterns;
	private List<SkinPattern.SkinColor> skinColorSlots;
	private List<SkinPattern.SkinTexture> skinTextureSlots;

	public void OnRandomizeSkinButtonClick() => RandomizeSkin(false);

	/// <summary>
	/// Writes the texture and then refreshes preview and buttons; the Change* methods all follow
	/// this write-then-HandleSkinChange pattern.
	/// </summary>
	private void ChangeSkinTexture(int id, SkinPattern.SkinTexture textureSlot) {
		SetSlotTexture(id, textureSlot);
		HandleSkinChange();
	}

	public void OnRandomizeUnlockedColorPatternButtonClick() => RandomizeColorPattern(true);

	/// <summary>
	/// Opens the colour list for one side of a slot. It records the slot, the side and the current
	/// colour so the list callbacks and a cancel can act on them.
	/// </summary>
	private void OpenSkinColorList(int id, bool isAlt = false) {
		SkinPattern.PatternSlot slot = currSkinSlotSet.GetSlotChecked(id);
		SkinPattern.SkinColor c = !isAlt ? slot.PrimaryColor : slot.SecondaryColor;
		// Primary emission is read from Hue and secondary from Saturation, matching what
		// IsSkinUsable and the paste paths read.
		float e = !isAlt ? slot.Hue : slot.Saturation;

		SelectedSlot = id;
		isSkinColorAltSlot = isAlt;
		skinColorSlotCopy = c;

		// Unlike RandomizeSkinSlot, this passes no unlocked filter, slot or character, so the list
		// can show items the user cannot use yet.
		SkinCustomizer.Instance.FillAllSkinColors(ref skinColorSlots, false, 0, null);
		skinColorList.SetItems(skinColorSlots, null, false);
		skinColorList.SelectItem(c, null);
		skinColorList.Show();
		UiVisibility.ApplyRelativePosition(skinColorListPosRT, colorSlotsSkinColorListRelPos[id - 1]);

		// Inverse of the scrollbar mapping. For example, emission 0.5 with range (0, 2) gives (0.5
		// - 0) / (2 - 0) = 0.25.
		skinColorEmissionSB.value = (e - colorEmissionRange.x) / (colorEmissionRange.y - colorEmissionRange.x);
	}

	// Copy color pattern
	public void OnCopyColorPatternButtonClick() => CopyColorPattern();

	public void SetSlotMoveSpeed(int id, Vector2 textureMoveSpeed) {
		currSkinSlotSet.SetSlotOffset(id, textureMoveSpeed);
	}

	/// <summary>
	/// On deselect, the unlock buttons are cleared and apply is re-enabled so the panel does not
	/// keep a stale locked state. TeamSetupScreen.DCDLPNLGFNM is called whether the panel is
	/// selected or deselected.
	/// </summary>
	public override void SetSelectedState(bool isSelected) {
		if (!isSelected) {
			unlockSkinButton.Hide();
			unlockExclusiveSkinsButton.Hide();
			applyToTeamButton.SetInteractable(true);
		}

		base.SetSelectedState(isSelected);

		TeamSetupScreen a = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
		a.DCDLPNLGFNM();
	}

	/// <summary>
	/// Builds the skin from the team slot's stats and forwards it to the overload below, with the
	/// weapon value as the character key.
	/// </summary>
	public void LoadCharacter(Match.GameMode gameMode, int index, Match.TeamSlot teamSlot) {
		LoadCharacter(teamSlot.GetWeapon(true), teamSlot.BuildAllStats(gameMode, index, true, false));
	}

	// Copy skin slot
	public void OnCopySkinColorButtonClick(int id) {
		// Copies the slot's colours, emissions, texture, scale and offset;
		// OnPasteSkinColorButtonClick reads them back field by field.
		skinSlotCopy = currSkinSlotSet.GetSlotChecked(id);
	}

	/// <summary>
	/// Reference comparison: only when the given colour object is the one now on the selected side
	/// does the colour captured at list open get restored.
	/// </summary>
	public void RefreshColorIfSelected(SkinPattern.SkinColor colorSlot) {
		SkinPattern.PatternSlot slot = currSkinSlotSet.GetSlotChecked(SelectedSlot);
		SkinPattern.SkinColor c = !isSkinColorAltSlot ? slot.PrimaryColor : slot.SecondaryColor;

		if (ReferenceEquals(c, colorSlot)) {
			ApplyPendingColor();
		}
	}

	// Refresh preview and unlock button states
	private void HandleSkinChange() {
		// Sends the current skin to TeamSetupScreen before the buttons are recomputed.
		TeamSetupScreen a = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
		a.GBBBIDKNIFI(currSkinSlotSet);

		// b is usable now, g is every item already unlocked, and r is every locked item either
		// exclusive or usable once paid for.
		bool b = IsSkinUsable(),
				g = IsSkinUnlocked(),
				r = IsSkinUnlockable();

		// Exactly one of three outcomes: usable enables apply; unusable but unlockable with points
		// shows the priced unlock button unless already unlocked; otherwise the exclusive-unlock
		// button shows.
		unlockExclusiveSkinsButton.SetVisible(!b && !r);
		unlockSkinButton.SetVisible(!b && r && !g);
		applyToTeamButton.SetInteractable(b);

		if (b) { // Skin can be used
			// A usable skin that is not fully unlocked goes straight to TryUnlockSkin, which shows
			// either the points panel or the unlock confirmation.
			ConfirmUnlockedSkin(true);
		} else if (r && !g) { // Skin can be unlocked with points
			int w = GetUnlockPrice();

			unlockButtonLabel.SetText(w.ToString());
		}
	}

	public void HideOptionLists() {
		// Does nothing while the panel is hidden.
		if (!base.IsVisible()) {
			return;
		}

		colorPatternList.Hide();
		skinColorList.Hide();
		skinTextureList.Hide();
	}

	// On select button
	public override void OnSelectButtonClick() {
		base.OnSelectButtonClick();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.TeamSetupScreen_ItemSelectButtonClick, true);
	}

	public void ApplySelectedTexture(SkinPattern.SkinTexture textureSlot) => ChangeSkinTexture(SelectedSlot, textureSlot);

	/// <summary>
	/// Copies only the pattern info; OnCopySkinButtonClick also copies the slots.
	/// </summary>
	private void CopyColorPattern() {
		skinSlotSetCopy.Info = currSkinSlotSet.Info;
	}

	public void RandomizeUnlockedSlot(int colorSlotID) {
		RandomizeSkinSlot(colorSlotID, true);
	}

	// Check if all skin items can be used for this character
	private bool IsSkinUsable() {
		// Index 0 refers to the pattern itself; slots use indices 1 to Version.
		if (!currSkinSlotSet.Info.CanBeUsed(0, SelectedCharacterKey)) {
			return false;
		}

		// Fails on the first missing item, an item CanBeUsed rejects, or any advanced setting
		// while AdvancedSkins is locked. Advanced settings are a positive Hue or Saturation, a
		// non-zero Brightness or a non-zero Offset.
		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SkinPattern.PatternSlot slot = currSkinSlotSet.GetSlotChecked(i);

			SkinPattern.SkinColor j = slot.PrimaryColor;
			if (j == null || !j.CanBeUsed(i, SelectedCharacterKey)) {
				return false;
			}

			if (slot.Hue > 0f && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
				return false;
			}

			SkinPattern.SkinColor k = slot.SecondaryColor;
			if (k == null || !k.CanBeUsed(i, SelectedCharacterKey)) {
				return false;
			}

			if (slot.Saturation > 0f && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
				return false;
			}

			SkinPattern.SkinTexture l = slot.SlotTexture;
			if (l == null || !l.CanBeUsed(i, SelectedCharacterKey)) {
				return false;
			}

			if (slot.Brightness != 0f && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
				return false;
			}

			if (slot.Offset.sqrMagnitude > 0f && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Re-applies the colour saved when the colour list opened, to the same slot and side.
	/// </summary>
	public void ApplyPendingColor() {
		ChangeSkinColor(SelectedSlot, skinColorSlotCopy, isSkinColorAltSlot);
	}

	/// <summary>
	/// Error callback for the unlock request. It returns true only for the two error strings it
	/// shows a dialog for; any other response code or string returns false.
	/// </summary>
	private static bool HandleUnlockError(DialogSystem.ResponseCode code, string error, bool showDialog) {
		if (code != DialogSystem.ResponseCode.Error) {
			return false;
		}

		switch (error) {
			case "NU":
			{
				if (showDialog) {
					DialogService.GetInstance().Show("TeamSetup", "NotEnoughUnlockPointsError", null, null, null, null, true,
						null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
				}

				return true;
			}

			case "AU":
			{
				if (showDialog) {
					DialogService.GetInstance().Show("TeamSetup", "FeatureAlreadyUnlockedError", null, null, null, null, true,
						null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
				}

				return true;
			}

			default:
				return false;
		}
	}

	/// <summary>
	/// Success callback. It pushes the pattern, textures and colours back through the Set* methods
	/// so the slot widgets refresh, then previews on the team.
	/// </summary>
	private void OnSkinItemsUnlocked(string response) {
		SetColorPattern(currSkinSlotSet.Info);

		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SetSlotTexture(i, currSkinSlotSet.GetSlotChecked(i).SlotTexture);
		}

		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SetSlotColor(i, currSkinSlotSet.GetSlotChecked(i).PrimaryColor);
			SetSlotAltColor(i, currSkinSlotSet.GetSlotChecked(i).SecondaryColor);
		}

		PreviewSkinOnTeam();

		// After a successful unlock, the unlock buttons are hidden and apply is enabled without
		// re-running the checks in HandleSkinChange.
		unlockSkinButton.Hide();
		unlockExclusiveSkinsButton.Hide();
		applyToTeamButton.SetInteractable(true);
	}

	public void HideColorPatternList() => colorPatternList.Hide();

	public void CopyColorPatternFromMenu() => CopyColorPattern();

	/// <summary>
	/// Loads a stored skin into the editor through the Set* methods only, so HandleSkinChange does
	/// not run here. It always writes slots 1 to 4, whatever the pattern's Version.
	/// </summary>
	public void ApplyLoadout(SkinPattern skinSlotSet) {
		// The pattern is set first so the slot groups shown match its Version.
		SetColorPattern(skinSlotSet.Info);

		// Slot 1
		SetSlotColor(1, skinSlotSet.GetSlotChecked(1).PrimaryColor);
		// Emission takes Hue on the primary side and Saturation on the alternate side.
		SetSlotEmission(1, skinSlotSet.GetSlotChecked(1).Hue, false);
		SetSlotAltColor(1, skinSlotSet.GetSlotChecked(1).SecondaryColor);
		SetSlotEmission(1, skinSlotSet.GetSlotChecked(1).Saturation, true);
		SetSlotTexture(1, skinSlotSet.GetSlotChecked(1).SlotTexture);
		// The stored Brightness is loaded as the texture scale.
		SetSlotTextureScale(1, skinSlotSet.GetSlotChecked(1).Brightness);
		SetSlotMoveSpeed(1, skinSlotSet.GetSlotChecked(1).Offset);

		// Slot 2
		SetSlotColor(2, skinSlotSet.GetSlotChecked(2).PrimaryColor);
		SetSlotEmission(2, skinSlotSet.GetSlotChecked(2).Hue, false);
		SetSlotAltColor(2, skinSlotSet.GetSlotChecked(2).SecondaryColor);
		SetSlotEmission(2, skinSlotSet.GetSlotChecked(2).Saturation, true);
		SetSlotTexture(2, skinSlotSet.GetSlotChecked(2).SlotTexture);
		SetSlotTextureScale(2, skinSlotSet.GetSlotChecked(2).Brightness);
		SetSlotMoveSpeed(2, skinSlotSet.GetSlotChecked(2).Offset);

		// Slot 3
		SetSlotColor(3, skinSlotSet.GetSlotChecked(3).PrimaryColor);
		SetSlotEmission(3, skinSlotSet.GetSlotChecked(3).Hue, false);
		SetSlotAltColor(3, skinSlotSet.GetSlotChecked(3).SecondaryColor);
		SetSlotEmission(3, skinSlotSet.GetSlotChecked(3).Saturation, true);
		SetSlotTexture(3, skinSlotSet.GetSlotChecked(3).SlotTexture);
		SetSlotTextureScale(3, skinSlotSet.GetSlotChecked(3).Brightness);
		SetSlotMoveSpeed(3, skinSlotSet.GetSlotChecked(3).Offset);

		// Slot 4
		SetSlotColor(4, skinSlotSet.GetSlotChecked(4).PrimaryColor);
		SetSlotEmission(4, skinSlotSet.GetSlotChecked(4).Hue, false);
		SetSlotAltColor(4, skinSlotSet.GetSlotChecked(4).SecondaryColor);
		SetSlotEmission(4, skinSlotSet.GetSlotChecked(4).Saturation, true);
		SetSlotTexture(4, skinSlotSet.GetSlotChecked(4).SlotTexture);
		SetSlotTextureScale(4, skinSlotSet.GetSlotChecked(4).Brightness);
		SetSlotMoveSpeed(4, skinSlotSet.GetSlotChecked(4).Offset);
	}

	/// <summary>
	/// Pushes the skin to TeamSetupScreen.DLGAADEFFCH. ConfirmUnlockedSkin and OnSkinItemsUnlocked
	/// call this only once the skin is fully unlocked.
	/// </summary>
	private void PreviewSkinOnTeam() {
		TeamSetupScreen a = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
		a.DLGAADEFFCH(currSkinSlotSet);
	}

	// Paste color pattern
	private void PasteColorPattern() {
		// A null Info means nothing has been copied yet.
		if (skinSlotSetCopy.Info != null) {
			SetColorPatternAndRefresh(skinSlotSetCopy.Info);
		}
	}

	public void PasteColorPatternButton() => PasteCopiedColorPattern();

	/// <summary>
	/// Previews only when every item is unlocked; otherwise it may start the unlock flow.
	/// </summary>
	private void ConfirmUnlockedSkin(bool tryUnlock = true) {
		if (!IsSkinUnlocked()) {
			if (tryUnlock) {
				TryUnlockSkin();
			}

			return;
		}

		PreviewSkinOnTeam();
	}

	// Paste skin slot
	public void OnPasteSkinColorButtonClick(int id) {
		// Colours and texture are pasted only when present in the buffer, while emissions, scale
		// and move speed are always pasted. Each step runs HandleSkinChange again.
		if (skinSlotCopy.PrimaryColor != null) {
			ChangeSkinColor(id, skinSlotCopy.PrimaryColor, false);
		}
		ChangeSkinColorEmission(id, skinSlotCopy.Hue, false);
		if (skinSlotCopy.SecondaryColor != null) {
			ChangeSkinColor(id, skinSlotCopy.SecondaryColor, true);
		}
		ChangeSkinColorEmission(id, skinSlotCopy.Saturation, true);
		if (skinSlotCopy.SlotTexture != null) {
			ChangeSkinTexture(id, skinSlotCopy.SlotTexture);
		}

		ChangeSkinTextureScale(id, skinSlotCopy.Brightness);
		ChangeSkinTextureMoveSpeed(id, skinSlotCopy.Offset);
	}

	// Check if all skin items are unlocked for this character
	private bool IsSkinUnlocked() {
		// Ownership check using IsAvailableFor, the same check the price and unlock paths use to
		// find items still to buy.
		if (!currSkinSlotSet.Info.IsAvailableFor(0, SelectedCharacterKey)) {
			return false;
		}

		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SkinPattern.SkinColor j = currSkinSlotSet.GetSlotChecked(i).PrimaryColor;
			if (j == null || !j.IsAvailableFor(i, SelectedCharacterKey)) {
				return false;
			}

			SkinPattern.SkinColor k = currSkinSlotSet.GetSlotChecked(i).SecondaryColor;
			if (k == null || !k.IsAvailableFor(i, SelectedCharacterKey)) {
				return false;
			}
		}

		// Textures are checked in a second pass after all colours.
		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SkinPattern.SkinTexture l = currSkinSlotSet.GetSlotChecked(i).SlotTexture;
			if (l == null || !l.IsAvailableFor(i, SelectedCharacterKey)) {
				return false;
			}
		}

		return true;
	}

	// Randomize one skin slot
	private void RandomizeSkinSlot(int colorSlotID, bool randomizeUnlocked = false) {
		// The colour pool is filtered by the unlocked flag, slot and character; the primary and
		// secondary colours are then drawn from it independently.
		SkinCustomizer.Instance.FillAllSkinColors(ref skinColorSlots, randomizeUnlocked, colorSlotID, SelectedCharacterKey);

		ChangeSkinColor(colorSlotID, CollectionUtil.GetRandom(skinColorSlots, null, null), false); // Main
		ChangeSkinColor(colorSlotID, CollectionUtil.GetRandom(skinColorSlots, null, null), true); // Alt

		// In unlocked-only mode with AdvancedSkins locked, emissions are left unchanged rather
		// than reset. The same rule applies to scale and move speed below.
		if (!randomizeUnlocked || FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
			// p is true about 25% of the time and p2 about 50%, each split evenly over its range.
			bool p = UnityEngine.Random.Range(0f, 4f) < 1f;
			bool p2 = UnityEngine.Random.Range(0f, 2f) < 1f;

			// Primary emission is random only when p is true and p2 false, about 12.5% of the
			// time; otherwise it is 0.
			ChangeSkinColorEmission(colorSlotID, !p || p2
				? 0f
				: UnityEngine.Random.Range(colorEmissionRange.x, colorEmissionRange.y), false);

			// Secondary emission is random only when both are true, also about 12.5%. Both
			// emissions are therefore never non-zero from the same roll.
			ChangeSkinColorEmission(colorSlotID, !p || !p2
				? 0f
				: UnityEngine.Random.Range(colorEmissionRange.x, colorEmissionRange.y), true);
		}

		SkinCustomizer.Instance.FillTextures(ref skinTextureSlots, randomizeUnlocked, colorSlotID, SelectedCharacterKey);

		ChangeSkinTexture(colorSlotID, CollectionUtil.GetRandom(skinTextureSlots, null, null));

		if (!randomizeUnlocked || FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
			bool p2 = UnityEngine.Random.Range(0f, 2f) < 1f;

			// About half the time the scale is drawn from textureScalingRange; otherwise it is 0.
			ChangeSkinTextureScale(colorSlotID, !p2
				? 0f
				: UnityEngine.Random.Range(textureScalingRange.x, textureScalingRange.y));
		}

		if (!randomizeUnlocked || FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins)) {
			bool p = UnityEngine.Random.Range(0f, 4f) < 1f;

			// About a quarter of the time X and Y are drawn independently from
			// textureMoveSpeedRange; otherwise both are zero.
			ChangeSkinTextureMoveSpeed(colorSlotID, !p
				? Vector2.zero
				: new Vector2(UnityEngine.Random.Range(textureMoveSpeedRange.x, textureMoveSpeedRange.y),
										UnityEngine.Random.Range(textureMoveSpeedRange.x, textureMoveSpeedRange.y)));
		}
	}

	// Copy skin
	public void OnCopySkinButtonClick() {
		CopyColorPattern();
		// Copies the pattern first, then all slots into the buffer.
		skinSlotSetCopy.CopySlotsFromSource(currSkinSlotSet);
	}

	private void RefreshAdvancedSkinsLockTags() {
		bool a = FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AdvancedSkins);

		// Tags are visible exactly while the feature is locked.
		foreach (RectTransform t in advancedSkinsLockTags) {
			UiVisibility.SetVisible(t, !a, false, VisibilityMode.Instant);
		}
	}

	// Randomize unlocked skin colors
	public void OnRandomizeUnlockedSkinColorButtonClick(int index) => RandomizeSkinSlot(index, true);

	// Randomize color pattern and all slots
	public void RandomizeSkin(bool isForUnlockedItems = false) {
		// The pattern is drawn first, so the loop covers the new pattern's Version slots.
		RandomizeColorPattern(isForUnlockedItems);

		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			RandomizeSkinSlot(i, isForUnlockedItems);
		}
	}

	private void PasteCopiedColorPattern() {
		if (skinSlotSetCopy.Info != null) {
			SetColorPatternAndRefresh(skinSlotSetCopy.Info);
		}
	}

	// Unlock locked skin items on the server
	private void UnlockSkinItems() {
		// Collects full paths of every locked item, skipping repeats, and sends them in one server
		// request.
		ListUtility.Reset(ref skinIDs, null);

		if (!currSkinSlotSet.Info.IsAvailableFor(0, SelectedCharacterKey)) {
			// Index 0 identifies the pattern; slots pass their own index.
			CollectionUtil.AddUnique(skinIDs, currSkinSlotSet.Info.GetFullPath(0, SelectedCharacterKey), null);
		}

		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SkinPattern.SkinColor j = currSkinSlotSet.GetSlotChecked(i).PrimaryColor;
			if (j != null && !j.IsAvailableFor(i, SelectedCharacterKey)) {
				CollectionUtil.AddUnique(skinIDs, j.GetFullPath(i, SelectedCharacterKey), null);
			}

			SkinPattern.SkinColor k = currSkinSlotSet.GetSlotChecked(i).SecondaryColor;
			if (k != null && !k.IsAvailableFor(i, SelectedCharacterKey)) {
				CollectionUtil.AddUnique(skinIDs, k.GetFullPath(i, SelectedCharacterKey), null);
			}
		}

		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SkinPattern.SkinTexture l = currSkinSlotSet.GetSlotChecked(i).SlotTexture;
			if (!l.IsAvailableFor(i, SelectedCharacterKey)) {
				CollectionUtil.AddUnique(skinIDs, l.GetFullPath(i, SelectedCharacterKey), null);
			}
		}

		GameServerController gs = GameServerController.Instance;

		// The path list and a single space go to StringUtil.NFBDBGKHLKK to build the items value.
		// OnSkinItemsUnlocked handles success and HandleUnlockError handles errors.
		gs.JLNAAMHGAGG<string>("UnlockCustomizationItems", new Dictionary<string, object> {
			{ "items", StringUtil.NFBDBGKHLKK(skinIDs, " ") }
		}, OnSkinItemsUnlocked, HandleUnlockError, "Unlock/Loading", "UnlockingSkins", true, -1f, true);
	}

	private void ChangeSkinTextureMoveSpeed(int id, Vector2 textureMoveSpeed) {
		SetSlotMoveSpeed(id, textureMoveSpeed);
		HandleSkinChange();
	}

	public void OnSkinTextureMoveSpeedXScrollbarChanged(float f) {
		// Maps the scrollbar into the move speed range and replaces only X, keeping the slot's
		// current Y. For example, range (-1, 1) at 0.75 gives X = 0.5.
		float s = textureMoveSpeedRange.x + f * (textureMoveSpeedRange.y - textureMoveSpeedRange.x);
		Vector2 a = currSkinSlotSet.GetSlotChecked(SelectedSlot).Offset;

		ChangeSkinTextureMoveSpeed(SelectedSlot, MathUtil.WithX(a, s));
	}

	public void OnColorPatternListOverlayClick() {
		// On non-mobile platforms, closing the list by the overlay restores the pattern present
		// when it opened; on mobile the current choice stays.
		if (!SessionManager3.GetInstance().IsMobilePlatform(true)) {
			RestorePreviousColorPattern();
		}

		colorPatternList.Hide();
	}

	// Try apply skin
	public void OnApplyToTeamButtonClick() {
		// Silently ignored unless IsSkinUsable passes.
		if (!IsSkinUsable()) {
			return;
		}

		TeamSetupScreen s = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
		s.ApplySkinToAllBots(currSkinSlotSet);
	}

	// Try unlock skin
	private void TryUnlockSkin() {
		// Already unlocked: preview only, with tryUnlock false so this does not call itself again.
		if (IsSkinUnlocked()) {
			ConfirmUnlockedSkin(false);

			return;
		}

		int j = GetUnlockPrice();
		int f = PageCache.Instance.GetUnlockPoints(); // User unlock points

		// For example, price 30 with 12 points opens the points panel asking for 18 more.
		if (j > f) { // Not enough points
			UnlockPointsPanel.Instance.Show(IapService.UnlockSource.TeamSetupScreen_UnlockSkinButton, j - f, null);
		} else {
			// The price is shown in the confirmation, and UnlockSkinItems is passed as its
			// callback.
			DialogService.GetInstance().Show("TeamSetup", "UnlockSkinDisclaimer", j.ToString(), null, UnlockSkinItems, null, true,
				null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Default, null, null, null, null);
		}
	}

	public void SetSlotTextureScale(int id, float textureScale) {
		currSkinSlotSet.SetSlotBrightness(id, textureScale);
	}

	// Check if all skin items are either exclusive or usable
	private bool IsSkinUnlockable() {
		// Each item passes if it has exclusive access or CanBeUsed accepts it; a null colour or
		// texture fails.
		if (!currSkinSlotSet.Info.HasExclusiveAccess() && !currSkinSlotSet.Info.CanBeUsed(0, SelectedCharacterKey)) {
			return false;
		}

		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SkinPattern.SkinColor j = currSkinSlotSet.GetSlotChecked(i).PrimaryColor;
			if (j == null || !j.HasExclusiveAccess() && !j.CanBeUsed(i, SelectedCharacterKey)) {
				return false;
			}

			SkinPattern.SkinColor k = currSkinSlotSet.GetSlotChecked(i).SecondaryColor;
			if (k == null || !k.HasExclusiveAccess() && !k.CanBeUsed(i, SelectedCharacterKey)) {
				return false;
			}
		}

		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SkinPattern.SkinTexture l = currSkinSlotSet.GetSlotChecked(i).SlotTexture;
			if (l == null || !l.HasExclusiveAccess() && !l.CanBeUsed(i, SelectedCharacterKey)) {
				return false;
			}
		}

		return true;
	}

	// Paste color pattern
	public void OnPasteColorPatternButtonClick() => PasteColorPattern();

	// Randomize skin colors
	public void OnRandomizeSkinColorButtonClick(int id) => RandomizeSkinSlot(id, false);

	// Randomize color pattern
	public void OnRandomizeColorPatternButtonClick() => RandomizeColorPattern(false);

	public void ApplyColorOption(SkinPattern.SkinColor colorSlot) {
		ChangeSkinColor(SelectedSlot, colorSlot, isSkinColorAltSlot);
	}

	public void OnColorPatternButtonClick() {
		// Saved so a cancel through RestorePreviousColorPattern can put the pattern back.
		colorPatternCopy = currSkinSlotSet.Info;
		// The list shows all patterns, not only unlocked ones.
		SkinCustomizer.Instance.FillColorPatterns(ref colorPatterns, false, 0, null);
		colorPatternList.SetItems(colorPatterns, null, false);
		colorPatternList.SelectItem(currSkinSlotSet.Info, null);
		colorPatternList.Show();
	}

	// Randomize unlocked skin
	public void OnRandomizeUnlockedSkinButtonClick() => RandomizeSkin(true);

	/// <summary>
	/// Maps the scrollbar into colorEmissionRange and applies it to the side chosen when the list
	/// opened.
	/// </summary>
	public void OnSkinColorEmissionScrollbarChanged(float f) {
		float s = colorEmissionRange.x + f * (colorEmissionRange.y - colorEmissionRange.x);

		ChangeSkinColorEmission(SelectedSlot, s, isSkinColorAltSlot);
	}

	/// <summary>
	/// Primary emission is written through SetSlotTint and alternate emission through
	/// SetSlotSaturationChecked.
	/// </summary>
	public void SetSlotEmission(int id, float colorEmission, bool isAlt = false) {
		if (isAlt) {
			currSkinSlotSet.SetSlotSaturationChecked(id, colorEmission);
		} else {
			currSkinSlotSet.SetSlotTint(id, colorEmission);
		}
	}

	public void OnSkinColorListOverlayClick() {
		// On non-mobile platforms, closing by the overlay re-applies the colour from when the list
		// opened, which undoes any pick made meanwhile.
		if (!SessionManager3.GetInstance().IsMobilePlatform(true)) {
			ApplyPendingColor();
		}

		skinColorList.Hide();
	}

	public void HideTextureListPanel() {
		skinTextureList.Hide();
	}

	public void RefreshTextureIfSelected(SkinPattern.SkinTexture textureSlot) {
		// Reference comparison against the selected slot's current texture; only a match restores
		// the saved texture.
		if (ReferenceEquals(currSkinSlotSet.GetSlotChecked(SelectedSlot).SlotTexture, textureSlot)) {
			RestorePreviousTexture();
		}
	}

	/// <summary>
	/// On non-mobile platforms, closing by the overlay restores the texture from when the list
	/// opened.
	/// </summary>
	public void OnSkinTextureListOverlayClick() {
		if (!SessionManager3.GetInstance().IsMobilePlatform(true)) {
			RestorePreviousTexture();
		}

		skinTextureList.Hide();
	}

	public void SetColorPatternAndRefresh(SkinPattern.PatternInfo colorPattern) {
		SetColorPattern(colorPattern);
		HandleSkinChange();
	}

	public void OnColorSlotTextureButtonClick(int id) {
		// Records the slot and its current texture so list callbacks, scrollbars and a cancel act
		// on this slot.
		SelectedSlot = id;

		SkinPattern.PatternSlot slot = currSkinSlotSet.GetSlotChecked(id);
		skinTextureSlotCopy = slot.SlotTexture;

		SkinCustomizer.Instance.FillTextures(ref skinTextureSlots, false, 0, null);
		skinTextureList.SetItems(skinTextureSlots, null, false);
		skinTextureList.SelectItem(slot.SlotTexture, null);
		skinTextureList.Show();
		UiVisibility.ApplyRelativePosition(skinTextureListPosRT, colorSlotsSkinTextureListRelPos[id - 1]);

		// Sets the three scrollbars from the slot's Brightness and Offset using the inverse range
		// mapping; each range's ends must differ.
		skinTextureScalingSB.value = (slot.Brightness - textureScalingRange.x) / (textureScalingRange.y - textureScalingRange.x);
		skinTextureMoveSpeedXSB.value = (slot.Offset.x - textureMoveSpeedRange.x) / (textureMoveSpeedRange.y - textureMoveSpeedRange.x);
		skinTextureMoveSpeedYSB.value = (slot.Offset.y - textureMoveSpeedRange.x) / (textureMoveSpeedRange.y - textureMoveSpeedRange.x);
	}

	public void HideColorList() {
		skinColorList.Hide();
	}

	public void OnColorSlotColorAltButtonClick(int id) => OpenSkinColorList(id, true);

	// Paste skin
	public void OnPasteSkinButtonClick() {
		// The pattern is pasted first, so the loop runs over the pasted pattern's Version; if
		// nothing was copied, the current Version is used.
		PasteColorPattern();

		for (int l = 1; l <= currSkinSlotSet.Info.Version; l++) {
			SkinPattern.PatternSlot i = skinSlotSetCopy.GetSlotChecked(l);

			if (i.PrimaryColor != null) {
				ChangeSkinColor(l, i.PrimaryColor, false);
			}
			ChangeSkinColorEmission(l, i.Hue, false);
			if (i.SecondaryColor != null) {
				ChangeSkinColor(l, i.SecondaryColor, true);
			}
			ChangeSkinColorEmission(l, i.Saturation, true);
			if (i.SlotTexture != null) {
				ChangeSkinTexture(l, i.SlotTexture);
			}

			ChangeSkinTextureScale(l, i.Brightness);
			ChangeSkinTextureMoveSpeed(l, i.Offset);
		}
	}

	/// <summary>
	/// Opens the purchase prompt for AdvancedSkins and refreshes the lock tags through the
	/// callback.
	/// </summary>
	public void OnUnlockAdvancedSkinsButtonClick() => FeatureUnlockIapPanel.Instance.ShowUnlockPrompt(
			FeatureUnlockManager.FeatureId.AdvancedSkins, IapService.UnlockSource.TeamSetupScreen_AdvancedSkinsButtons,
			RefreshAdvancedSkinsLockTags, null);

	// Set color pattern
	public void SetColorPattern(SkinPattern.PatternInfo colorPattern) {
		// Only writes the pattern and updates widgets; SetColorPatternAndRefresh also previews and
		// recomputes the buttons.
		currSkinSlotSet.Info = colorPattern;
		// The thumbnail depends on SelectedCharacterKey, so the key must be set first.
		colorPatternImg.sprite = currSkinSlotSet.Info.FindThumbnail(SelectedCharacterKey);

		// For example, with three groups and Version 2, groups 1 and 2 are shown and group 3 is
		// hidden.
		for (int i = 1; i <= colorSlotGroups.Length; i++) {
			RectTransform c = colorSlotGroups[i - 1];

			UiVisibility.SetVisible(c, i <= currSkinSlotSet.Info.Version, false, VisibilityMode.Instant);
		}
	}

	/// <summary>
	/// Same as OnApplyToTeamButtonClick: does nothing unless the skin is usable.
	/// </summary>
	public void ApplyLoadoutToTeam() {
		if (!IsSkinUsable()) {
			return;
		}

		TeamSetupScreen s = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
		s.ApplySkinToAllBots(currSkinSlotSet);
	}

	public void HideTextureList() {
		skinTextureList.Hide();
	}

	private void ChangeSkinTextureScale(int id, float textureScale) {
		SetSlotTextureScale(id, textureScale);
		HandleSkinChange();
	}

	// Unlock skin
	public void OnUnlockSkinButtonClick() => TryUnlockSkin();

	// Randomize color pattern
	private void RandomizeColorPattern(bool isForUnlockedItems = false) {
		// Draws from all patterns or only unlocked ones for this character, then applies and
		// refreshes.
		SkinCustomizer.Instance.FillColorPatterns(ref colorPatterns, isForUnlockedItems, 0, SelectedCharacterKey);
		SetColorPatternAndRefresh(CollectionUtil.GetRandom(colorPatterns, null, null));
	}

	public void RefreshPatternIfSelected(SkinPattern.PatternInfo colorPattern) {
		// Reference comparison: restores the saved pattern only when the given pattern is the one
		// now applied.
		if (ReferenceEquals(currSkinSlotSet.Info, colorPattern)) {
			RestorePreviousColorPattern();
		}
	}

	private void ChangeSkinColorEmission(int id, float colorEmission, bool isAlt = false) {
		SetSlotEmission(id, colorEmission, isAlt);
		HandleSkinChange();
	}

	public void RestorePreviousTexture() {
		ChangeSkinTexture(SelectedSlot, skinTextureSlotCopy);
	}

	// Get price of locked skin items
	private int GetUnlockPrice() {
		// Sums tier prices of locked items. Each item is counted only when AddUnique accepts its
		// variant key, so an item giving the same key twice is charged once.
		int rc = 0;

		ListUtility.Reset(ref skinIDs, null);

		// The pattern is priced with index 0.
		if (!currSkinSlotSet.Info.IsAvailableFor(0, SelectedCharacterKey) &&
				CollectionUtil.AddUnique(skinIDs, currSkinSlotSet.Info.GetVariantKey(0, SelectedCharacterKey), null)) {
			rc += currSkinSlotSet.Info.GetTierPrice();
		}

		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SkinPattern.SkinColor j = currSkinSlotSet.GetSlotChecked(i).PrimaryColor;
			if (j != null && !j.IsAvailableFor(i, SelectedCharacterKey) &&
					CollectionUtil.AddUnique(skinIDs, j.GetVariantKey(i, SelectedCharacterKey), null)) {
				rc += j.GetTierPrice();
			}

			SkinPattern.SkinColor k = currSkinSlotSet.GetSlotChecked(i).SecondaryColor;
			if (k != null && !k.IsAvailableFor(i, SelectedCharacterKey) &&
					CollectionUtil.AddUnique(skinIDs, k.GetVariantKey(i, SelectedCharacterKey), null)) {
				rc += k.GetTierPrice();
			}
		}

		// Textures are priced in a separate pass after all colours, sharing the same key list.
		for (int i = 1; i <= currSkinSlotSet.Info.Version; i++) {
			SkinPattern.SkinTexture l = currSkinSlotSet.GetSlotChecked(i).SlotTexture;
			if (!l.IsAvailableFor(i, SelectedCharacterKey) &&
					CollectionUtil.AddUnique(skinIDs, l.GetVariantKey(i, SelectedCharacterKey), null)) {
				rc += l.GetTierPrice();
			}
		}

		return rc;
	}

	/// <summary>
	/// Clears both skins on startup; LoadCharacter fills the edited one and a copy action fills the
	/// buffer.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		currSkinSlotSet = default;
		skinSlotSetCopy = default;
	}

	/// <summary>
	/// Routes to the primary or alternate setter, then refreshes preview and buttons.
	/// </summary>
	private void ChangeSkinColor(int id, SkinPattern.SkinColor colorSlot, bool isAlt = false) {
		if (isAlt) {
			SetSlotAltColor(id, colorSlot);
		} else {
			SetSlotColor(id, colorSlot);
		}

		HandleSkinChange();
	}

	public void OnSkinTextureScalingScrollbarChanged(float val) {
		// Maps the scrollbar into textureScalingRange, for example range (0.5, 2) at 0.5 gives
		// 1.25.
		float s = textureScalingRange.x + val * (textureScalingRange.y - textureScalingRange.x);

		ChangeSkinTextureScale(SelectedSlot, s);
	}

	public void SetSlotColor(int id, SkinPattern.SkinColor colorSlot) {
		currSkinSlotSet.SetSlotPrimaryColorChecked(id, colorSlot);
		// Also tints the slot's colour swatch; this reads colorSlot.Color.
		colorSlotColorImgs[id - 1].color = colorSlot.Color;
	}

	public void LoadCharacter(BotClass characterKey, SkinPattern skinSlotSet) {
		// Set before ApplyLoadout because the thumbnail lookup in SetColorPattern uses it.
		SelectedCharacterKey = characterKey;
		ApplyLoadout(skinSlotSet);
		Show();

		// Unlock buttons are cleared and apply enabled on load; HandleSkinChange recomputes them
		// after the first edit.
		unlockSkinButton.Hide();
		unlockExclusiveSkinsButton.Hide();
		applyToTeamButton.SetInteractable(true);

		RefreshAdvancedSkinsLockTags();
	}

	public void SetSlotAltColor(int id, SkinPattern.SkinColor colorSlot) {
		currSkinSlotSet.SetSlotSecondaryColor(id, colorSlot);
		// Tints the slot's alternate colour swatch.
		colorSlotColorAltImgs[id - 1].color = colorSlot.Color;
	}

	public void RestorePreviousColorPattern() {
		SetColorPatternAndRefresh(colorPatternCopy);
	}

	// Try unlock exclusive skins
	public void OnUnlockExclusiveSkinsButtonClick() => FeatureUnlockIapPanel.Instance.ShowUnlockPrompt(
			FeatureUnlockManager.FeatureId.ExclusiveSkins, IapService.UnlockSource.TeamSetupScreen_UnlockExclusiveSkinsButton,
			TryUnlockSkin, null);

	/// <summary>
	/// Same as the X handler, but replaces only Y and keeps the current X.
	/// </summary>
	public void OnSkinTextureMoveSpeedYScrollbarChanged(float f) {
		float s = textureMoveSpeedRange.x + f * (textureMoveSpeedRange.y - textureMoveSpeedRange.x);
		Vector2 a = currSkinSlotSet.GetSlotChecked(SelectedSlot).Offset;

		ChangeSkinTextureMoveSpeed(SelectedSlot, MathUtil.WithY(a, s));
	}

	public void SetSlotTexture(int id, SkinPattern.SkinTexture textureSlot) {
		// Updates the stored texture and the slot's tiled preview.
		currSkinSlotSet.SetSlotTextureChecked(id, textureSlot);
		colorSlotTextureImgs[id - 1].ReplaceItemData(textureSlot);
		// The alternate colour button appears only for textures whose MipLevel is 2 or more.
		colorSlotColorAltButtons[id - 1].SetVisible(textureSlot.MipLevel >= 2);
	}

	public void ApplySelectedSlotColor(SkinPattern.SkinColor colorSlot) {
		ChangeSkinColor(SelectedSlot, colorSlot, isSkinColorAltSlot);
	}

	public void SelectSlotAltColor(int id) => OpenSkinColorList(id, true);

	public void OnColorSlotColorButtonClick(int id) => OpenSkinColorList(id, false);

	public void RefreshSkinColorIfSelected(SkinPattern.SkinColor colorSlot) => RefreshColorIfSelected(colorSlot);
}
