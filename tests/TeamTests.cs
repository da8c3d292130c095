using System.Collections.Generic;
using System.Reflection;
using Gladiabots;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game as the start runs it, with its server stand-in; the team setup screen's parts reached through its fields
public abstract class TeamTest : GameTest
{
	protected readonly GameServerStub Server = StartServer();
	protected readonly TeamSetupScreen Screen;
	protected readonly BotSlotController Slots;
	protected readonly BotClassSelectPanel ClassPanel;
	protected readonly FolderNodeList Folders;
	protected readonly SkinCustomizationScreen SkinPanel;
	protected readonly ActionButton Ready, Back, UnlockSkinButton;
	protected readonly RectTransform ErrorGroup;
	protected readonly Text ErrorText, PointsText, UnlockPriceText;
	protected readonly ButtonListView ColorList;
	protected readonly CustomizationItemsConfig Skins;
	protected readonly AiBehaviorTree RushAI, CampAI;

	protected static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
	}

	protected TeamTest()
	{
		StartGame();
		Screen = ServiceLocator.Instance.Get<TeamSetupScreen>();
		Slots = Field<BotSlotController>(Screen, "teamSetupScene");
		ClassPanel = Field<BotClassSelectPanel>(Screen, "botClassListPanel");
		Folders = Field<FolderNodeList>(Field<AISelectPanel>(Screen, "aiListPanel"), "aiFolderList");
		SkinPanel = Field<SkinCustomizationScreen>(Screen, "customizationPanel");
		Ready = Field<ActionButton>(Screen, "readyButton");
		Back = Field<ActionButton>(Screen, "backButton");
		ErrorGroup = Field<RectTransform>(Screen, "teamCompositionErrorGroup");
		ErrorText = Field<TextLabel>(Screen, "teamCompositionErrorLabel").GetComponent<Text>();
		PointsText = Field<TextLabel>(Field<PointsPurchaseView>(Screen, "unlockPointsUI"), "pointsLabel").GetComponent<Text>();
		UnlockSkinButton = Field<ActionButton>(SkinPanel, "unlockSkinButton");
		UnlockPriceText = Field<TextLabel>(SkinPanel, "unlockButtonLabel").GetComponent<Text>();
		ColorList = Field<ButtonListView>(SkinPanel, "skinColorList");
		Skins = Field<CustomizationItemsConfig>(Object.FindObjectOfType<SkinCustomizer>(), "config");

		// AIs the player made, in two folders
		RushAI = new AiBehaviorTree("Attack/Rush");
		CampAI = new AiBehaviorTree("Defense/Camp");
		AIStorageManager.Instance.Add(RushAI, false);
		AIStorageManager.Instance.Add(CampAI, false);
	}

	public override void Dispose()
	{
		base.Dispose();
		Server.Dispose();
	}
}

public class TeamSetupTests : TeamTest
{

	static BotClass Class(string name)
	{
		return BotClassRepository.Instance.Find(name);
	}

	// the locomotion model a bot slot of the 3D scene shows
	string Model(int slot)
	{
		return Slots.GetBotSlot(slot).GetComponentInChildren<CharacterAnimationDriver>().name.Replace("(Clone)", "");
	}

	// the AI name a bot slot of the 3D scene shows
	string AILabel(int slot)
	{
		return Slots.GetBotSlot(slot).GetComponentInChildren<Text>(true).text;
	}

	// the element of an AI in a folder of the AI panel
	AIListItem AIItem(string folder, AiBehaviorTree ai)
	{
		for (int i = 0; i < Folders.GetItemCount(); i++)
		{
			var folderItem = (AIFolderItem)Folders.GetItemAt(i);
			if (folderItem.GetKey() != folder) continue;
			ListViewBase<AiBehaviorTree> ais = folderItem.GetItemSource();
			for (int j = 0; j < ais.GetItemCount(); j++)
				if (ais.GetItemAt(j).GetItem() == ai) return (AIListItem)ais.GetItemAt(j);
		}
		return null;
	}

	[Fact]
	public void TeamSetupAppliesClassAIAndPresetAndChecksTheComposition()
	{
		bool ready = false, back = false;
		Screen.ShowForGameType(null, MatchController2.GameMode2.Campaign, Match.GameMode.Collection, 1, null, () => ready = true, () => back = true);
		Assert.True(PlayerLoop.RunUntil(() => !DialogScreen.Instance.IsSaving(), 2000)); // the player's data pushed on showing
		Assert.True(Screen.IsShown());
		for (int i = 0; i < 3; i++) Assert.True(Slots.GetBotSlot(i).gameObject.activeSelf);

		// the first bot: the AIs by folder, its own one selected
		Screen.OnBotClick(0);
		Assert.True(AIItem("Attack", RushAI).IsSelected);

		// the whole team to sniper: refused (half of the team at most)
		ClassPanel.ShowBotClass(Class("Sniper"));
		ClassPanel.OnApplyToTeamButtonClick();
		Assert.True(ErrorGroup.gameObject.activeSelf);
		Assert.Equal("Too many bots of the same class: Sniper.", ErrorText.text);
		Assert.False(Ready.GetComponent<Button>().interactable);

		// the first bot to assault, with the AI clicked in its folder: two snipers of three are still too many
		ClassPanel.SelectBotClass(Class("Assault"));
		AIItem("Defense", CampAI).GetComponent<Button>().onClick.Invoke();
		Assert.True(ErrorGroup.gameObject.activeSelf);

		// the next bot to shotgun: accepted
		Screen.OnNextBotButtonClick();
		ClassPanel.SelectBotClass(Class("Shotgun"));
		Assert.False(ErrorGroup.gameObject.activeSelf);
		Assert.True(Ready.GetComponent<Button>().interactable);
		PlayerLoop.RunFrame();
		Assert.Equal(new[] { "Wheels", "Legs", "Hover" }, new[] { Model(0), Model(1), Model(2) });
		Assert.Equal("Defense/Camp", AILabel(0));

		// an AI for the whole team
		AIItem("Defense", CampAI).OnApplyToTeamButtonClick();
		Assert.Equal(new[] { "Defense/Camp", "Defense/Camp", "Defense/Camp" }, new[] { AILabel(0), AILabel(1), AILabel(2) });

		// another preset shows its own team (the default AI), and the first one comes back
		Screen.OnBackButtonClick();
		Screen.OnSetupButtonClick("2");
		Assert.Equal("Attack/Rush", AILabel(0));
		Screen.OnSetupButtonClick("0");
		Assert.Equal("Defense/Camp", AILabel(0));
		Match.TeamSetup2 setup = MatchController2.Instance.LoadPlayerConfig("0", Match.GameMode.Collection, 1);
		Assert.Equal(new[] { "Assault", "Shotgun", "Sniper" }, System.Array.ConvertAll(setup.Slots, s => s.WeaponName));
		Assert.Equal(new[] { CampAI.ID, CampAI.ID, CampAI.ID }, System.Array.ConvertAll(setup.Slots, s => s.BotId));

		// ready; back closes the open class list, then the selected bot, then the screen
		Ready.GetComponent<Button>().onClick.Invoke();
		Assert.True(ready);
		Screen.OnBotClick(1);
		Assert.True(ClassPanel.IsSelected());
		Back.GetComponent<Button>().onClick.Invoke();
		Assert.False(ClassPanel.IsSelected());
		Back.GetComponent<Button>().onClick.Invoke();
		Assert.Null(Screen.GetSelectedBot());
		Assert.True(Screen.IsShown());
		Back.GetComponent<Button>().onClick.Invoke();
		Assert.True(back);
		Assert.False(Screen.IsShown());
	}
}

public class SkinTests : TeamTest
{

	SkinPattern.SkinColor Color(string name)
	{
		foreach (SkinPattern.ColorGroup group in Skins.SkinBaseColors)
			foreach (SkinPattern.SkinColor color in group.Colors)
				if (color.Variant == name) return color;
		return null;
	}

	// the price the colour list shows for a colour, null when it shows none (unlocked)
	string PriceShown(string color)
	{
		for (int i = 0; i < ColorList.GetItemCount(); i++)
		{
			ListItemBase<SkinPattern.SkinColor> item = ColorList.GetItemAt(i);
			if (item.GetItem().Variant != color) continue;
			TextLabel price = item.transform.Find("Price").GetComponent<TextLabel>();
			return price.IsShown() ? price.GetText() : null;
		}
		return "no item";
	}

	SkinPattern.PatternInfo Pattern(string name)
	{
		return System.Array.Find(Skins.SkinColorPatterns, p => p.Variant == name);
	}

	// the skin saved for a bot of the shown team
	static CharacterSkin Saved(int slot)
	{
		return MatchController2.Instance.LoadPlayerConfig("0", Match.GameMode.Collection, 1).Slots[slot].Loadout;
	}

	// the material of the bot shown on a slot of the 3D scene
	Material Shown(int slot)
	{
		return Slots.GetBotSlot(slot).GetComponentInChildren<MeshRenderer>().sharedMaterials[0];
	}

	[Fact]
	public void SkinChangesArePreviewedSavedCopiedAppliedToTheTeamAndUnlockedWithPoints()
	{
		SkinCustomizationScreen skins = SkinPanel;
		Screen.ShowForGameType(null, MatchController2.GameMode2.Campaign, Match.GameMode.Collection, 1, null, () => { }, () => { });
		Assert.True(PlayerLoop.RunUntil(() => !DialogScreen.Instance.IsSaving(), 2000)); // the player's data pushed on showing
		Screen.OnBotClick(0);
		skins.OnSelectButtonClick();

		// colour and its emission, texture and its scale, of the first bot: shown on it and saved
		skins.OnColorSlotColorButtonClick(1);
		skins.ApplyColorOption(Color("DarkRed"));
		skins.OnSkinColorEmissionScrollbarChanged(0.5f);
		skins.OnColorSlotTextureButtonClick(1);
		skins.OnSkinTextureScalingScrollbarChanged(1f);
		Material shown = Shown(0);
		Assert.Equal((Color)new Color32(128, 24, 24, 255), shown.GetColor("_Color1"));
		Assert.Equal(1f, shown.GetFloat("_Color1Emission"));
		Assert.Equal(0.1f, shown.GetFloat("_Texture1Scale"), 4);
		Assert.Equal("801818", Saved(0).Head.PrimaryTint.ColorName);
		Assert.Equal(1f, Saved(0).Head.PrimaryTint.Intensity);
		Assert.Equal(1f, Saved(0).Head.Decal.Scale);

		// the skin copied onto the next bot, then onto the whole team
		skins.OnCopySkinButtonClick();
		Screen.OnNextBotButtonClick();
		skins.OnPasteSkinButtonClick();
		Assert.Equal("801818", Saved(1).Head.PrimaryTint.ColorName);
		Assert.NotEqual("801818", Saved(2).Head.PrimaryTint.ColorName);
		skins.OnApplyToTeamButtonClick();
		Assert.Equal("801818", Saved(2).Head.PrimaryTint.ColorName);
		Assert.Equal((Color)new Color32(128, 24, 24, 255), Shown(2).GetColor("_Color1"));

		// randomised among the unlocked items only: still usable, saved
		skins.OnRandomizeUnlockedSkinButtonClick();
		Assert.Equal("Plain", Saved(1).Key.Name);
		Assert.Equal("None", Saved(1).Head.Decal.Name);

		// the stripes pattern and orange cost more points than the player has: the store opens, they stay locked
		skins.OnColorPatternButtonClick();
		skins.SetColorPatternAndRefresh(Pattern("Stripes"));
		skins.OnColorSlotColorButtonClick(1);
		Assert.Equal("100", PriceShown("Orange"));
		Assert.Null(PriceShown("Red"));
		skins.ApplyColorOption(Color("Orange"));
		Assert.True(UnlockSkinButton.IsShown());
		Assert.Equal("200", UnlockPriceText.text);
		skins.OnUnlockSkinButtonClick();
		Assert.Contains("TeamSetupScreen_UnlockSkinButton", Application.lastOpenedUrl);
		Assert.Equal("Plain", Saved(1).Key.Name);

		// the stripes alone: the server takes the points and unlocks them for this class, the skin is saved
		skins.ApplyColorOption(Color("White"));
		skins.OnUnlockSkinButtonClick();
		DialogService.Instance.Confirm();
		string stripes = "SkinColorPattern-" + skins.SelectedCharacterKey.Name + "_Stripes";
		Assert.True(PlayerLoop.RunUntil(() => ConditionGate.Instance.HasKey(stripes), 2000));
		Assert.Equal("0", PointsText.text);
		Assert.Equal("Stripes", Saved(1).Key.Name);
		Assert.False(UnlockSkinButton.IsShown());
	}
}
