using System.Reflection;
using Gladiabots;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// A new player's first launch as the start runs it, with its server stand-in; the team setup opened by the header's button
public abstract class TeamTest : GameTest
{
	/// <summary>
	/// Field initialisers run before the constructor body, so the server is up before Program.Start
	/// makes its first calls.
	/// </summary>
	protected readonly GameServerStub Server = StartServer();
	protected readonly MainMenuScreen Menu;
	protected readonly TeamSetupScreen Screen;
	protected readonly BotSlotController Slots;
	protected readonly BotClassSelectPanel ClassPanel;
	protected readonly AISelectPanel AIPanel;
	protected readonly SkinCustomizationScreen SkinPanel;
	protected readonly AiBehaviorTree RushAI, CampAI;

	protected static T Field<T>(object owner, string name)
	{
		// GetField searches the runtime type and only sees private fields declared on that type
		// itself, not on its base classes. A renamed field makes GetValue throw
		// NullReferenceException, and a different field type makes the cast throw
		// InvalidCastException.
		return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
	}

	protected TeamTest()
	{
		// The services are looked up only after the start has registered them.
		Assert.True(Program.Start(), "the main menu did not show");
		Menu = ServiceLocator.Instance.Get<MainMenuScreen>();
		Screen = ServiceLocator.Instance.Get<TeamSetupScreen>();
		Slots = Field<BotSlotController>(Screen, "teamSetupScene");
		ClassPanel = Field<BotClassSelectPanel>(Screen, "botClassListPanel");
		AIPanel = Field<AISelectPanel>(Screen, "aiListPanel");
		SkinPanel = Field<SkinCustomizationScreen>(Screen, "customizationPanel");

		// AIs the player made, in two folders
		RushAI = new AiBehaviorTree("Attack/Rush");
		CampAI = new AiBehaviorTree("Defense/Camp");
		AIStorageManager.Instance.Add(RushAI, false);
		AIStorageManager.Instance.Add(CampAI, false);
	}

	// out of the first tutorial, the header's team setup button; the player's data is pushed on showing
	protected void OpenTeamSetup()
	{
		QuitTheFirstTutorial();
		Click(Menu, nameof(MainMenuScreen.OnTeamSetupButtonClick));
		// The player's data is saved when the screen shows. This waits at most 2000 for the save
		// to finish.
		Assert.True(PlayerLoop.RunUntil(() => !DialogScreen.Instance.IsSaving(), 2000));
		Assert.True(Screen.IsShown());
	}

	// a click on a bot of the 3D scene: the engine sends the mouse message to the slot whose collider takes clicks
	protected void ClickBot(int slot)
	{
		SceneBotController bot = Slots.GetBotSlot(slot);
		// This checks first, because RequireReceiver only reports a missing handler, not a
		// disabled collider.
		Assert.True(bot.isActiveAndEnabled && Field<Collider>(bot, "selectCollider").enabled, "bot " + slot + " takes no click");
		bot.SendMessage("OnMouseUp", SendMessageOptions.RequireReceiver);
	}

	// the pointer over a list element, then a click on it (its own button)
	protected static void Choose(Component element)
	{
		// Every hover handler gets the enter event before the click, so elements that act on hover
		// are in that state when clicked.
		foreach (IPointerEnterHandler part in element.GetComponents<IPointerEnterHandler>())
			part.OnPointerEnter(new PointerEventData(EventSystem.current));
		Click(element, "Click");
	}

	// the element of a list showing the value
	protected static ListItemBase<T> Item<T>(ItemCollection<T> list, System.Predicate<T> shows)
	{
		for (int i = 0; i < list.GetItemCount(); i++)
			if (shows(list.GetItemAt(i).GetItem())) return list.GetItemAt(i);
		// Returns null when no element shows the value, so a caller using the result fails there.
		return null;
	}

	public override void Dispose()
	{
		// The game shuts down before the server it talks to.
		base.Dispose();
		Server.Dispose();
	}
}

public class TeamSetupTests : TeamTest
{
	// the locomotion model a bot slot of the 3D scene shows
	string Model(int slot)
	{
		// Unity appends "(Clone)" to instantiated objects. It is removed here to compare with the
		// model names.
		return Slots.GetBotSlot(slot).GetComponentInChildren<CharacterAnimationDriver>().name.Replace("(Clone)", "");
	}

	// the AI name a bot slot of the 3D scene shows
	string AILabel(int slot)
	{
		// Inactive children are searched too, and the first Text found is taken.
		return Slots.GetBotSlot(slot).GetComponentInChildren<Text>(true).text;
	}

	ListItemBase<BotClass> ClassItem(string name)
	{
		return Item(Field<BotClassList>(ClassPanel, "botClassList"), c => c.Name == name);
	}

	// the element of an AI in a folder of the AI panel
	ListItemBase<AiBehaviorTree> AIItem(string folder, AiBehaviorTree ai)
	{
		FolderNodeList folders = Field<FolderNodeList>(AIPanel, "aiFolderList");
		for (int i = 0; i < folders.GetItemCount(); i++)
		{
			var folderItem = (AIFolderItem)folders.GetItemAt(i);
			// The folder key is the part of the AI path before the slash.
			if (folderItem.GetKey() == folder) return Item(folderItem.GetItemSource(), a => a == ai);
		}
		return null;
	}

	[Fact]
	public void TeamSetupAppliesClassAIAndPresetAndChecksTheComposition()
	{
		OpenTeamSetup();
		Button ready = Field<ActionButton>(Screen, "readyButton").GetComponent<Button>();
		RectTransform error = Field<RectTransform>(Screen, "teamCompositionErrorGroup");
		for (int i = 0; i < 3; i++) Assert.True(Slots.GetBotSlot(i).gameObject.activeSelf);

		// the first bot: the AIs by folder, its own one selected
		ClickBot(0);
		Assert.True(AIItem("Attack", RushAI).IsSelected);

		// the whole team to sniper: refused (half of the team at most)
		Click(ClassItem("Sniper"), nameof(MapSelectionItem.OnApplyToTeamButtonClick));
		Assert.True(error.gameObject.activeSelf);
		Assert.Equal("Too many bots of the same class: Sniper.", Field<TextLabel>(Screen, "teamCompositionErrorLabel").GetComponent<Text>().text);
		Assert.False(ready.interactable);

		// the first bot to assault, with the AI chosen in its folder: two snipers of three are still too many
		Choose(ClassItem("Assault"));
		Choose(AIItem("Defense", CampAI));
		Assert.True(error.gameObject.activeSelf);

		// the next bot to shotgun: accepted
		Click(Screen, nameof(TeamSetupScreen.OnNextBotButtonClick));
		Choose(ClassItem("Shotgun"));
		// One sniper of three is within half the team.
		Assert.False(error.gameObject.activeSelf);
		Assert.True(ready.interactable);
		// The models are checked after a frame has run.
		PlayerLoop.RunFrame();
		Assert.Equal(new[] { "Wheels", "Legs", "Hover" }, new[] { Model(0), Model(1), Model(2) });
		Assert.Equal("Defense/Camp", AILabel(0));

		// an AI for the whole team
		Click(AIItem("Defense", CampAI), nameof(AIListItem.OnApplyToTeamButtonClick));
		Assert.Equal(new[] { "Defense/Camp", "Defense/Camp", "Defense/Camp" }, new[] { AILabel(0), AILabel(1), AILabel(2) });

		// another preset shows its own team (the default AI), and the first one comes back
		Click(Screen, nameof(TeamSetupScreen.OnSetupButtonClick), "2");
		Assert.Equal("Attack/Rush", AILabel(0));
		Click(Screen, nameof(TeamSetupScreen.OnSetupButtonClick), "0");
		Assert.Equal("Defense/Camp", AILabel(0));
		// Although the sniper team was refused, the classes were still applied: slot 2 keeps
		// Sniper. A refusal only shows the error and disables ready.
		Match.TeamSetup2 setup = MatchController2.Instance.LoadPlayerConfig("0", Match.GameMode.Collection, 1);
		Assert.Equal(new[] { "Assault", "Shotgun", "Sniper" }, System.Array.ConvertAll(setup.Slots, s => s.WeaponName));
		Assert.Equal(new[] { CampAI.ID, CampAI.ID, CampAI.ID }, System.Array.ConvertAll(setup.Slots, s => s.BotId));

		// back closes the open class list, then the AI list, then the selected bot
		ClickBot(1);
		Assert.True(ClassPanel.IsSelected());
		Click(Screen, nameof(TeamSetupScreen.OnBackButtonClick));
		Assert.False(ClassPanel.IsSelected());
		Click(AIPanel, nameof(AISelectPanel.OnSelectButtonClick));
		Assert.True(AIPanel.IsSelected());
		Click(Screen, nameof(TeamSetupScreen.OnBackButtonClick));
		Assert.False(AIPanel.IsSelected());
		Click(Screen, nameof(TeamSetupScreen.OnBackButtonClick));
		Assert.Null(Screen.GetSelectedBot());
		Assert.True(Screen.IsShown());
	}

	[Fact]
	public void ATeamSetupOpenedDuringTheFirstTutorialShowsItsBots()
	{
		// the first tutorial leaves each slot's class to a draw, with the bot models of its own config
		Assert.True(PlayerLoop.RunUntil(() => TutorialManager.Instance.IsTutorialActive(), 2000));
		Click(Menu, nameof(MainMenuScreen.OnTeamSetupButtonClick));
		Assert.True(Screen.IsShown());
		for (int i = 0; i < 3; i++) Assert.NotNull(Slots.GetBotSlot(i).GetComponentInChildren<CharacterAnimationDriver>());
	}
}

public class SkinTests : TeamTest
{
	ListItemBase<SkinPattern.SkinColor> ColorItem(string name)
	{
		return Item(Field<ButtonListView>(SkinPanel, "skinColorList"), c => c.Variant == name);
	}

	// the price the colour list shows for a colour, null when it shows none (unlocked)
	string PriceShown(string color)
	{
		TextLabel price = ColorItem(color).transform.Find("Price").GetComponent<TextLabel>();
		return price.IsShown() ? price.GetText() : null;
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
		OpenTeamSetup();
		ClickBot(0);
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnSelectButtonClick));

		// the first slot's colour and its emission, alt colour, texture and its scale, of the first bot: shown on it and saved
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnColorSlotColorButtonClick), 1);
		Choose(ColorItem("DarkRed"));
		Slide(SkinPanel, nameof(SkinCustomizationScreen.OnSkinColorEmissionScrollbarChanged), 0.5f);
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnColorSlotColorAltButtonClick), 1);
		Choose(ColorItem("Blue"));
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnColorSlotTextureButtonClick), 1);
		Slide(SkinPanel, nameof(SkinCustomizationScreen.OnSkinTextureScalingScrollbarChanged), 1f);
		Material shown = Shown(0);
		// The emission slider at 0.5 gives the material an emission of 1, and 1 is also the saved
		// intensity.
		Assert.Equal((Color)new Color32(128, 24, 24, 255), shown.GetColor("_Color1"));
		Assert.Equal(1f, shown.GetFloat("_Color1Emission"));
		// The texture slider at 1 gives the material a scale of 0.1, while the saved scale is 1.
		Assert.Equal(0.1f, shown.GetFloat("_Texture1Scale"), 4);
		Assert.Equal("801818", Saved(0).Head.PrimaryTint.ColorName);
		Assert.Equal("3060D0", Saved(0).Head.SecondaryTint.ColorName);
		Assert.Equal(1f, Saved(0).Head.PrimaryTint.Intensity);
		Assert.Equal(1f, Saved(0).Head.Decal.Scale);

		// the skin copied onto the next bot, then onto the whole team
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnCopySkinButtonClick));
		Click(Screen, nameof(TeamSetupScreen.OnNextBotButtonClick));
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnPasteSkinButtonClick));
		Assert.Equal("801818", Saved(1).Head.PrimaryTint.ColorName);
		// Slot 2 is untouched until the skin is applied to the team.
		Assert.NotEqual("801818", Saved(2).Head.PrimaryTint.ColorName);
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnApplyToTeamButtonClick));
		Assert.Equal("801818", Saved(2).Head.PrimaryTint.ColorName);
		Assert.Equal((Color)new Color32(128, 24, 24, 255), Shown(2).GetColor("_Color1"));

		// randomised among the unlocked items only: still usable, saved
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnRandomizeUnlockedSkinButtonClick));
		// The randomiser picks only unlocked items, so the result can be saved without points.
		Assert.Equal("Plain", Saved(1).Key.Name);
		Assert.Equal("None", Saved(1).Head.Decal.Name);

		// the stripes pattern and orange cost more points than the player has: the store opens, they stay locked
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnColorPatternButtonClick));
		Choose(Item(Field<ItemListView2>(SkinPanel, "colorPatternList"), p => p.Variant == "Stripes"));
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnColorSlotColorButtonClick), 1);
		Assert.Equal("100", PriceShown("Orange"));
		Assert.Null(PriceShown("Red"));
		Choose(ColorItem("Orange"));
		ActionButton unlock = Field<ActionButton>(SkinPanel, "unlockSkinButton");
		Assert.True(unlock.IsShown());
		// The unlock button totals everything locked in the preview, the stripes and orange
		// together. Orange alone shows 100.
		Assert.Equal("200", Field<TextLabel>(SkinPanel, "unlockButtonLabel").GetComponent<Text>().text);
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnUnlockSkinButtonClick));
		// Without enough points the store link opens and nothing is saved, so slot 1 keeps the
		// Plain pattern.
		Assert.Contains("TeamSetupScreen_UnlockSkinButton", Application.lastOpenedUrl);
		Assert.Equal("Plain", Saved(1).Key.Name);

		// the stripes alone: the server takes the points and unlocks them for this class, the skin is saved
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnColorSlotColorButtonClick), 1);
		// With white chosen, the stripes are the only locked item left to buy.
		Choose(ColorItem("White"));
		Click(SkinPanel, nameof(SkinCustomizationScreen.OnUnlockSkinButtonClick));
		// The purchase waits for this confirmation before reaching the server.
		DialogService.Instance.Confirm();
		// The unlock key carries the class name, so it unlocks the stripes for this class only.
		string stripes = "SkinColorPattern-" + SkinPanel.SelectedCharacterKey.Name + "_Stripes";
		Assert.True(PlayerLoop.RunUntil(() => ConditionGate.Instance.HasKey(stripes), 2000));
		// Buying the stripes leaves the player with 0 points.
		Assert.Equal("0", ServiceLocator.Instance.Get<MatchStatusPanel>().GetComponentInChildren<PointsPurchaseView>().GetComponentInChildren<Text>().text);
		Assert.Equal("Stripes", Saved(1).Key.Name);
		Assert.False(unlock.IsShown());
	}
}
