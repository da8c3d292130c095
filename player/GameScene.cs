/*
 * Builds the objects of the scene named "Game" in code each time Unity loads it. Create seeds a
 * shared component list with the boot root's components, makes an inactive root and an inactive
 * prefab holder, then runs the section builders in a fixed order. Sections get scene components
 * through Add, which reuses one of the same exact type, and make child widgets and prefab parts
 * with New and Prefab, hooking buttons, toggles and scrollbars to their handlers. Several sections
 * read what earlier ones made, by field or by object path. Wire then fills every serialized field
 * still null, screens are hidden, and activating the root lets their Awake run on a complete
 * scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gladiabots;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The game scene, built in code as Unity would load it once the boot asks for it
public static class GameScene
{
	/// <summary>
	/// Parent of every component Add makes when no parent is given. It stays inactive while Create
	/// builds, so no component under it wakes before all fields are set and wired.
	/// </summary>
	static GameObject root;
	/// <summary>
	/// Holder of the prefab objects that lists clone from. Nothing here activates it, so behaviours
	/// under it never run. Later sections find objects under it by name, such as "AINodeViewer" and
	/// "FilterPanelCategory".
	/// </summary>
	static GameObject prefabs;
	/// <summary>
	/// The scene's components: first those under the boot root, then each one Add makes. Add and
	/// Part search it by exact type, and Part also by singleton base. Objects made with New or
	/// Prefab are never added, so two owners whose fields ask Part for an unlisted type each get
	/// their own part.
	/// </summary>
	static readonly List<Component> components = new List<Component>();

	// Unity loads the scene's objects when the scene is loaded
	public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// Any other scene's load is ignored. Each load of "Game" rebuilds everything from scratch,
		// which is why Create empties the static list first.
		if (scene.name == "Game") Create();
	}

	// A component of the scene on its own object (the boot's services live on in it)
	static T Add<T>(Transform parent = null, string name = null) where T : Component
	{
		// Matches the exact runtime type, so a listed subclass doesn't answer Add of its base. A
		// found component comes back as it is, whatever parent or name is passed. Add<OptionsMenu>
		// in Menus and Settings, and Add<TeamSetupScreen> in TeamSetup, Skins and Tutorial, all
		// return one object each.
		T found = components.OfType<T>().FirstOrDefault(c => c.GetType() == typeof(T));
		if (found != null) return found;
		// A null parent means the scene root. The object is named after the type unless a name is
		// given, as for the CanvasScaler's "Canvas" object.
		T component = New<T>(parent ?? root.transform, name);
		components.Add(component);
		return component;
	}

	// A new object holding the component, as a part of a screen or of a prefab
	static T New<T>(Transform parent, string name = null) where T : Component
	{
		// Parented without keeping world position, so the object takes its parent's local space.
		// Without a name it is named after the type, for example "ModeToggle".
		var go = new GameObject(name ?? typeof(T).Name);
		go.transform.SetParent(parent, false);
		// A RectTransform comes first, so every object made here is laid out as UI, meshes and 3D
		// slots included. Asking for a RectTransform returns it at once, which gives a bare
		// container or the GameObject a field needs.
		go.AddComponent<RectTransform>();
		if (typeof(T) == typeof(RectTransform)) return go.GetComponent<T>();
		// The built-in widget each game wrapper sits on is added before the wrapper: a TextLabel
		// gets a Text, an ActionButton a Button, a ModeToggle a Toggle. Later
		// GetComponent<Button>() and GetComponent<Toggle>() calls on these objects therefore find
		// one.
		if (typeof(TextLabel).IsAssignableFrom(typeof(T))) go.AddComponent<Text>();
		if (typeof(ActionButton).IsAssignableFrom(typeof(T))) go.AddComponent<Button>();
		if (typeof(ModeToggle).IsAssignableFrom(typeof(T))) go.AddComponent<Toggle>();
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// A prefab: an asset outside the scene, under the inactive holder
	static T Prefab<T>(string name = null) where T : Component
	{
		// A prefab is made under the inactive holder and is not listed. Add and Part never return
		// it, and Create's loop over new components skips it; Create wires prefab behaviours in a
		// separate pass at depth 2.
		return New<T>(prefabs.transform, name);
	}

	/// <summary>
	/// True when the type, or a base class below MonoBehaviour, declares a static field of its own
	/// class, such as an Instance field. A subclass of such a class also counts, because the base's
	/// field is found when the walk reaches the base. A chain that never meets MonoBehaviour runs
	/// on to null and can still match on the way.
	/// </summary>
	static bool IsSingleton(Type type)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				if (f.FieldType == t) return true;
		return false;
	}

	// The scene's object for each serialized field left empty: a service or screen the scene holds
	public static T Wire<T>(T component, int depth = 3) where T : Component
	{
		// Walks from the runtime type up to, but not including, MonoBehaviour or Component. At
		// each level it reads only the fields that class declares, so inherited private fields are
		// still seen at their own level.
		for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				Type type = field.FieldType;
				// Skips every field that already holds a value. That covers every value-type
				// field, since ints, floats, vectors and enums box to non-null, and every field a
				// section set. Fields Unity wouldn't serialize, neither public nor marked
				// SerializeField, are skipped too.
				if (field.GetValue(component) != null || !field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) continue;
				// Each null kind gets its own value: strings become empty, and concrete component
				// arrays get one hooked part while depth lasts. Other arrays become empty, List<>
				// fields get a new list, and GameObject fields get a child container named after
				// the field. Concrete component fields get a hooked part. Abstract component types
				// and any other reference type stay null.
				if (type == typeof(string)) field.SetValue(component, "");
				else if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()) && !type.GetElementType().IsAbstract && depth > 0)
				{
					// A one-element array whose element Part makes under the field's name, hooked
					// as a single field would be. An ActionButton[] field named "slotButtons" gets
					// one child "slotButtons". At depth 0 the array is left empty instead.
					Array items = Array.CreateInstance(type.GetElementType(), 1);
					items.SetValue(Hook(component, field.Name, Part(component, type.GetElementType(), field.Name, depth)), 0);
					field.SetValue(component, items);
				}
				else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(component, Activator.CreateInstance(type));
				else if (type == typeof(GameObject)) field.SetValue(component, New<RectTransform>(component.transform, field.Name).gameObject);
				else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) field.SetValue(component, Hook(component, field.Name, Part(component, type, field.Name, depth)));
			}
		// Returns the same component, so calls chain as Wire(New<...>(...).Set(...)).
		return component;
	}

	// the field's widget calls its owner's handler of the same name (xButton: OnXButtonClick, xToggle: OnXToggleValueChanged...)
	static Component Hook(Component owner, string field, Component part)
	{
		// Looks for a public method named On, plus the field name, plus Click, ValueChanged or
		// Changed, ignoring case. Field "closeButton" finds OnCloseButtonClick, and
		// "negativeToggle" would find OnNegativeToggleValueChanged.
		string name = "On" + field;
		Selectable widget = part.GetComponent<Selectable>();
		MethodInfo handler = owner.GetType().GetMethods().FirstOrDefault(m => new[] { name + "Click", name + "ValueChanged", name + "Changed" }.Contains(m.Name, StringComparer.OrdinalIgnoreCase));
		// Listeners go only on a part that has a Selectable and sits on an object other than its
		// owner's, so a part found on the owner's own object is not made to call its owner.
		// Without a matching handler the part is still returned, just unhooked.
		if (widget != null && handler != null && part.gameObject != owner.gameObject) Persistent(widget, owner, handler);
		return part;
	}

	// a call of the scene file: a button's click, a toggle's or a scrollbar's change hands its value on where the handler takes it
	static void Persistent(Selectable widget, Component owner, MethodInfo handler)
	{
		// Persistent calls are stored on the event itself, so Instantiate copies them into clones
		// of a prefab, unlike listeners added with AddListener.
		bool takesValue = handler.GetParameters().Length == 1;
		// A Button always gets a parameterless call. A Toggle passes its bool only to a
		// one-parameter handler, and otherwise gets a void call on each change. A Scrollbar passes
		// its float. Other Selectables, such as an InputField, get nothing. The Toggle-with-value
		// test must come before the plain Toggle test, which matches any toggle.
		if (widget is Button button) UnityEventTools.AddPersistentListener(button.onClick, (UnityAction)handler.CreateDelegate(typeof(UnityAction), owner));
		else if (widget is Toggle toggle && takesValue) UnityEventTools.AddPersistentListener(toggle.onValueChanged, (UnityAction<bool>)handler.CreateDelegate(typeof(UnityAction<bool>), owner));
		else if (widget is Toggle option) UnityEventTools.AddVoidPersistentListener(option.onValueChanged, (UnityAction)handler.CreateDelegate(typeof(UnityAction), owner));
		else if (widget is Scrollbar bar) UnityEventTools.AddPersistentListener(bar.onValueChanged, (UnityAction<float>)handler.CreateDelegate(typeof(UnityAction<float>), owner));
	}

	static Component Part(Component owner, Type type, string name, int depth)
	{
		// First an exact-type match among listed components. Then, for a singleton type, any
		// listed component that is an instance of it, subclasses included, so a field typed as a
		// singleton base gets the scene's one instance.
		Component existing = components.FirstOrDefault(c => c.GetType() == type) ?? (IsSingleton(type) ? components.FirstOrDefault(type.IsInstanceOfType) : null);
		if (existing != null) return existing;
		// Next, a fitting component on the owner's own object, other than the owner and its
		// transform. A Button field on an ActionButton gets the Button that New put there.
		Component own = owner.GetComponents<Component>().FirstOrDefault(c => c != owner && !(c is Transform) && type.IsInstanceOfType(c));
		if (own != null) return own;
		// New is generic, so its closed form for the runtime type is built by reflection. The new
		// part is a child named after the field and is not listed.
		MethodInfo make = typeof(GameScene).GetMethod(nameof(New), BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(type);
		Component part = (Component)make.Invoke(null, new object[] { owner.transform, name });
		// A newly made MonoBehaviour is wired one level less deep, so nesting stops. Wire at 3
		// gives parts wired at 2, then 1, then 0, and parts at 0 are made but not wired. Built-in
		// UI behaviours such as Button, Image, Text and Toggle are never wired here.
		if (depth > 0 && part is MonoBehaviour && !(part is UnityEngine.EventSystems.UIBehaviour)) Wire(part, depth - 1);
		// Runs after the nested Wire, so it replaces whatever Wire put in the category. The key is
		// owner type name, a dot, then the field name. AIEditorPanel's actionLabel finds
		// "AI/AINodeAction", and a field missing from the table gets "Common".
		if (part is TextLabel) part.Set("category", labelCategories.TryGetValue(owner.GetType().Name + "." + name, out string category) ? category : "Common");
		return part;
	}

	// the text category of a label made for an owner's field, where the game gives it keys; the others show raw texts ("Common")
	static readonly Dictionary<string, string> labelCategories = new Dictionary<string, string>
	{
		{ "ActionSlotView.label", "AI/AINodeAction" },
		{ "AIEditorPanel.actionLabel", "AI/AINodeAction" },
		{ "ConditionItemView.label", "AI/AINodeCondition" },
		{ "AIEditorPanel.conditionLabel", "AI/AINodeCondition" },
		{ "MissionItemView.label", "AI/AINodeTargetType" },
		{ "CategoryItemView.label", "AI/AINodeTargetType" },
		{ "AIEditorPanel.targetTypeLabel", "AI/AINodeTargetType" },
		{ "AIEditorPanel.conditionParamTargetTypeLabel", "AI/AINodeTargetType" },
		{ "SelectorItemView.label", "AI/AINodeTargetSelector" },
		{ "AIEditorPanel.actionSelectorLabel", "AI/AINodeTargetSelector" },
		{ "AIFilterItemView.label", "AI/AINodeTargetFilter" },
		{ "ActionCategoryView.label", "AI/AINodeActionCategory" },
		{ "ConditionListHolder.label", "AI/AINodeConditionCategory" },
		{ "CategoryIconItem.label", "AI/AINodeTargetTypeCategory" },
		{ "CategorySelectorPanel.label", "AI/AINodeTargetSelectorCategory" },
		{ "CategoryFilterPanel2.label", "AI/AINodeTargetFilterCategory" },
		{ "MultiplayerMatchUIListElement.leftPlayerNameLabel", "Multiplayer" },
		{ "MultiplayerMatchUIListElement.rightPlayerNameLabel", "Multiplayer" },
		{ "MultiplayerScreen.playButtonLabel", "Multiplayer" },
		{ "MatchResultScreen.leagueScoreRewardLabel", "MatchResult" },
		{ "MatchResultScreen.xpRewardLabel", "MatchResult" },
	};

	public static void Create()
	{
		// The list is static and outlives a load of the scene, so it is emptied before each build.
		components.Clear();
		// The boot root is found as the parent of SharedConfigManager's object. Its components,
		// inactive ones included and transforms excluded, are what Add and Part reuse first, so
		// the game scene points at the boot's services rather than new copies.
		components.AddRange(SharedConfigManager.Instance.transform.parent.GetComponentsInChildren<Component>(true).Where(c => !(c is Transform)));
		root = new GameObject("Game");
		// Components added under an inactive object don't get Awake until it is activated, so
		// every field can be set first, as in a loaded scene.
		root.SetActive(false);
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		// Index of the first component a section adds. The boot's components before it are reused
		// but neither rewired nor hidden.
		int booted = components.Count;

		// Order matters. Art uses the boot's BotModelManager and SharedConfigManager. Skins and
		// Tutorial reuse the TeamSetupScreen that TeamSetup made and find its children by path.
		// AIEditor makes the AINodeViewer prefab that Match looks up by name. Tutorial reads
		// button fields that Match and AIEditor set, so they must be filled by then.
		Services();
		Art();
		Menus();
		Settings();
		SoloMenu();
		TeamSetup();
		Skins();
		Unlocks();
		AIEditor();
		Match();
		Multiplayer();
		Tutorial();

		// Wires every component the sections added at depth 3, over a copy of the list. Fields the
		// sections already set are kept, since Wire only fills null ones.
		foreach (Component c in components.Skip(booted).ToList()) Wire(c);
		// GetComponentsInChildren with true reaches the inactive prefab objects. Elements wired
		// here at depth 2 get their missing labels, buttons and lists, and their labels take
		// categories from labelCategories.
		foreach (MonoBehaviour b in prefabs.GetComponentsInChildren<MonoBehaviour>(true))
		{
			// a list element clicked on its own button only shows its selection on its toggle
			FieldInfo selection = b.GetComponent<Button>() != null ? Field(b, "advancedToggle") : null;
			// Applies only to an element with a Button on its own object and a still-null
			// advancedToggle. It gets a shown-only toggle before Wire, which would otherwise make
			// a plain one and hook it to a handler. Field returns null for types without
			// advancedToggle, so those are skipped.
			if (selection != null && selection.GetValue(b) == null) selection.SetValue(b, Selection(b));
			Wire(b, 2);
		}
		// Only components the sections added are touched; boot components keep their own active
		// state.
		foreach (Component c in components.Skip(booted)) ScreenShown(c);
		// Activating the root wakes its active children. The prefab holder is a separate root and
		// stays inactive.
		root.SetActive(true);
		// the home screen opens once the scene's components have started
		CoroutineRunner.Instance.RunDelayed(() => ServiceLocator.Instance.Open<MainMenuScreen2>(), 0f);
	}

	// the full screens and panels start hidden, but for the main menu's header and footer; the home screen is opened as a screen
	static void ScreenShown(Component c)
	{
		// Only screen and panel kinds are touched. Each is set active only if it is the main menu
		// or the match status panel, so MultiplayerScreen, for example, starts hidden. Other
		// components keep their state.
		if (c is SceneBase || c is AIEditorScreen || c is SkinCustomizationScreen || c is PanelBase)
			c.gameObject.SetActive(c is MainMenuScreen || c is MatchStatusPanel);
	}

	// services and stores of the scene
	static void Services()
	{
		// Each Add returns a boot component of the same exact type when there is one, so only
		// missing services get new objects. Later sections asking for SettingsManager,
		// FeatureUnlockManager or LoadingPanel get these same instances.
		Add<PlayerPrefsManager>();
		Add<SessionManager2>();
		Add<SessionManager3>();
		Add<SingletonHolder>();
		Add<FeatureConfigManager>();
		Add<FeatureUnlockManager>();
		Add<CoroutineRunner>();
		Add<PresenceService>();
		Add<AccessibilityService>();
		Add<InputBlocker>();
		Add<TouchTracker>();
		Add<AdsManager>();
		Add<SettingsManager>();
		Add<CanvasScaler>(null, "Canvas");
		// The boot puts its LoadingPanel under its own "UI" object, outside the boot root. It
		// isn't listed, so this makes the scene's own panel, which AIEditor's viewer also uses.
		Add<LoadingPanel>();
	}

	// the bot models and skins: placeholder meshes on the original material, blank textures
	static void Art()
	{
		// One material object, named BotOriginal, shared by the skin config, the SkinCustomizer
		// and every model mesh made below.
		var original = new Material((Shader)null) { name = "BotOriginal" };
		CustomizationItemsConfig skins = Assets.Load<CustomizationItemsConfig>();
		// The loaded config asset is changed in memory. Its original material is set, and each
		// skin texture gets its own new blank 64 by 64 Texture2D.
		skins.OriginalMaterial = original;
		foreach (SkinPattern.SkinTexture texture in skins.SkinTextures) texture.Texture = new Texture2D(64, 64);
		Add<SkinCustomizer>().Set("config", skins).Set("botSkinMaterial", original);
		GladiabotsGameConfig gameConfig = SharedConfigManager.Instance.GameConfig;
		// BotModelManager.Instance is the boot's manager, which the boot set up with its models
		// config.
		List<BotModel> models = BotModelManager.Instance.GetAll();
		// Distinct model names give one prefab each, so three bots sharing one locomotion model
		// yield one locomotion prefab. Both arrays replace the prefab lists of the shared game
		// config.
		gameConfig.LocomotionModulePrefabs = models.Select(m => m.LocomotionModel).Distinct().Select(m => Model<CharacterAnimationDriver>(m, original)).ToArray();
		gameConfig.WeaponModulePrefabs = models.Select(m => m.WeaponModel).Distinct().Select(m => Model<WeaponFeedback>(m, original)).ToArray();
	}

	static GameObject Model<T>(string name, Material original) where T : BotAnimator
	{
		T model = Prefab<T>(name);
		// The mesh is a child named "Mesh", with the RectTransform that New gives every object,
		// and draws only with the shared material.
		MeshRenderer mesh = New<MeshRenderer>(model.transform, "Mesh");
		mesh.sharedMaterials = new[] { original };
		// Animator and MeshColorController sit on the model's own object, and the colour
		// controller drives only the child mesh. The empty ProceduralAnimation array is non-null,
		// so Create's wiring of prefabs leaves it empty rather than filling it.
		model.Set("modelAnimator", model.gameObject.AddComponent<Animator>())
			.Set("meshRndsController", model.gameObject.AddComponent<MeshColorController>().Set("renderers", new Renderer[] { mesh }))
			.Set("proceduralAnimations", new ProceduralAnimation[0]);
		return model.gameObject;
	}

	// the header, the home screen, the extras and the footer
	static void Menus()
	{
		// MainMenuScreen's buttons are only hooked, not stored. MainMenuScreen2 keeps three of its
		// buttons in fields as the RectTransforms that MenuButton returns.
		MainMenuScreen menu = Add<MainMenuScreen>();
		MenuButton(menu, "TeamSetupButton", menu.OnTeamSetupButtonClick);
		MenuButton(menu, "SoloButton", menu.OnSoloButtonClick);
		MenuButton(menu, "MultiplayerButton", menu.OnMultiplayerButtonClick);
		MenuButton(menu, "AIEditorButton", menu.OnAIEditorButtonClick);
		MenuButton(menu, "ExtrasButton", menu.OnExtrasButtonClick);
		MenuButton(menu, "TeamSetupReturnButton", menu.OnTeamSetupReturnClick);
		MenuButton(menu, "TeamSetupExitButton", menu.OnTeamSetupExitClick);
		MainMenuScreen2 home = Add<MainMenuScreen2>();
		home.Set("tutorialButton", MenuButton(home, "TutorialButton", home.OnTutorialButtonClick))
			.Set("campaignButton", MenuButton(home, "CampaignButton", home.OnCampaignButtonClick))
			.Set("multiplayerButton", MenuButton(home, "MultiplayerButton", home.OnMultiplayerButtonClick));
		MenuButton(home, "QuitButton", home.OnQuitButtonClick);
		// Made here; Settings gets this same menu back from Add and puts the SettingsButton on it.
		Add<OptionsMenu>();
		Add<MatchStatusPanel>();
		Add<BgmVolumeSetting>();
		ConsoleCommands commands = Add<ConsoleCommands>();
		MenuButton(commands, "BugReportButton", commands.OnBugReportButtonClick);
	}

	// a button of the screen whose click calls the handler, as the scene file wires it
	static RectTransform MenuButton(Component screen, string name, UnityAction onClick)
	{
		// New<Button> adds the Button and Clicked gives it a persistent call. The object's
		// RectTransform is returned for fields that hold a rect.
		return Clicked(New<Button>(screen.transform, name), onClick).GetComponent<RectTransform>();
	}

	// the settings screen, opened from the extras: audio channels, toggles, UI scales, account, data and debug buttons, its quality and language lists
	static void Settings()
	{
		AudioAndGameSettingsScreen settings = Add<AudioAndGameSettingsScreen>();
		// Add finds the OptionsMenu from Menus, so the settings screen opens through a button on
		// that menu, which calls settings.Show.
		MenuButton(Add<OptionsMenu>(), "SettingsButton", settings.Show);
		Audio(settings, "Master", settings.OnAudioMasterSettingChanged);
		Audio(settings, "BGM", settings.OnAudioBGMSettingChanged);
		Audio(settings, "SFX", settings.OnAudioSFXSettingChanged);
		Audio(settings, "UI", settings.OnAudioUISettingChanged);
		// Account buttons go into two arrays, notConnectedButtons and connectedButtons. All of
		// them get runtime click listeners from GameButton.
		settings.Set("mouseButtonShortcutsToggle", Toggled(New<Toggle>(settings.transform, "MouseButtonShortcuts"), settings.OnMouseButtonShortcutsValueChanged))
			.Set("mpMatchResultRevealToggle", Toggled(New<Toggle>(settings.transform, "MPMatchResultReveal"), settings.OnMultiplayerMatchResultRevealToggleValueChanged))
			.Set("resetAIsButton", Clicked(New<Button>(settings.transform, "ResetAIsButton"), settings.OnResetPlayerAIsButtonClick))
			.Set("notConnectedButtons", new[] { GameButton(settings, "LoginOrRegisterButton", settings.OnLoginOrRegisterButtonClick) })
			.Set("connectedButtons", new[] { GameButton(settings, "ChangeAccountButton", settings.OnChangeAccountButtonClick),
				GameButton(settings, "SetEmailButton", settings.OnSetEmailButtonClick), GameButton(settings, "GetSecurityCodeButton", settings.OnGetSecurityCodeButtonClick) });
		// These three toggles pass their bool to a handler but aren't kept in fields.
		Toggled(New<Toggle>(settings.transform, "DebugExchanges"), settings.OnDebugExchangesToggleValueChanged);
		Toggled(New<Toggle>(settings.transform, "DebugUI"), settings.OnDebugUIToggleValueChanged);
		Toggled(New<Toggle>(settings.transform, "ColorBlindAdditionalIcons"), settings.OnColorBlindAdditionalIconsToggleValueChanged);
		// Handlers without a field get buttons named after the handler method, such as
		// "OnCloseButtonClick".
		Buttons(settings, settings.OnCloseButtonClick, settings.OnPushPlayerDataButtonClick, settings.OnPullPlayerDataButtonClick, settings.OnImportDefaultPlayerAIsButtonClick,
			settings.OnUpdateLocalizationDataButtonClick, settings.OnSyncSteamStatsButtonClick, settings.OnResetMultiplayerMatchesStorageButtonClick, settings.OnTestAdsButtonClick);
		// Each scale gets a button whose stored float is passed on click, so the 1.25 button calls
		// OnUIScalingButtonClick(1.25f).
		foreach (float scale in new[] { 1f, 1.25f, 1.5f }) Button<float>(settings, "UIScale" + scale, settings.OnUIScalingButtonClick, scale);
		// Option returns the GameObject, so the component is fetched back. Its Name label uses the
		// "Settings/Quality" category, and the list gets the prefab before the list is wired.
		QualityOptionItem quality = Option<QualityOptionItem>("QualityOption").GetComponent<QualityOptionItem>();
		ListOf<StringOption>(settings, "qualityList", quality.Set("qualityNameLabel", Label(quality, "Name", "Settings/Quality")).gameObject);
		ListOf<OptionButtonItem>(settings, "languageList", Option<LanguageOptionView>("LanguageOption"));
	}

	// an audio channel's toggle and volume scrollbar, both calling the channel's handler
	static void Audio(AudioAndGameSettingsScreen settings, string channel, UnityAction changed)
	{
		// Children are named after the channel, "BGMToggle" and "BGMVolume" for BGM. Both use void
		// calls, so the handler runs without being given the new value.
		Toggle toggle = New<Toggle>(settings.transform, channel + "Toggle");
		Scrollbar volume = New<Scrollbar>(settings.transform, channel + "Volume");
		UnityEventTools.AddVoidPersistentListener(toggle.onValueChanged, changed);
		UnityEventTools.AddVoidPersistentListener(volume.onValueChanged, changed);
		// Field names are built the same way, giving "audioBGMToggle" and
		// "audioBGMVolumeScrollbar" for BGM.
		settings.Set("audio" + channel + "Toggle", toggle).Set("audio" + channel + "VolumeScrollbar", volume);
	}

	// a list of the screen, given its element prefab
	static T ListOf<T>(Component screen, string field, GameObject elementPrefab) where T : Component
	{
		// The list is named after the field and gets its element prefab before Wire, so Wire keeps
		// it. A null prefab, as SoloMenu's chapter list gets, leaves an empty field that Wire
		// fills like any other.
		T list = New<T>(screen.transform, field).Set("elementPrefab", elementPrefab);
		// Wired at depth 1: the list's own empty fields are filled, and parts made for them are
		// filled at depth 0 without going deeper.
		screen.Set(field, Wire(list, 1));
		return list;
	}

	// an option prefab: a button, its label and the toggle showing the selected option
	static GameObject Option<T>(string name) where T : Component
	{
		// The Button goes on the prefab's own object. Its label, and a shown-only selection toggle
		// if the type declares advancedToggle, come from Create's wiring of prefabs.
		T option = Prefab<T>(name);
		option.gameObject.AddComponent<Button>();
		return option.gameObject;
	}

	// the solo menu: its tabs, its chapter and mission lists with their element prefabs
	static void SoloMenu()
	{
		GameModeMenu menu = Add<GameModeMenu>();
		// The five tabs share one group, so choosing one turns the others off. Tab's listener
		// fires only when a tab turns on.
		ToggleGroup tabs = New<ToggleGroup>(menu.transform, "Tabs");
		menu.Set("tutorialToggle", Tab(tabs, "TutorialTab", menu.OnTutorialButtonClick))
			.Set("collectionCampaignToggle", Tab(tabs, "CollectionTab", menu.OnCollectionCampaignButtonClick))
			.Set("dominationCampaignToggle", Tab(tabs, "DominationTab", menu.OnDominationCampaignMatchModeButtonClick))
			.Set("eliminationCampaignToggle", Tab(tabs, "EliminationTab", menu.OnEliminationCampaignButtonClick))
			.Set("sandboxToggle", Tab(tabs, "SandboxTab", menu.OnSandboxButtonClick));
		// The chapter list gets no element prefab here. Its object carries the ToggleGroup that
		// every chapter prefab's toggle joins, so one chapter is selected at a time.
		ToggleGroup chapters = ListOf<IntListItem>(menu, "chapterUIList", null).gameObject.AddComponent<ToggleGroup>();
		ChapterRewardView campaignChapter = Chapter(Prefab<ChapterRewardView>("CampaignChapter"), chapters, "Campaign", "Chapter");
		campaignChapter.gameObject.AddComponent<ChapterTooltipProvider>();
		// Tutorial and sandbox chapters have a null key for their label; only the campaign chapter
		// gets the "Chapter" key and a tooltip provider.
		StubMenuItem tutorialChapter = Chapter(Prefab<StubMenuItem>("TutorialChapter"), chapters, "Tutorial/Chapter", null);
		StubMenuEntry sandboxChapter = Chapter(Prefab<StubMenuEntry>("SandboxChapter"), chapters, "Sandbox/Chapter", null);
		Buttons(tutorialChapter, tutorialChapter.OnLeaderboardButtonClick);
		Buttons(sandboxChapter, sandboxChapter.OnLeaderboardButtonClick);
		CampaignLevelButton campaignMission = Prefab<CampaignLevelButton>("CampaignMission");
		ItemActionButton tutorialMission = Prefab<ItemActionButton>("TutorialMission");
		LockableModeButton sandboxMission = Prefab<LockableModeButton>("SandboxMission");
		// Each extra handler of the sandbox mission gets a child button named after the handler.
		Buttons(sandboxMission, sandboxMission.OnSecondaryClick, sandboxMission.OnSpecialButtonClick, sandboxMission.OnMatchTypeClick, sandboxMission.OnEngineVersionClick,
			sandboxMission.OnTutorialClick, sandboxMission.OnAmmClick, sandboxMission.OnWorldClick, sandboxMission.OnAiEditorToggleClick, sandboxMission.OnSecurityCodeClick,
			sandboxMission.OnTeamSetupClick, sandboxMission.OnCapturedClick);
		// Each mission prefab's click is a persistent call added by Clicked, so every copy made
		// from the prefab keeps it.
		menu.Set("campaignChapterUIListElementPfb", campaignChapter.gameObject)
			.Set("tutorialChapterUIListElementPfb", tutorialChapter.gameObject)
			.Set("sandboxChapterUIListElementPfb", sandboxChapter.gameObject)
			.Set("campaignMissionUIListElementPfb", Clicked(campaignMission, campaignMission.OnClick).gameObject)
			.Set("tutorialMissionUIListElementPfb", Clicked(tutorialMission, tutorialMission.OnClick).gameObject)
			.Set("sandboxMissionUIListElementPfb", Clicked(sandboxMission, sandboxMission.OnClick).gameObject);
	}

	// a tab of the screen: calls its handler when chosen, the others of its group turn off
	static ModeToggle Tab(ToggleGroup group, string name, UnityAction click)
	{
		// New<ModeToggle> gives the tab a Toggle, which joins the group. The click is a runtime
		// listener that runs only when the toggle turns on.
		ModeToggle tab = Click(New<ModeToggle>(group.transform, name), click);
		tab.GetComponent<Toggle>().group = group;
		return tab;
	}

	// a chapter prefab: its label, and its toggle in the scene's chapter group that shows its selection and calls its OnClick
	static T Chapter<T>(T chapter, ToggleGroup group, string category, string key) where T : ChapterListItem
	{
		// The toggle is a child of the prefab but joins a group in the scene. Instantiate keeps
		// references to objects outside the copied hierarchy, so all chapter copies share that
		// group.
		ModeToggle toggle = New<ModeToggle>(chapter.transform, "Toggle");
		toggle.GetComponent<Toggle>().group = group;
		// A void call on value change, so OnClick runs when the toggle turns on and again when it
		// turns off.
		UnityEventTools.AddVoidPersistentListener(toggle.GetComponent<Toggle>().onValueChanged, chapter.OnClick);
		// The same toggle fills both toggle and advancedToggle, so Create's prefab pass finds
		// advancedToggle set and adds no second selection toggle.
		return chapter.Set("toggle", toggle).Set("advancedToggle", toggle).Set("chapterLabel", Label(chapter, "ChapterLabel", category).Set("key", key));
	}

	// the list element's selection, shown and not clicked: the element's own button takes the click
	static ModeToggle Selection(Component item)
	{
		ModeToggle shown = New<ModeToggle>(item.transform, "Selected");
		// Not interactable, so clicks reach the element's own button while the toggle still shows
		// the selection.
		shown.GetComponent<Toggle>().interactable = false;
		return shown;
	}

	// a button (or a list element prefab, given one) whose click calls the handler, kept by Instantiate
	static T Clicked<T>(T item, UnityAction onClick) where T : Component
	{
		// A persistent call, unlike Click's AddListener, is stored on the event. Instantiate
		// therefore copies it into every clone, pointed at the clone's own component.
		UnityEventTools.AddPersistentListener((item.GetComponent<Button>() ?? item.gameObject.AddComponent<Button>()).onClick, onClick);
		return item;
	}

	// buttons of a screen or prefab that has no field for them, one a handler, named after it
	static void Buttons(Component owner, params UnityAction[] handlers)
	{
		// Each button is named after its handler method, for example "OnSelectButtonClick".
		// Tutorial relies on this when it finds "BotClassPanel/OnSelectButtonClick" by path.
		foreach (UnityAction handler in handlers) Clicked(New<ActionButton>(owner.transform, handler.Method.Name), handler);
	}

	// a button calling the handler with its own value (a slot's index, a setup's name, a scale)
	static ActionButton Button<T>(Component owner, string name, UnityAction<T> handler, T argument)
	{
		ActionButton button = New<ActionButton>(owner.transform, name);
		Button.ButtonClickedEvent click = button.GetComponent<Button>().onClick;
		// The handler's delegate type picks the stored argument: int, then float, else string. T
		// must be the handler's parameter type. In Skins, slot i = 2 gives a button that calls
		// OnColorSlotColorButtonClick(2).
		if (handler is UnityAction<int> index) UnityEventTools.AddIntPersistentListener(click, index, (int)(object)argument);
		else if (handler is UnityAction<float> scale) UnityEventTools.AddFloatPersistentListener(click, scale, (float)(object)argument);
		else UnityEventTools.AddStringPersistentListener(click, (UnityAction<string>)(object)handler, (string)(object)argument);
		return button;
	}

	// the team setup screen, its class and AI panels, the bot slots of its 3D scene
	static void TeamSetup()
	{
		TeamSetupScreen screen = Add<TeamSetupScreen>();
		Transform t = screen.transform;
		// The 3D team view is a child of the screen. One slot container serves as both its
		// Transform field and its GameObject field.
		BotSlotController slots = New<BotSlotController>(t, "TeamSetupScene");
		GameObject slotsContainer = New<RectTransform>(slots.transform, "BotSlots").gameObject;
		// Columns step 2 units along x and rows 2 along z, with at most 5 bots and ratio 3. It is
		// wired at once because objects made with New aren't in the list Create wires.
		Wire(slots.Set("botSlotsContainer", slotsContainer.transform).Set("sceneContainer", slotsContainer).Set("botSlotPrefab", BotSlotPrefab())
			.Set("botSlotColumnPadding", new Vector3(2f, 0f, 0f)).Set("botSlotRowPadding", new Vector3(0f, 0f, 2f)).Set("targetRatio", 3f).Set("teamViewMaxBotCount", 5));
		BotClassSelectPanel classes = New<BotClassSelectPanel>(t, "BotClassPanel");
		// The class list and the selected-class label are set before Wire(classes) below, so Wire
		// keeps them. The label uses the "TeamSetup/BotClass" category.
		classes.Set("botClassList", New<BotClassList>(classes.transform, "BotClassList").Set("elementPrefab", BotClassItemPrefab()))
			.Set("selectedButtonLabel", New<TextLabel>(classes.transform, "SelectedClass").Set("category", "TeamSetup/BotClass"));
		Buttons(classes, classes.OnSelectButtonClick, classes.OnApplyToTeamButtonClick);
		AISelectPanel ais = New<AISelectPanel>(t, "AIPanel");
		ais.Set("aiFolderList", New<FolderNodeList>(ais.transform, "AIFolders").Set("elementPrefab", AIFolderPrefab()))
			.Set("addAIButton", GameButton(ais, "AddAIButton", screen.OnAddAIButtonClick));
		Buttons(ais, ais.OnSelectButtonClick, ais.OnConfirmButtonClick, ais.OnHelpButtonClick, ais.OnCloseButtonClick, ais.OnCancelButtonClick, ais.OnBackButtonClick);
		ToggleGroup setups = New<ToggleGroup>(t, "Setups");
		// Three toggles named "0", "1" and "2", each passing its own name when it turns on.
		// Turning on "1" calls OnSetupButtonClick("1").
		ModeToggle[] setupToggles = new[] { "0", "1", "2" }.Select(n => Chosen(New<ModeToggle>(setups.transform, n), screen.OnSetupButtonClick, n)).ToArray();
		foreach (ModeToggle setup in setupToggles) setup.GetComponent<Toggle>().group = setups;
		Buttons(screen, screen.OnAIEditorButtonClick);
		// Both panels are wired after their lists, labels and buttons are set, so Wire only fills
		// what is left.
		Wire(classes);
		Wire(ais);
		// The screen itself is wired later by Create's loop, which keeps every field set here. Its
		// unlock points view reports TeamSetupScreen as its source.
		screen.Set("teamSetupScene", slots).Set("needTeamSetupScene", true).Set("setupTogglesContainer", setups.GetComponent<RectTransform>()).Set("setupToggles", setupToggles)
			.Set("botClassListPanel", classes).Set("aiListPanel", ais)
			.Set("teamCompositionErrorLabel", New<TextLabel>(t, "CompositionError").Set("category", "TeamSetup").Set("key", "InvalidTeamCompositionError_Message"))
			.Set("readyButton", GameButton(screen, "ReadyButton", screen.OnReadyButtonClick))
			.Set("backButton", GameButton(screen, "BackButton", screen.OnBackButtonClick))
			.Set("previousBotButton", GameButton(screen, "PreviousBot", screen.OnPreviousBotButtonClick))
			.Set("nextBotButton", GameButton(screen, "NextBot", screen.OnNextBotButtonClick))
			.Set("collectionModeToggle", Click(New<ModeToggle>(t, "Collection"), screen.OnCollectionModeButtonClick))
			.Set("dominationModeToggle", Click(New<ModeToggle>(t, "Domination"), screen.OnDominationModeButtonClick))
			.Set("eliminationModeToggle", Click(New<ModeToggle>(t, "Elimination"), screen.OnEliminationModeButtonClick))
			.Set("unlockPointsUI", PointsView(t, IapService.UnlockSource.TeamSetupScreen));
	}

	// the scene's click on a button (a toggle: when it turns on)
	static T Click<T>(T widget, UnityEngine.Events.UnityAction click) where T : Component
	{
		// A widget with a Toggle gets a listener that fires only when it turns on; otherwise the
		// Button's click is used. These listeners are added at runtime and aren't copied by
		// Instantiate, so Click serves scene objects while prefab elements use Clicked.
		Toggle toggle = widget.GetComponent<Toggle>();
		if (toggle != null) toggle.onValueChanged.AddListener(on => { if (on) click(); });
		else widget.GetComponent<Button>().onClick.AddListener(click);
		return widget;
	}

	// a bot slot of the team setup's 3D scene: the bot's rotator, its AI's name
	static GameObject BotSlotPrefab()
	{
		// The slot prefab has a child rotator and an AI name label. A BoxCollider on its own
		// object is used to pick it, its own transform is the camera reference, and the layer
		// names are set for focused and unfocused.
		SceneBotController slot = Prefab<SceneBotController>("BotSlot");
		slot.Set("rotator", New<CameraRotator>(slot.transform, "Rotator")).Set("aiLabel", Label(slot, "AILabel", "Common"))
			.Set("selectCollider", slot.gameObject.AddComponent<BoxCollider>()).Set("teamCamGroupRefTfm", slot.transform)
			.Set("focusedLayer", "Focused").Set("unfocusedLayer", "Default");
		return slot.gameObject;
	}

	// an element of the class list: the class's name, translated
	static GameObject BotClassItemPrefab()
	{
		// The class item's Button goes on its own object, and six handler buttons are children
		// named after their handlers.
		MapSelectionItem item = Prefab<MapSelectionItem>("BotClassItem");
		item.gameObject.AddComponent<Button>();
		Buttons(item, item.OnApplyToTeamButtonClick, item.OnSelectClicked, item.OnSelectPressed, item.OnSelectTapped, item.OnSelectConfirmed, item.OnSelectRequested);
		// Its name label uses the "TeamSetup/BotClass" category, like the panel's selected-class
		// label.
		return item.Set("nameLabel", New<TextLabel>(item.transform, "Name").Set("category", "TeamSetup/BotClass")).gameObject;
	}

	// a folder of the AI list: its name and the list of its AIs, each a button with its own buttons
	static GameObject AIFolderPrefab()
	{
		// The AI item prefab gets twelve handler buttons. It stays a separate prefab under the
		// holder, and the folder's AINodeList only points at it.
		AIListItem ai = Prefab<AIListItem>("AIItem");
		ai.gameObject.AddComponent<Button>();
		Buttons(ai, ai.OnApplyToTeamButtonClick, ai.OnAIEditorButtonClick, ai.OnViewProfileClick, ai.OnInfoButtonClick, ai.OnPurchaseClick, ai.OnViewProfileAltClick,
			ai.OnPurchaseAltClick, ai.OnInfoAltClick, ai.OnProfileClick, ai.OnPurchaseTwoClick, ai.OnProfileTwoClick, ai.OnProfileThreeClick);
		AIFolderItem folder = Prefab<AIFolderItem>("AIFolder");
		return folder.Set("aiList", New<AINodeList>(folder.transform, "AIs").Set("elementPrefab", ai.gameObject)).gameObject;
	}

	// a toggle of a group choosing a value: calls the handler with it when it turns on
	static T Chosen<T>(T toggle, UnityAction<string> choose, string value) where T : Component
	{
		// A runtime listener, like Click's. The value is captured for each toggle and passed only
		// when that toggle turns on.
		toggle.GetComponent<Toggle>().onValueChanged.AddListener(on => { if (on) choose(value); });
		return toggle;
	}

	// the skin panel, a part of the team setup screen: four colour slots with their buttons, the pattern, colour and texture lists, the sliders
	static void Skins()
	{
		// Add returns the TeamSetupScreen that TeamSetup made. The skin panel is a child made with
		// New, so it isn't listed and needs the Wire(skins) at the end.
		TeamSetupScreen screen = Add<TeamSetupScreen>();
		SkinCustomizationScreen skins = New<SkinCustomizationScreen>(screen.transform, "SkinPanel");
		Transform t = skins.transform;
		// Four slot containers, "ColorSlot1" to "ColorSlot4". Slots counts from 1, hence groups[i
		// - 1] below.
		RectTransform[] groups = Slots(i => New<RectTransform>(t, "ColorSlot" + i));
		for (int i = 1; i <= 4; i++)
		{
			// Six buttons per slot, each passing its slot number, 1 to 4, as an int argument.
			Button(groups[i - 1], "ColorButton", skins.OnColorSlotColorButtonClick, i);
			Button(groups[i - 1], "TextureButton", skins.OnColorSlotTextureButtonClick, i);
			Button(groups[i - 1], "CopyButton", skins.OnCopySkinColorButtonClick, i);
			Button(groups[i - 1], "PasteButton", skins.OnPasteSkinColorButtonClick, i);
			Button(groups[i - 1], "RandomizeButton", skins.OnRandomizeSkinColorButtonClick, i);
			Button(groups[i - 1], "RandomizeUnlockedButton", skins.OnRandomizeUnlockedSkinColorButtonClick, i);
		}
		// Each list's element prefab gets a price label and a picture in the field named here.
		// Patterns and colours get an Image, textures a tiled RawImage.
		ItemListView2 patterns = New<ItemListView2>(t, "PatternList").Set("elementPrefab", SkinItemPrefab<ThumbnailItemView>("PatternItem", "thumbnail", New<Image>));
		ButtonListView colors = New<ButtonListView>(t, "ColorList").Set("elementPrefab", SkinItemPrefab<ButtonItemView>("ColorItem", "colorImg", New<Image>));
		ItemSlotList textures = New<ItemSlotList>(t, "TextureList").Set("elementPrefab", SkinItemPrefab<HoverableListItem>("TextureItem", "img", (p, n) => Tiled(New<TiledImage>(p, n))));
		// An "Overlay" button on each list calls the screen's matching handler through a
		// persistent call.
		Clicked(New<ActionButton>(patterns.transform, "Overlay"), skins.OnColorPatternListOverlayClick);
		Clicked(New<ActionButton>(colors.transform, "Overlay"), skins.OnSkinColorListOverlayClick);
		Clicked(New<ActionButton>(textures.transform, "Overlay"), skins.OnSkinTextureListOverlayClick);
		Buttons(skins, skins.OnSelectButtonClick, skins.OnColorPatternButtonClick, skins.OnCopySkinButtonClick, skins.OnPasteSkinButtonClick, skins.OnCopyColorPatternButtonClick,
			skins.OnPasteColorPatternButtonClick, skins.OnRandomizeSkinButtonClick, skins.OnRandomizeUnlockedSkinButtonClick, skins.OnRandomizeColorPatternButtonClick,
			skins.OnRandomizeUnlockedColorPatternButtonClick, skins.OnUnlockAdvancedSkinsButtonClick);
		// The arrays of four match the four slots, and the two RelativePosition arrays hold four
		// default values. Emission ranges from 0 to 2, and scaling and move speeds from -1 to 1.
		// Each scrollbar passes its float to its handler.
		screen.Set("customizationPanel", skins.Set("colorSlotGroups", groups)
			.Set("colorSlotColorImgs", Slots(i => New<Image>(groups[i - 1], "Color")))
			.Set("colorSlotColorAltImgs", Slots(i => New<Image>(groups[i - 1], "AltColor")))
			.Set("colorSlotColorAltButtons", Slots(i => Button(groups[i - 1], "AltColorButton", skins.OnColorSlotColorAltButtonClick, i)))
			.Set("colorSlotTextureImgs", Slots(i => Tiled(New<TiledImage>(groups[i - 1], "Texture"))))
			.Set("colorSlotsSkinColorListRelPos", new ColorPalette.RelativePosition[4])
			.Set("colorSlotsSkinTextureListRelPos", new ColorPalette.RelativePosition[4])
			.Set("colorPatternList", patterns).Set("skinColorList", colors).Set("skinTextureList", textures)
			.Set("colorEmissionRange", new Vector2(0f, 2f)).Set("textureScalingRange", new Vector2(-1f, 1f)).Set("textureMoveSpeedRange", new Vector2(-1f, 1f))
			.Set("skinColorEmissionSB", Slide(New<Scrollbar>(t, "Emission"), skins.OnSkinColorEmissionScrollbarChanged))
			.Set("skinTextureScalingSB", Slide(New<Scrollbar>(t, "Scaling"), skins.OnSkinTextureScalingScrollbarChanged))
			.Set("skinTextureMoveSpeedXSB", Slide(New<Scrollbar>(t, "MoveSpeedX"), skins.OnSkinTextureMoveSpeedXScrollbarChanged))
			.Set("skinTextureMoveSpeedYSB", Slide(New<Scrollbar>(t, "MoveSpeedY"), skins.OnSkinTextureMoveSpeedYScrollbarChanged))
			.Set("unlockSkinButton", GameButton(skins, "UnlockSkin", skins.OnUnlockSkinButtonClick))
			.Set("unlockExclusiveSkinsButton", GameButton(skins, "UnlockExclusiveSkins", skins.OnUnlockExclusiveSkinsButtonClick))
			.Set("applyToTeamButton", GameButton(skins, "ApplyToTeam", skins.OnApplyToTeamButtonClick)));
		Wire(skins);
	}

	static T[] Slots<T>(Func<int, T> make)
	{
		// Always four items, made for 1, 2, 3 and 4 in that order.
		return Enumerable.Range(1, 4).Select(make).ToArray();
	}

	static TiledImage Tiled(TiledImage image)
	{
		// The RawImage is added on the image's own object, its RectTransform is the one New gave
		// it, and tiling starts at 1.
		return image.Set("rawImage", image.gameObject.AddComponent<RawImage>()).Set("imgRT", image.GetComponent<RectTransform>()).Set("tilingFactor", 1f);
	}

	// a scrollbar handing its value to the handler, as the scene file's call does
	static Scrollbar Slide(Scrollbar bar, UnityAction<float> changed)
	{
		// A persistent call that passes the float value, stored on the event like Clicked's calls.
		UnityEventTools.AddPersistentListener(bar.onValueChanged, changed);
		return bar;
	}

	// an item of a skin list: its picture, its price (a child "Price") while locked
	static GameObject SkinItemPrefab<T>(string name, string pictureField, Func<Transform, string, Component> picture) where T : Component
	{
		// The prefab's Button goes on its own object. The picture comes from the factory as a
		// child "Picture", so for "ColorItem" an Image goes into colorImg.
		T item = Prefab<T>(name);
		item.gameObject.AddComponent<Button>();
		return item.Set("priceLabel", Label(item, "Price", "Common")).Set(pictureField, picture(item.transform, "Picture")).gameObject;
	}

	// the feature locks and their panels, the points store and its offers, the premium panel, the footer's points
	static void Unlocks()
	{
		var features = new[] { FeatureUnlockManager.FeatureId.SandboxMode, FeatureUnlockManager.FeatureId.PrivateMatches, FeatureUnlockManager.FeatureId.UnrankedMatches,
			FeatureUnlockManager.FeatureId.ReplayMatches, FeatureUnlockManager.FeatureId.PlayerStats, FeatureUnlockManager.FeatureId.CollectionCampaign,
			FeatureUnlockManager.FeatureId.DominationCampaign, FeatureUnlockManager.FeatureId.EliminationCampaign, FeatureUnlockManager.FeatureId.AdvancedSkins,
			FeatureUnlockManager.FeatureId.ExclusiveSkins };
		// One config per feature. The product ID is the enum name in lower case, so SandboxMode
		// gives "sandboxmode". The icon is a sprite over a blank 64 by 64 texture, with its pivot
		// at the centre. Add reuses the FeatureUnlockManager from Services.
		Add<FeatureUnlockManager>().Set("proProductID", "pro").Set("featureConfigs", features.Select(f => new FeatureUnlockManager.FeatureConfig
		{ Feature = f, ProductID = f.ToString().ToLowerInvariant(), Icon = Sprite.Create(new Texture2D(64, 64), new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f)) }).ToArray());
		FeatureUnlockIapPanel featurePanel = Add<FeatureUnlockIapPanel>();
		featurePanel.Set("featureTitleLabel", Label(featurePanel, "FeatureTitle", "Unlock")).Set("featureDescriptionLabel", Label(featurePanel, "FeatureDescription", "Unlock"));
		Buttons(featurePanel, featurePanel.OnUnlockFeatureButtonClick, featurePanel.OnUnlockProButtonClick, featurePanel.OnCancelButtonClick);
		UnlockPointsPanel points = Add<UnlockPointsPanel>();
		Buttons(points, points.OnCancelButtonClick);
		ShopItemView offer = Prefab<ShopItemView>("ShopItem");
		Buttons(offer, offer.OnPurchaseButtonClick);
		// The offer's buttons are children, so its own object has no Button and Create's prefab
		// pass wouldn't give it a selection toggle. It gets one here instead.
		points.Set("iapProductList", New<StringRegistry>(points.transform, "Products").Set("elementPrefab", offer.Set("advancedToggle", Selection(offer)).gameObject));
		PremiumPanel premium = Add<PremiumPanel>();
		// The freemium button sits inside the ad container, and the cancel button sits on the
		// panel itself.
		RectTransform ads = New<RectTransform>(premium.transform, "AdButtonContainer");
		premium.Set("adButtonContainer", ads);
		Buttons(ads, premium.OnFreemiumButtonClick);
		Buttons(premium, premium.OnCancelButtonClick);
		// The footer's points view sits on the MatchStatusPanel from Menus and reports
		// ScreenFooter as its source.
		PointsView(Add<MatchStatusPanel>().transform, IapService.UnlockSource.ScreenFooter);
	}

	// the player's unlock points; a click opens the points store
	static PointsPurchaseView PointsView(Transform parent, IapService.UnlockSource source)
	{
		// A click opens the store through a runtime listener on a Button added to the view's own
		// object. The points label uses the "Common" category.
		PointsPurchaseView view = New<PointsPurchaseView>(parent, "UnlockPoints").Set("iapSource", source);
		view.gameObject.AddComponent<Button>().onClick.AddListener(view.OnPurchaseButtonClick);
		return view.Set("pointsLabel", Label(view, "Points", "Common"));
	}

	// the AI editor: the graph view, the AI list in its folders, the node editor panels, the prefabs they spawn
	static void AIEditor()
	{
		AIEditorScreen screen = Add<AIEditorScreen>();
		Transform ui = screen.transform;
		// The link prefab keeps its delete button's RectTransform. The node viewer prefab uses the
		// link as its output prefab and a snap distance of 10.
		NodeLinkHandle link = Prefab<NodeLinkHandle>("AINodeOutput");
		link.Set("linkDeleteIconRT", MenuButton(link, "DeleteButton", link.OnDeleteButtonClick));
		NodeViewer node = Prefab<NodeViewer>("AINodeViewer").Set("outputPfb", link.gameObject).Set("snapMaxDistance", 10);
		node.Set("openSubAIButton", MenuButton(node, "OpenSubAIButton", node.OnOpenSubAIButtonClick));
		SelectionPanel viewer = New<SelectionPanel>(ui, "AIViewer");
		// One "Scaler" child fills both the scaler field and the nodesContainer field. The viewer
		// is sized 1600 by 900.
		RectTransform scaler = New<RectTransform>(viewer.transform, "Scaler");
		viewer.GetRectTransform().sizeDelta = new Vector2(1600f, 900f);
		Buttons(viewer, viewer.OnZoomInButtonClick, viewer.OnZoomOutButtonClick);
		// Wired at once because it is made with New. Its loading panel is the one Services added,
		// zoom steps by 1.2, and snapping uses 20 by 20. Its undo and redo buttons are also kept
		// in the screen's fields by EditorButton.
		Wire(viewer.Set("nodeViewerPfb", node.gameObject)
			.Set("loadingPanel", Add<LoadingPanel>())
			.Set("zoomSpeed", 1.2f)
			.Set("aiLoadingFrameDurationBudget", 0.05f)
			.Set("maxZoomFactor", 1f)
			.Set("snapSize", new ColorPalette.Vector2I(20, 20))
			.Set("scaler", scaler)
			.Set("nodesContainer", scaler)
			.Set("undoButton", EditorButton(screen, "undoButton", screen.OnUndoButtonClick, viewer))
			.Set("redoButton", EditorButton(screen, "redoButton", screen.OnRedoButtonClick, viewer))
			.Set("selectionModeToggle", Toggled(New<ModeToggle>(viewer.transform, "SelectionMode"), screen.OnSelectionModeToggleValueChanged))
			.Set("commentModeToggle", Toggled(New<ModeToggle>(viewer.transform, "CommentMode"), screen.OnCommentModeToggleValueChanged)));

		// The editor's own folder prefab, distinct from TeamSetup's "AIFolder". It lists
		// AINodeListItem prefabs that each have a Button on their object.
		AINodeListItem aiItem = Prefab<AINodeListItem>("AIListItem");
		aiItem.gameObject.AddComponent<Button>();
		AIFolderItem folder = Prefab<AIFolderItem>("AIFolderItem");
		folder.Set("aiList", New<AINodeList>(folder.transform, "AIList").Set("elementPrefab", aiItem.gameObject));
		Buttons(folder, folder.OnAddAIButtonClick, folder.OnRenameButtonClick, folder.OnDuplicateButtonClick, folder.OnDeleteButtonClick);
		// Both are scene parts made with New, so each is wired here. The browser gets the folder
		// list before Wire runs.
		FolderNodeList folderList = Wire(New<FolderNodeList>(ui, "AIFolderList").Set("elementPrefab", folder.gameObject));
		FolderBrowser folders = Wire(New<FolderBrowser>(ui, "AIFolderListPanel").Set("aiFolderList", folderList));

		// Parented to the editor screen. Tutorial's later Add<AIEditorNodeSelector>() without a
		// parent returns this same one.
		AIEditorNodeSelector selector = Add<AIEditorNodeSelector>(ui);
		selector.Set("actionToggle", Click(New<ModeToggle>(selector.transform, "Action"), selector.OnActionButtonClick))
			.Set("conditionToggle", Click(New<ModeToggle>(selector.transform, "Condition"), selector.OnConditionButtonClick))
			.Set("connectorToggle", Click(New<ModeToggle>(selector.transform, "Connector"), selector.OnNeutralButtonClick))
			.Set("subAIToggle", Click(New<ModeToggle>(selector.transform, "SubAI"), selector.OnSubAIButtonClick));
		Buttons(selector, selector.OnCloseButtonClick, selector.OnCancelButtonClick, selector.OnConfirmButtonClick, selector.OnDismissClick, selector.OnHideAIListClick,
			selector.OnOpenActionListClick, selector.OnResourceButtonClick, selector.OnActionSelectorSelected, selector.OnFilterTabClick);
		AIEditorPanel panel = Add<AIEditorPanel>(ui);
		// RowButton stores each button in the panel field of the same name as its object.
		RowButton(panel, "targetFiltersSelectButton", panel.OnTargetFiltersButtonClick);
		RowButton(panel, "selectConditionButton", panel.OnConditionButtonClick);
		ModeToggle favorite = New<ModeToggle>(panel.transform, "FavoriteTarget");
		// A void call that fires on each change, both on and off.
		UnityEventTools.AddVoidPersistentListener(favorite.GetComponent<Toggle>().onValueChanged, panel.OnFavoriteCurrentTargetToggleClick);
		panel.Set("favoriteTargetToggle", favorite)
			.Set("negativeConditionToggle", Toggled(Toggled(New<Toggle>(panel.transform, "NegativeCondition"), panel.OnNegativeConditionValueChanged), panel.OnNegativeToggleChanged));
		Buttons(panel, panel.OnActionButtonClick, panel.OnSubAIButtonClick, panel.OnCancelButtonClick, panel.OnMultiplayerButtonClick, panel.OnMultiplayerMissionClick);
		// Each panel gets a category prefab "{panel}Category" holding an option list, and an
		// option prefab "{panel}Option". The FilterPanel call makes "FilterPanelCategory" and
		// "FilterPanelOption", found below, and its options have no Button.
		OptionPanel<ActionCategoryController, ActionSelectionPanel, ActionCategoryView, ActionList, ActionSlotView>(ui, "actionCategoryList", "actionList");
		OptionPanel<SelectorCategoryManager, SelectorTargetPanel, CategorySelectorPanel, SelectorListView, SelectorItemView>(ui, "targetSelectorCategoryList", "selectorList");
		OptionPanel<ConditionManager, ConditionGroupBinder, ConditionListHolder, ConditionListView, ConditionItemView>(ui, "conditionCategoryList", "conditionList");
		OptionPanel<TypeCategoryManager, TypeFilterPresenter, CategoryIconItem, TypeListView, MissionItemView>(ui, "targetTypeCategoryList", "targetTypeList");
		OptionPanel<FilterPanel, FilterSelectionGroup, CategoryFilterPanel2, FilterItemList, AIFilterItemView>(ui, "filterCategoryList", "filterList", false);
		OptionPanel<CategoryFilterPanel, SelectionSyncBehaviour, CategoryItemView, EmptyTargetFilterView, TargetFilterView>(ui, "targetCategoryList", "targetList");
		OptionPanel<FolderPickerDialog, FolderNodeList, AIFolderItem, AINodeList, ItemRowView>(ui, "aiFolderList", "aiList");
		// Add returns the FolderPickerDialog that the last OptionPanel call made.
		FolderPickerDialog picker = Add<FolderPickerDialog>(ui);
		Buttons(picker, picker.OnCancelButtonClick);
		// This is the FilterPanel made above. Its section toggles are children of "Sections",
		// which is how Tutorial finds "Sections/Position".
		FilterPanel filters = Add<FilterPanel>(ui);
		RectTransform sections = New<RectTransform>(filters.transform, "Sections");
		filters.Set("filterSectionsRT", sections).Set("filterSectionToggles", new[]
		{
			Click(New<ModeToggle>(sections, "Status"), filters.OnStatusFilterSectionToggleClick),
			Click(New<ModeToggle>(sections, "Position"), filters.OnPositionFilterSectionToggleClick),
			Click(New<ModeToggle>(sections, "Actions"), filters.OnActionsFilterSectionToggleClick),
		});
		Buttons(filters, filters.OnApplyButtonClick, filters.OnCancelButtonClick);
		// Depends on the OptionPanel call above; Find returns null for a missing child.
		CategoryFilterPanel2 filterCategory = prefabs.transform.Find("FilterPanelCategory").GetComponent<CategoryFilterPanel2>();
		filterCategory.Set("filterCombinationToggle", Toggled(New<ModeToggle>(filterCategory.transform, "Combination"), filterCategory.OnCombinationToggleValueChanged));
		AIFilterItemView filter = prefabs.transform.Find("FilterPanelOption").GetComponent<AIFilterItemView>();
		// Four toggles on the option prefab, each named after its handler and passing its bool to
		// it.
		foreach (UnityAction<bool> invert in new UnityAction<bool>[] { filter.OnAdvancedToggled, filter.OnAdvancedValueChanged, filter.OnAdvancedToggleOnly, filter.OnAdvancedToggleNoInvert })
			Toggled(New<ModeToggle>(filter.transform, invert.Method.Name), invert);

		screen.Set("aiViewer", viewer)
			.Set("aiFolderListPanel", folders)
			.Set("aiListScrollRect", New<AIListScrollRect>(ui, "AIListScrollRect"))
			.Set("pastePositionOffset", new Vector2(40f, -40f));
		EditorButton(screen, "editNodeButton", screen.OnEditSelectedNodeButtonClick);
		EditorButton(screen, "duplicateNodeButton", screen.OnDuplicateSelectedNodeButtonClick);
		EditorButton(screen, "duplicateNodeAndLinksButton", screen.OnDuplicateSelectedNodeAndLinksButtonClick);
		EditorButton(screen, "deleteNodeButton", screen.OnDeleteSelectedNodeButtonClick);
		EditorButton(screen, "copyNodeButton", screen.OnCopySelectedNodeButtonClick);
		EditorButton(screen, "cutNodeButton", screen.OnCutSelectedNodeButtonClick);
		EditorButton(screen, "pasteNodeButton", screen.OnPasteSelectedNodeButtonClick);
		EditorButton(screen, "aiListButton", screen.OnAIListButtonClick);
		EditorButton(screen, "clearAIButton", screen.OnResetAIButtonClick);
		EditorButton(screen, "fitToScreenButton", screen.OnFitToScreenButtonClick);
		EditorButton(screen, "backButton", screen.OnBackButtonClick);
		// With no field, the button is named after its handler and stored nowhere.
		EditorButton(screen, null, screen.OnAddAIButtonClick);
		EditorButton(screen, null, screen.OnImportAIsButtonClick);
		EditorButton(screen, null, screen.OnEditButtonClick);
		EditorButton(screen, null, screen.OnSnapNodesButtonClick);
		EditorButton(screen, null, screen.OnEditSelectedNodeTargetButtonClick);
	}

	// a button of the editor screen calling its handler (held in the screen's field, if it has one), in the screen or in a part of it
	static ActionButton EditorButton(AIEditorScreen screen, string field, UnityEngine.Events.UnityAction click, Component parent = null)
	{
		// The button object is named after the field, or after the handler when there is no field,
		// and placed under the screen or the given part. Only a named field is stored on the
		// screen.
		ActionButton button = GameButton(parent ?? screen, field ?? click.Method.Name, click);
		if (field != null) screen.Set(field, button);
		return button;
	}

	// a toggle handing its value on to the handler, as the scene file's call does
	static T Toggled<T>(T widget, UnityAction<bool> changed) where T : Component
	{
		// A persistent bool call. Calls stack, so one toggle can pass its value to several
		// handlers.
		UnityEventTools.AddPersistentListener(widget.GetComponent<Toggle>().onValueChanged, changed);
		return widget;
	}

	// a panel listing categories, each a list of options (buttons, or only the toggle that shows their selection) that its header toggle shows or hides
	static void OptionPanel<TPanel, TList, TCategory, TOptionList, TOption>(Transform ui, string listField, string optionListField, bool button = true)
		where TPanel : Component where TList : Component where TCategory : Component where TOptionList : Component where TOption : Component
	{
		TOption option = Prefab<TOption>(typeof(TPanel).Name + "Option");
		if (button) option.gameObject.AddComponent<Button>();
		TCategory category = Prefab<TCategory>(typeof(TPanel).Name + "Category");
		// Binds the category prefab's own SetExpanded by name, so each TCategory needs one that
		// fits UnityAction<bool>. The header toggle passes its state to it.
		UnityAction<bool> expand = (UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityAction<bool>), category, "SetExpanded");
		// The option list is a child named after its type, with the option prefab as its element.
		// The header toggle fills advancedToggle, so Create's prefab pass adds no other toggle.
		category.Set(optionListField, New<TOptionList>(category.transform).Set("elementPrefab", option.gameObject))
			.Set("advancedToggle", Toggled(New<ModeToggle>(category.transform, "Header"), expand));
		// Add makes the panel under the editor screen unless its type is already listed. Its
		// category list, a child named after its type, is wired at once.
		TPanel panel = Add<TPanel>(ui);
		panel.Set(listField, Wire(New<TList>(panel.transform).Set("elementPrefab", category.gameObject)));
	}

	// the match: its controller, the game screen with its intro and outro, the camera, the maps
	static void Match()
	{
		Add<CameraDirector>().Set("micMinDist", 10f).Set("micMaxDist", 60f);
		Add<MapGenerator>();
		MapSelector maps = Add<MapSelector>();
		maps.Set("arenas", new[]
		{
			Arena(maps, "GeneratedArena", 50000, 50000),
			Arena(maps, "DuelArena", 20000, 12000, MatchController2.GameMode2.Sandbox, MatchController2.GameMode2.Campaign),
			Arena(maps, "CrossroadsArena", 24000, 16000, MatchController2.GameMode2.Campaign),
			Arena(maps, "HillArena", 16000, 10000, MatchController2.GameMode2.Sandbox, MatchController2.GameMode2.Tutorial),
		});
		Add<MapConfigLoader>().Set("config", Assets.Load<MapsConfig>());
		MatchController2 match = Add<MatchController2>();
		AiEditorScreen screen = Add<AiEditorScreen>();
		// The match's game screen is an AiEditorScreen, a different type from the editor's
		// AIEditorScreen. Its one entity viewer prefab is BotViewer.
		match.Set("gameScreen", screen).Set("entityViewerPrefabs", new EntityViewerBase[] { Prefab<BotViewer>("BotViewer") });

		AIViewer debugger = New<AIViewer>(screen.transform, "AIDebugger");
		// Reuses the node viewer prefab found by name, so AIEditor must run before Match.
		debugger.Set("nodeViewerPfb", prefabs.transform.Find("AINodeViewer").gameObject);
		Buttons(debugger, debugger.OnZoomInButtonClick, debugger.OnZoomOutButtonClick);
		// The debugger is held by both the match and the screen. Its container is a child of it.
		match.Set("gameScreenAIDebugger", debugger).Set("gameScreenAIDebuggerContainer", New<ActivatableBehaviour>(debugger.transform, "Container"));
		screen.Set("aiDebuggers", new[] { debugger });

		// The buttons the tutorial points at are kept in fields here. resumeButton is the
		// "PlayButton" and shiftBackwardButton the "RewindButton". Some fields hold the button's
		// RectTransform, and ready and watch both call OnReadyButtonClick.
		screen.Set("aiEditorButton", GameButton(screen, "AIEditorButton", screen.OnAIEditorButtonClick))
			.Set("restartButton", GameButton(screen, "RestartButton", screen.OnRestartButtonClick))
			.Set("resumeButton", GameButton(screen, "PlayButton", screen.OnPlayButtonClick))
			.Set("pauseButton", GameButton(screen, "PauseButton", screen.OnPauseButtonClick))
			.Set("slowMotionButton", GameButton(screen, "SlowMotionButton", screen.OnSlowMotionButtonClick))
			.Set("tickByTickButton", GameButton(screen, "TickByTickButton", screen.OnTickByTickButtonClick))
			.Set("fastForwardButton", GameButton(screen, "FastForwardButton", screen.OnFastForwardButtonClick))
			.Set("shiftBackwardButton", GameButton(screen, "RewindButton", screen.OnShiftBackwardButtonClick))
			.Set("shiftBackwardButtons", new[] { GameButton(screen, "Rewind1Button", screen.OnShiftBackward1ButtonClick),
				GameButton(screen, "Rewind2Button", screen.OnShiftBackward2ButtonClick), GameButton(screen, "Rewind3Button", screen.OnShiftBackward3ButtonClick) })
			.Set("teamSetupButton", GameButton(screen, "TeamSetupButton", screen.OnTeamSetupButtonClick).GetComponent<RectTransform>())
			.Set("leftTeamSetupButton", GameButton(screen, "LeftTeamSetupButton", screen.OnLeftTeamSetupButtonClick).GetComponent<RectTransform>())
			.Set("rightTeamSetupButton", GameButton(screen, "RightTeamSetupButton", screen.OnRightTeamSetupButtonClick).GetComponent<RectTransform>())
			.Set("readyButton", GameButton(screen, "ReadyButton", screen.OnReadyButtonClick).GetComponent<RectTransform>())
			.Set("watchButton", GameButton(screen, "WatchButton", screen.OnReadyButtonClick).GetComponent<RectTransform>())
			.Set("playbackGroup", New<RectTransform>(screen.transform, "PlaybackGroup"))
			.Set("timerRectTfm", New<RectTransform>(screen.transform, "Timer"));
		// These two buttons have no field, only their handlers.
		GameButton(screen, "BackButton", screen.OnBackButtonClick);
		GameButton(screen, "TeamSetupSlot0Button", screen.OnTeamSetupSlot0ButtonClick);

		// the intro shows both teams, the outro the winner's
		MatchIntroPanel intro = New<MatchIntroPanel>(screen.transform, "Intro");
		// One slot prefab shared by all three team views.
		GameObject slot = Prefab<SceneBotController>("MatchBotSlot").gameObject;
		intro.Set("leftPlayerTeamSetupScene", TeamView(intro, "LeftTeam", slot)).Set("rightPlayerTeamSetupScene", TeamView(intro, "RightTeam", slot));
		intro.gameObject.AddComponent<Button>().onClick.AddListener(intro.OnClick);
		MatchResultScreen outro = New<MatchResultScreen>(screen.transform, "Outro");
		outro.Set("teamSetupScene", TeamView(outro, "WinnerTeam", slot)).Set("tipCount", 1);
		// Each label is a child named after its field, in the "MatchResult" category.
		foreach (string label in new[] { "titleLabel", "resultLabel", "tipLabel" })
			outro.Set(label, Label(outro, label, "MatchResult"));
		// Result buttons carry a ColorCategorySetter. The replay and rewatch buttons both call
		// OnReplayButtonClick.
		outro.Set("nextLevelButton", ResultButton(outro, "NextLevelButton", outro.OnNextLevelButtonClick))
			.Set("retryButton", ResultButton(outro, "RetryButton", outro.OnRetryButtonClick))
			.Set("replayButton", ResultButton(outro, "ReplayButton", outro.OnReplayButtonClick))
			.Set("rewatchButton", ResultButton(outro, "RewatchButton", outro.OnReplayButtonClick))
			.Set("playAgainMultiplayerButton", ResultButton(outro, "PlayAgainButton", outro.OnPlayAgainMultiplayerButtonClick))
			.Set("watchNextReplayButton", ResultButton(outro, "WatchNextReplayButton", outro.OnWatchNextReplayButtonClick))
			.Set("trySoloButton", ResultButton(outro, "TrySoloButton", outro.OnTrySoloModeButtonClick))
			.Set("tryMultiplayerButton", ResultButton(outro, "TryMultiplayerButton", outro.OnTryMultiplayerModeButtonClick))
			.Set("continueTutorialButton", ResultButton(outro, "ContinueTutorialButton", outro.OnContinueTrainingButtonClick))
			.Set("campaignLeaderboardButton", ResultButton(outro, "CampaignLeaderboardButton", outro.OnCampaignLeaderboardButtonClick))
			.Set("closeButton", ResultButton(outro, "CloseButton", outro.OnCloseButtonClick));
		screen.Set("intro", intro).Set("outro", outro);
		// Parts under the screen are made with New and aren't listed, so they are wired here at
		// depth 2. The screen itself is wired by Create's loop.
		foreach (MonoBehaviour part in screen.GetComponentsInChildren<MonoBehaviour>(true).Where(p => p != screen)) Wire(part, 2);
	}

	/// <summary>
	/// The width goes into InitialCurrency and the depth into MaxCurrency, with the modes as
	/// ResourceEntries. DuelArena gets 20000, 12000, Sandbox and Campaign; GeneratedArena gets no
	/// modes.
	/// </summary>
	static ResourceBank Arena(MapSelector maps, string name, long width, long depth, params MatchController2.GameMode2[] modes)
	{
		ResourceBank arena = New<ResourceBank>(maps.transform, name);
		arena.ResourceEntries = modes;
		arena.InitialCurrency = width;
		arena.MaxCurrency = depth;
		return arena;
	}

	static ActionButton GameButton(Component screen, string name, UnityEngine.Events.UnityAction onClick)
	{
		// A runtime click listener, which Instantiate doesn't copy, so this helper is used on
		// scene objects.
		return Click(New<ActionButton>(screen.transform, name), onClick);
	}

	static ActionButton ResultButton(Component screen, string name, UnityEngine.Events.UnityAction onClick)
	{
		ActionButton button = GameButton(screen, name, onClick);
		// The same as GameButton, plus a ColorCategorySetter on the button's own object.
		button.gameObject.AddComponent<ColorCategorySetter>();
		return button;
	}

	static TextLabel Label(Component owner, string name, string category)
	{
		// The category is given directly, so labels made here don't go through labelCategories.
		return New<TextLabel>(owner.transform, name).Set("category", category);
	}

	// a team view of the match screens: its bots in rows on their slots
	static BotSlotController TeamView(Component owner, string name, GameObject slot)
	{
		// The same column spacing as the team setup, but rows step -2 along z instead of +2. Ratio
		// is 1.5, slot radius 1, and at most 5 bots.
		return New<BotSlotController>(owner.transform, name)
			.Set("botSlotPrefab", slot)
			.Set("targetRatio", 1.5f).Set("botSlotRadius", 1f).Set("teamViewMaxBotCount", 5)
			.Set("botSlotColumnPadding", new Vector3(2f, 0f, 0f)).Set("botSlotRowPadding", new Vector3(0f, 0f, -2f));
	}

	// the multiplayer hub with its lists' element prefabs (a match row's buttons call its handlers), its tabs, its popups and panels
	static void Multiplayer()
	{
		MultiplayerMatchUIListElement match = Prefab<MultiplayerMatchUIListElement>("MatchRow");
		// Row buttons use persistent calls and are stored in the row's fields, so every cloned row
		// calls its own handlers.
		RowButton(match, "replayButton", match.OnReplayButtonClick);
		RowButton(match, "deployButton", match.OnDeployButtonClick);
		RowButton(match, "tournamentButton", match.OnTournamentButtonClick);
		RowButton(match, "deleteButton", match.OnDeleteButtonClick);
		RowButton(match, "privateInvitationButton", match.OnPrivateInvitationButtonClick);
		RowButton(match, "sandboxButton", match.OnSandboxButtonClick);
		PlayerRowView tournament = Prefab<PlayerRowView>("TournamentRow");
		// The tournament row's Button goes on its own object, which is what Create's prefab pass
		// checks before giving a selection toggle to a type that declares advancedToggle.
		tournament.gameObject.AddComponent<Button>();
		MultiplayerScreen screen = Add<MultiplayerScreen>();
		Transform t = screen.transform;
		// Each list is a child named after its screen field, wired at depth 1, with its row prefab
		// as element.
		ListOf<SelectableItemList>(screen, "matchList", match.gameObject);
		ListOf<LeagueEntryCollection>(screen, "leaderboardPlayerList", Prefab<LeaderboardPlayerRow>("LeaderboardRow").gameObject);
		ListOf<ChapterRowView>(screen, "tournamentList", tournament.gameObject);
		// Three groups: match type tabs, list tabs and mode tabs each turn off only the others in
		// their own group.
		ToggleGroup types = New<ToggleGroup>(t, "MatchTypes"), lists = New<ToggleGroup>(t, "MatchLists"), modes = New<ToggleGroup>(t, "MatchModes");
		screen.Set("rankedMenuButton", Tab(types, "Ranked", screen.OnRankedButtonClick))
			.Set("unrankedMenuButton", Tab(types, "Unranked", screen.OnUnrankedButtonClick))
			.Set("tournamentsMenuButton", Tab(types, "Tournaments", screen.OnTournamentsButtonClick))
			.Set("privateMenuButton", Tab(types, "Private", screen.OnPrivateButtonClick))
			.Set("playerMatchesTab", Tab(lists, "PlayerMatches", screen.OnPlayerMatchesTabClick))
			.Set("ghostMatchesTab", Tab(lists, "GhostMatches", screen.OnGhostMatchesTabClick))
			.Set("leagueMatchesTab", Tab(lists, "LeagueMatches", screen.OnLeagueMatchesTabClick))
			.Set("allMatchesTab", Tab(lists, "AllMatches", screen.OnAllMatchesTabClick))
			.Set("leagueLeaderboardTab", Tab(lists, "LeagueLeaderboard", screen.OnLeagueLeaderboardTabClick))
			.Set("globalLeaderboardTab", Tab(lists, "GlobalLeaderboard", screen.OnGlobalLeaderboardTabClick))
			.Set("matchModesColumn", modes.GetComponent<RectTransform>())
			.Set("allModesTab", Tab(modes, "AllModes", screen.OnAllModesTabClick))
			.Set("collectionModeTab", Tab(modes, "Collection", screen.OnCollectionModeTabClick))
			.Set("eliminationModeTab", Tab(modes, "Elimination", screen.OnEliminationModeTabClick))
			.Set("dominationModeTab", Tab(modes, "Domination", screen.OnDominationModeTabClick))
			.Set("communityMapsModeTab", Tab(modes, "CommunityMaps", screen.OnCommunityMapsModeTabClick));
		Buttons(screen, screen.OnReplayButtonClick, screen.OnPlayerStatsButtonClick);

		// the match setup: the opponent's name (the OK button follows its check), the random mission toggle, cancel
		MatchSetupPopup popup = Add<MatchSetupPopup>();
		// The input group is stored as a RectTransform. The field's InputField calls
		// OnInputChanged, with no value, on each edit.
		RectTransform opponent = New<RectTransform>(popup.transform, "inputFieldGroup");
		ValidatedInputField name = New<ValidatedInputField>(opponent, "OpponentName");
		UnityEventTools.AddVoidPersistentListener(name.gameObject.AddComponent<InputField>().onValueChanged, popup.OnInputChanged);
		popup.Set("inputFieldGroup", opponent).Set("inputField", name);
		// A runtime listener, so the popup's handler runs only when the toggle turns on.
		Click(New<ModeToggle>(popup.transform, "RandomMission"), popup.OnRandomMissionToggleClick);
		Buttons(popup, popup.OnCancelButtonClick);
		Add<RewardPanel>();
		Add<SurveyDialog>();
		Add<LevelProgressPanel>();
	}

	// a button of the list element prefab, in its field
	static void RowButton(Component owner, string field, UnityAction onClick)
	{
		// The object and the field share one name, such as "replayButton".
		owner.Set(field, Clicked(New<ActionButton>(owner.transform, field), onClick));
	}

	// the tutorial: its highlighter over the shared panel, and the game screen's own buttons it locks and points at
	static void Tutorial()
	{
		TutorialManager tutorial = Add<TutorialManager>();
		// The highlighters are children of the SettingsManager's object from Services.
		Transform panel = Add<SettingsManager>().transform;
		RectPanelBase uiHighlighter = New<RectPanelBase>(panel, "UIHighlighter");
		TransformPanelBase worldHighlighter = New<TransformPanelBase>(panel, "WorldHighlighter");
		ActivatableBehaviour message = New<ActivatableBehaviour>(uiHighlighter.transform, "Message");
		// The message group is a child of the UI highlighter. Its label uses "Common", and its
		// next button calls the tutorial manager.
		tutorial.Set("uiHighlighterSync", uiHighlighter)
			.Set("worldHighlighterSync", worldHighlighter)
			.Set("highlighterMessageGroup", message)
			.Set("highlighterLabel", Label(message, "Label", "Common"))
			.Set("highlighterNextButton", GameButton(message, "NextButton", tutorial.OnNextButtonClick));
		// The match's game screen from Match. Rect reads the button fields set there, so Match
		// must run before Tutorial.
		AiEditorScreen screen = Add<AiEditorScreen>();
		// Debuggers are found under the screen, inactive ones included; here that is the one
		// "AIDebugger" from Match.
		tutorial.Set("gameScreenAIEditorButton", Rect(screen, "aiEditorButton"))
			.Set("gameScreenAIDebuggers", screen.GetComponentsInChildren<AIViewer>(true).Select(d => d.GetComponent<RectTransform>()).ToArray())
			.Set("gameScreenReadyButton", Rect(screen, "readyButton"))
			.Set("gameScreenTeamSetupButton", Rect(screen, "teamSetupButton"))
			.Set("gameScreenFastForwardButton", Rect(screen, "fastForwardButton"))
			.Set("gameScreenRestartButton", Rect(screen, "restartButton"))
			.Set("gameScreenRewindButton", Rect(screen, "shiftBackwardButton"))
			.Set("gameScreenPlayButton", Rect(screen, "resumeButton"))
			.Set("gameScreenPauseButton", Rect(screen, "pauseButton"))
			.Set("gameScreenSlowMotionButton", Rect(screen, "slowMotionButton"))
			.Set("gameScreenPlaybackUI", Rect(screen, "playbackGroup"))
			.Set("gameScreenTimer", Rect(screen, "timerRectTfm"));
		// the AI editor's and the team setup's parts it points at
		AIEditorScreen editor = Add<AIEditorScreen>();
		AIEditorNodeSelector selector = Add<AIEditorNodeSelector>();
		// Wired now so that fields AIEditor didn't set, such as targetTypeButton and applyButton,
		// hold parts before Rect reads them. Create's later Wire keeps them.
		AIEditorPanel nodeEditor = Wire(Add<AIEditorPanel>());
		Transform team = Add<TeamSetupScreen>().transform;
		// The paths follow object names. "Sections/Position" is FilterPanel's section toggle, and
		// "BotClassPanel/OnSelectButtonClick" is the button that Buttons named after its handler.
		tutorial.Set("aiEditorAIViewer", editor.GraphView)
			.Set("aiEditorBackButton", Rect(editor, "backButton"))
			.Set("aiEditorEditNodeButton", Rect(editor, "editNodeButton"))
			.Set("aiEditorAIListButton", Rect(editor, "aiListButton"))
			.Set("aiEditorFitToScreenButton", Rect(editor, "fitToScreenButton"))
			.Set("aiEditorUndoButton", Rect(editor, "undoButton"))
			.Set("aiEditorParentAIButton", Rect(editor.GraphView, "backToParentAIButton"))
			.Set("aiEditorActionNodeSelectButton", Rect(selector, "actionToggle"))
			.Set("aiEditorConditionNodeSelectButton", Rect(selector, "conditionToggle"))
			.Set("aiEditorConnectorNodeSelectButton", Rect(selector, "connectorToggle"))
			.Set("aiEditorSubAINodeSelectButton", Rect(selector, "subAIToggle"))
			.Set("aiEditorTargetTypeSelectButton", Rect(nodeEditor, "targetTypeButton"))
			.Set("aiEditorTargetFiltersSelectButton", Rect(nodeEditor, "targetFiltersSelectButton"))
			.Set("aiEditorFavoriteTargetButtons", Rect(nodeEditor, "favoriteTargetsButton"))
			.Set("aiEditorActionSelectorSelectButton", Rect(nodeEditor, "actionSelectorButton"))
			.Set("aiEditorConditionSelectButton", Rect(nodeEditor, "selectConditionButton"))
			.Set("aiEditorNodeEditorApplyButton", Rect(nodeEditor, "applyButton"))
			.Set("aiEditorPositionFilterSectionTab", Add<FilterPanel>().transform.Find("Sections/Position").GetComponent<RectTransform>())
			.Set("teamSetupBotClassSelectButton", team.Find("BotClassPanel/OnSelectButtonClick").GetComponent<ActionButton>())
			.Set("teamSetupItemSelectButton", team.Find("SkinPanel/OnSelectButtonClick").GetComponent<ActionButton>())
			.Set("teamSetupAISelectButton", team.Find("AIPanel/OnSelectButtonClick").GetComponent<ActionButton>());
		// The highlighters are made with New, so they and their children are wired here. Append
		// adds the world highlighter, which isn't among the UI highlighter's children.
		foreach (MonoBehaviour part in uiHighlighter.GetComponentsInChildren<MonoBehaviour>(true).Append(worldHighlighter)) Wire(part, 2);
	}

	static RectTransform Rect(Component owner, string field)
	{
		// The field must exist and hold a component, such as a button or a rect, or this throws.
		// The component's RectTransform is returned.
		return ((Component)Field(owner, field).GetValue(owner)).GetComponent<RectTransform>();
	}

	static FieldInfo Field(Component owner, string field)
	{
		// Walks up to object, unlike Wire, reading the fields each class declares, private ones
		// included. Returns the first match by name, or null when no class declares it.
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		return null;
	}
}
