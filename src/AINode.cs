/*
 * Models one node of an editable AI graph: a node type, a grid position, an action or condition
 * choice, two target selections and a list of child node ids, saved to JSON under short keys.
 * Paused nodes carry an action and its target, Finished nodes carry a condition, and both are
 * drawn larger to show their filters. The Fill methods build option lists from the shared game
 * config and tutorial state, and TryRepairAction uses them to pull stored choices back into those
 * lists. Several methods refill the same private lists as scratch space, so a list's contents are
 * only valid until the next method that refills it.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;

using Newtonsoft.Json;


[Serializable]
public class AINode : IDisposable, IAIReference {

	/// <summary>
	/// Node kinds as the code below treats them: Paused nodes hold an action and target, Finished
	/// nodes hold a condition, and Active and Group nodes cannot have their type edited.
	/// </summary>
	public enum NodeType {
		None = -1,
		Active,
		Finished,
		Paused,
		Group,
		Ready,
		Idle,
	}
	/// <summary>
	/// FEJKNCKICAF (-1) is the unset condition that the constructor assigns and that
	/// TryRepairAction leaves alone. The members after it take implicit values counting up from 0,
	/// so inserting a member shifts the number of every member after it.
	/// </summary>
	public enum ConditionKind {
		FEJKNCKICAF = -1,
		KBNOHGABIBK,
		FAHBLMCOCAP,
		KGDPJBLBDKO,
		KMLPFEAJIKN,
		BGNPLKFGBEO,
		KPNFHGEGLHI,
		NEPCNFMFEGH,
		MDKOPILCPPE,
		NJJDANHNDGJ,
		HGHCMEKBCAM,
		EPDNNNFKMPL,
		LPJNKICCOKN,
		MNCMPBBKBFB,
		JINABCNCMOC,
		HMBCDNGDDDN,
		PLIEEKLFACF,
		FHBKNIEMOBA,
		EIKAIHKJFNK,
		JDDAABFBDDC,
		NGOKNJDGMBD,
		BKACJLLJOGC,
		NMNEEMOMIHP,
		NNLCBPAMPIK,
		HGIILELMNIM,
		IADHHCKOGJB,
		JEEBDBAGMEO,
		IGDIJIPNDCN,
		AIGFJNCCPGG,
		APOKMHLOKMP,
		FCLAMPNOGPH,
		FPFDPAOHIKO,
		AMCNDDKAIIL,
		GLFPMFOOFKD,
		OCNJHDDPBCL,
		AOBHCIHKGBA,
		EFFLGMJGLPI,
		MHOCBKEBLKO,
		CHDDNPLBLIF,
		KGJHOBJNHEI,
		GAAHDIOMNLL,
		MKAIFPHOBJL,
		BCDMPIBOGGN,
		MGDLPPLFEDH,
		KAMODILDGIH,
		OILKJHHHMFC,
		FLFNGOPIALM,
		GNFFEHDJGIN,
		KJNHHFAIJGB,
		MDJCAFHOBJI,
		PJNFNKAFDAB,
		GADDLJPMLJL,
		IIPOLAOMIEG,
		PEAMCDDBMKN,
		OEIEMGJAFEF,
		MDMDLFKNMDC,
		BLEBFMPMECF,
		PBOANLMGNAH,
		EFGOHEJPMPH,
		JOJMDBHDDBL,
		LGFKCCIMFHI,
		MOFJDFCJJBN,
		MHHICBKBICN,
		POHOKPFPEEN,
		ANGNKECFNPO,
		OHOMBLFLPOK,
		COHBJCOPCDA,
		GEGGPNOCFNP,
		OMCDAKJNALH,
		NBFHIOIBMLE,
		ALHJDFINHEA,
		JJOHBEIGPGJ,
		IMPJPDHLHII,
		FIJBDBCEHIG,
		PHBGOFNEKDB,
		KPEHAPEPKKF,
		HALJKCBIEKF,
		MIKPENIEEAL,
		MILCHEBPDHK,
		DFDJBHNDBFO,
		BOALLDLDPJC,
		NOEGLCBKCFA,
		PEGDDABGINH,
		HHBPIIJMBGH,
		HAPJBELOECP,
		DIEKICLEMBF,
		JICEHHFIJDB,
		MPEIIGMOOGF,
		DBLKCBFDHMO,
		KNBHCIGGDPB,
		DFOLPCAPFOC,
		ANHJAEAKDAM,
		JIPCLBIAMMC,
		IPNEKKKKJMB,
		AJBHAMKINLO,
		ELMLHOAOECE,
		IAKIJADPKEG,
		IDEOLIHEFKJ,
		AFHMAAKAFAJ,
		PMGMELGMPNF,
		IFHOHFKJEJJ,
		EJFEMJNIECF,
		HANPHKJGMMM,
		KJPDKAFOHEI,
		CDGJOICBDNE,
		MELONKKMOPA,
		HDHHOHAICFM,
		LOKDNHNLDHK,
		AGGKFBLHLJK,
		HHGLIEJFGMA,
		LKOCPFGLCBG,
		AJBAOJCKBPP,
		GBCHICLCKCK,
		EIEPHNPKGGH,
		BOCGNKDCDCC,
		MLJLIKIHPCM,
		LAEHJMHNELJ,
		GGEGLMIAJJM,
		JOMFDECMDDB,
		DMPKDGFABNL,
		LegacyTargetGroup1,
		LegacyTargetGroup2,
		LegacyTargetGroup3,
		LegacyTimer240,
		LegacyTimer180,
		LegacyTimer120,
		LegacyTimer60,
		LegacyTimer30,
		LegacyTimer20,
		LegacyTimer10,
		TimerAtLeast,
		TimerLessThan,
	}
	public enum ConditionGroup {
		Primary,
		Secondary,
	}
	/// <summary>
	/// FEJKNCKICAF (-1) is the unset action. DDHFLHPNPME is pinned to 4, so no member has the value
	/// 3, and every member after it counts up from 4.
	/// </summary>
	public enum ActionKind {
		FEJKNCKICAF = -1,
		CBHMODKHDHE,
		MICGBJPECDM,
		GJNJOJBINJA,
		DDHFLHPNPME = 4,
		OMAKLIAEFFN,
		LPCNGJAOMEN,
		CILPKBKIEPG,
		NDFOLCDIAOO,
		DPFEPPAOEKM,
		OOOAHGODDCC,
		LJBGKIHFIBM,
		MOACHFBIMEA,
		BNCJGHPMICM,
		JLMKJKLMBDG,
		KDAAKHNHGKP,
		EBOGLLIKPIH,
		APONPKJNOFC,
		NEMMEKELGBN,
		FIFDFFEJHOH,
		MHJEEKOPDEG,
		CKEEECPNGLC,
		OKHKBPHEFAE,
		JCJCLKAFIMA,
		AENPGEONAFA,
		PFLDFLEJLOE,
		DOACMHBMBCO,
		JPDEJEGMKHI,
		MEHPJEPLMGE,
		PEBINFBBDPJ,
		FBCBKCCPHEP,
		LCABCKGBKKP,
		GHCOGHPBIDL,
		AEKHPBNAMEG,
		PCGHDCOFCCP,
		NAMADBGDMKB,
		HGJCKLAHBLA,
		GBAHBBMIBLC,
		CBKCEDEAMPK,
		KEEICPGNBKD,
		EFPNILFFKOL,
		AJACPBOMKLK,
		INPGBNGHICI,
		HHNMKEOJGGJ,
		KDJIPDGKLIO,
		FNBOJHEKBIM,
		JOFOMBGLEDG,
		MIMFLHDFCLB,
		DBABGLJCFAG,
		KGGBMANFNEE,
		EINCMHJFENC,
		EHAMHIBGIIO,
		ICIIOCHIEKN,
		OKFBMKMHBKE,
		GAJEIKHBPCJ,
		FAAGENNAOAJ,
		LHFAEEAEMKH,
		EFAPPJGIAGB,
		BCCPNFEPBHK,
		BJDPKGPGCAA,
		BIGEJCHPBJE,
		HMFHJEIIAIA,
		KLPLFFOKBCG,
		KLJMJPHECNG,
		KLIKBANIGCK,
		LKGAIGLEOHD,
		CJADJNACEBB,
		HJGAFEBLDGF,
		APIBJEJKNFP,
		KCFFFLBMMAP,
		KKHPOJIDFNN,
		LegacyAttack,
		LegacyDefend,
		LegacyHeal,
		LegacyFlee,
		Melee,
		Magic,
		Physical,
		Elemental,
		Ice,
		Defend,
		Heal,
	}
	public enum ActionCategory {
		General,
		Attack,
		Hero,
		Movement,
		Support,
		Defense,
		Offense,
		Utility,
		Item,
		Special,
	}
	public enum NodeVisibility {
		Visible,
		Hidden,
		Collapsed,
	}
	/// <summary>
	/// Result of GetValidationError; None means every check that was not ignored passed.
	/// </summary>
	public enum ValidationError {
		None,
		AttackActionNoRangeFromMe,
		NegativeFiltersOrCombination,
		ExclusiveFiltersAndCombination,
	}

	/// <summary>
	/// Layout values for one node type; CalculateNodeSize reads MinSize, TargetSizeOffset,
	/// FilterSize and MaxDisplayedFilterCount from it.
	/// </summary>
	[Serializable]
	public struct TypeConfig {
		public NodeType Type;
		public bool InstantAction;
		public Vector2 MinSize;
		public Vector2 TargetSizeOffset;
		public Vector2 FilterSize;
		public string BackgroundColorName;
		public Sprite BackgroundSprite;
		public ColorPalette.RelativePosition BackgroundRelPosition;
		public string LabelColorName;
		public Font LabelFont;
		public int LabelFontSize;
		public Vector2 LabelMargin;
		public Vector2 LabelMinSize;
		public Font FolderLabelFont;
		public int FolderLabelFontSize;
		public int MaxDisplayedFilterCount;
	}
	[Serializable]
	public struct ConditionCategoryConfig {
		public ConditionGroup Category;
		public Sprite Sprite;
		public ConditionKind[] Conditions;
	}
	[Serializable]
	public struct ConditionConfig {
		public ConditionKind Condition;
		public Sprite Sprite;
		public bool Disabled;
		public FeatureUnlockManager.FeatureId LockFeature;
	}
	[Serializable]
	public struct ActionCategoryConfig {
		public ActionCategory Category;
		public Sprite Sprite;
		public ActionKind[] Actions;
		public FeatureUnlockManager.FeatureId LockFeature;
		public string HelpURL;
		public string NodeColorName;
		public int FilterListColumnCount;
		public bool Disabled;
	}
	/// <summary>
	/// Per-action settings: ExecuteOnCheck enlarges the node in CalculateNodeSize,
	/// AllowSeveralTargets keeps the Unlimited selector in FillTargetKinds, and Disabled drops the
	/// action in FillAvailableActions.
	/// </summary>
	[Serializable]
	public struct ActionConfig {
		public ActionKind Action;
		public bool ExecuteOnCheck;
		public Sprite Sprite;
		public Sprite Sprite2;
		public bool AllowSeveralTargets;
		public bool Disabled;
		public FeatureUnlockManager.FeatureId LockFeature;
		public string NodeColorName;

		public override string ToString() {
			return Action.ToString();
		}
	}

	/// <summary>
	/// Returns the same text as BuildDescription, so for Paused and Finished nodes it goes through
	/// LanguageManager.Instance.
	/// </summary>
	public override string ToString () {
		return BuildDescription();
	}

	/// <summary>
	/// The short JSON keys are the stored names; renaming a key stops saved graphs from filling
	/// that field.
	/// </summary>
	[JsonProperty("I")]
	public int NodeId;
	[JsonProperty("PI")]
	public ColorPalette.Vector2I Position;
	[JsonProperty("T")]
	public NodeType Type2;
	[JsonProperty("A")]
	public ActionKind Action2;
	/// <summary>
	/// FormerlySerializedAs lets Unity's serializer still read data saved under the field's earlier
	/// name, while JSON uses "AS".
	/// </summary>
	[FormerlySerializedAs("ActionSelector")]
	[JsonProperty("AS")]
	public TargetSelection.SelectorKind TargetMode;
	[JsonProperty("C")]
	public ConditionKind Condition2;
	[JsonProperty("NC")]
	public bool InvertCondition;
	[JsonProperty("CT")]
	public TargetSelection ConditionNode;
	[JsonProperty("G")]
	public TargetSelection TargetNode;
	/// <summary>
	/// Child links are stored as node ids, not references. TryAddSubNode appends to this list and
	/// RemoveSubNodeId removes from it.
	/// </summary>
	[JsonProperty("O")]
	public List<int> SubNodeIds = new List<int>();
	[JsonProperty("SI")]
	public int ExtraId;
	[JsonProperty("CM")]
	public string CustomMessage;

	/// <summary>
	/// Scratch lists passed by ref to ListUtility.Reset and refilled on each use; they are not
	/// serialized and are not part of the node's state.
	/// </summary>
	private List<ActionKind> availableActions;
	private List<ConditionKind> availableConditions;
	private List<TargetSelection.FilterKind> availableFilters;
	private List<TargetSelection.SelectorKind> availableSelectors;
	private List<TargetSelection.TargetKind> availableTargetKinds;
	/// <summary>
	/// Filled by SelectionManager.CollectByKindFromZero once per target kind inside
	/// CollectTargetNodes.
	/// </summary>
	private List<TargetEntry> targetEntries;
	private List<TargetSelection.TargetKind> pendingTargetKinds;

	/// <summary>
	/// Copies every field from source, including SubNodeIds, because CopyFrom defaults copySubNodes
	/// to true.
	/// </summary>
	public AINode(AINode source) {
		CopyFrom(source);
	}
	/// <summary>
	/// Child ids are copied only when asked; otherwise SubNodeIds stays the empty list from its
	/// initializer. The given id and position then replace the copied ones.
	/// </summary>
	public AINode(AINode source, int nodeId, ColorPalette.Vector2I position, bool copySubNodes = false) {
		CopyFrom(source, copySubNodes);
		this.NodeId = nodeId;
		Position = position;
	}
	/// <summary>
	/// Starts the node with no action, no condition, no target kind and no selector, so
	/// TryRepairAction has unset values to leave alone or fill.
	/// </summary>
	public AINode(NodeType type, ColorPalette.Vector2I position) {
		Type2 = type;
		Position = position;
		Action2 = ActionKind.FEJKNCKICAF;
		Condition2 = AINode.ConditionKind.FEJKNCKICAF;
		TargetNode.TargetType2 = TargetSelection.TargetKind.None;
		ConditionNode.TargetType2 = TargetSelection.TargetKind.None;
		TargetMode = TargetSelection.SelectorKind.None;
	}

	/// <summary>
	/// Active and Group nodes fail the first check. Paused and Finished reach IsTerminalType, which
	/// is true for both, Ready is never selectable, and None and Idle fall to the default and
	/// return true.
	/// </summary>
	public bool IsSelectable() {
		if (!IsTypeEditable()) {
			return false;
		}
		switch (Type2) {
		case NodeType.Paused:
		case NodeType.Finished: return IsTerminalType();
		case NodeType.Ready: return false;
		default: return true;
		}
	}

	/// <summary>
	/// Valid only on Paused nodes; any other type logs an error and returns false. The target kind
	/// is checked first, so a target such as Tower returns false whatever the action is. Otherwise
	/// the thirty-two actions listed return false and every other action returns true.
	/// </summary>
	public bool ActionRequiresTarget() {
		if (Type2 != NodeType.Paused) {
			Debug.LogError("ActionRequireValidTarget should only be called on action nodes!");
			return false;
		}
		switch (TargetNode.TargetType2) {
		case TargetSelection.TargetKind.Tower:
		case TargetSelection.TargetKind.Wall:
		case TargetSelection.TargetKind.Turret:
		case TargetSelection.TargetKind.Camp:
		case TargetSelection.TargetKind.Shrine:
		case TargetSelection.TargetKind.Spell:
		case TargetSelection.TargetKind.Item:
		case TargetSelection.TargetKind.Ward:
		case TargetSelection.TargetKind.Creep:
		case TargetSelection.TargetKind.Boss:
		case TargetSelection.TargetKind.Summon:
		case TargetSelection.TargetKind.Clone:
		case TargetSelection.TargetKind.Totem:
		case TargetSelection.TargetKind.Pet:
		case TargetSelection.TargetKind.Mount:
		case TargetSelection.TargetKind.Custom:
		case TargetSelection.TargetKind.Manual:
		case TargetSelection.TargetKind.Literal:
		case TargetSelection.TargetKind.Unit:
		case TargetSelection.TargetKind.Structure:
		case TargetSelection.TargetKind.Object:
			return false;
		}
		switch (Action2) {
		case ActionKind.KEEICPGNBKD:
		case ActionKind.EFPNILFFKOL:
		case ActionKind.AJACPBOMKLK:
		case ActionKind.INPGBNGHICI:
		case ActionKind.HHNMKEOJGGJ:
		case ActionKind.KDJIPDGKLIO:
		case ActionKind.FNBOJHEKBIM:
		case ActionKind.JOFOMBGLEDG:
		case ActionKind.MIMFLHDFCLB:
		case ActionKind.DBABGLJCFAG:
		case ActionKind.KGGBMANFNEE:
		case ActionKind.EINCMHJFENC:
		case ActionKind.EHAMHIBGIIO:
		case ActionKind.ICIIOCHIEKN:
		case ActionKind.OKFBMKMHBKE:
		case ActionKind.GAJEIKHBPCJ:
		case ActionKind.FAAGENNAOAJ:
		case ActionKind.LHFAEEAEMKH:
		case ActionKind.EFAPPJGIAGB:
		case ActionKind.BCCPNFEPBHK:
		case ActionKind.BJDPKGPGCAA:
		case ActionKind.BIGEJCHPBJE:
		case ActionKind.HMFHJEIIAIA:
		case ActionKind.KLPLFFOKBCG:
		case ActionKind.KLJMJPHECNG:
		case ActionKind.KLIKBANIGCK:
		case ActionKind.LKGAIGLEOHD:
		case ActionKind.CJADJNACEBB:
		case ActionKind.HJGAFEBLDGF:
		case ActionKind.APIBJEJKNFP:
		case ActionKind.LPCNGJAOMEN:
		case ActionKind.NDFOLCDIAOO:
			return false;
		default: return true;
		}
	}
	/// <summary>
	/// True only for a Paused node whose action is MICGBJPECDM.
	/// </summary>
	public bool IsMoveAction() {
		if (Type2 != NodeType.Paused) {
			return false;
		}
		if (Action2 == ActionKind.MICGBJPECDM) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Starts from the type's MinSize. Example: MinSize (100,40), TargetSizeOffset (20,10),
	/// FilterSize (30,0), MaxDisplayedFilterCount 3 and 5 filters give final_count 3+1 = 4, so the
	/// width is max(100, 4*30+20) = 140 and the height is max(40, 0+10) = 40.
	/// </summary>
	public UnityEngine.Vector2 CalculateNodeSize() {
		var tc = SharedConfigManager.Instance.GameConfig.GetNodeTypeConfig(this);
		var bg_size = tc.MinSize;
		var offset = tc.TargetSizeOffset;
		if (Type2 == NodeType.Paused) {
			var ac = SharedConfigManager.Instance.GameConfig.GetActionConfig(Action2);
			// Actions flagged ExecuteOnCheck get the same extra size added to both the base size
			// and the filter offset.
			if (ac.ExecuteOnCheck) {
				bg_size += SharedConfigManager.Instance.GameConfig.InstantActionSizeOffset;
				offset += SharedConfigManager.Instance.GameConfig.InstantActionSizeOffset;
			}
		}
		if (IsTerminalType()) {
			int filterCount = TargetNode.CountFilters();
			// Past the cap the count is fixed at the cap plus one, so a long filter list grows the
			// node by only one more slot.
			int final_count = filterCount <= tc.MaxDisplayedFilterCount ? filterCount : tc.MaxDisplayedFilterCount + 1;
			bg_size = new UnityEngine.Vector2(
				Mathf.Max(bg_size.x, final_count * tc.FilterSize.x + offset.x), 
				Mathf.Max(bg_size.y, final_count * tc.FilterSize.y + offset.y)
			);
		}
		return bg_size;
	}
	/// <summary>
	/// Moves half the node height, rounded, against Vector2I.up from Position and then adds the
	/// configured output offset. With a height of 40 that is 20 units, plus the offset. It
	/// recomputes the size each call, so it depends on SharedConfigManager.
	/// </summary>
	public ColorPalette.Vector2I GetOutputPosition() {
		UnityEngine.Vector2 size = CalculateNodeSize();
		ColorPalette.Vector2I position = Position;
		position = ColorPalette.Vector2I.Subtract(position, ColorPalette.Vector2I.Scale(SnapMath.RoundToInt(size.y / 2f), ColorPalette.Vector2I.up));
		position = ColorPalette.Vector2I.Add(position, MathUtil.RoundToVector2I(SharedConfigManager.Instance.GameConfig.OutputPositionOffset));
		return position;
	}
	/// <summary>
	/// Mirror of GetOutputPosition: half the height in the up direction, then the configured input
	/// offset.
	/// </summary>
	public ColorPalette.Vector2I GetInputPosition() {
		UnityEngine.Vector2 size = CalculateNodeSize();
		ColorPalette.Vector2I position = Position;
		position = ColorPalette.Vector2I.Add(position, ColorPalette.Vector2I.Scale(SnapMath.RoundToInt(size.y / 2f), ColorPalette.Vector2I.up));
		position = ColorPalette.Vector2I.Add(position, MathUtil.RoundToVector2I(SharedConfigManager.Instance.GameConfig.InputPositionOffset));
		return position;
	}
	public bool IsTypeEditable() {
		switch (Type2) {
		case NodeType.Active:
		case NodeType.Group:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Gives five filter kinds the weights 1 to 5 and every other kind 0.
	/// </summary>
	public static int GetFilterWeight(TargetSelection.FilterKind filter) {
		switch (filter) {
		case TargetSelection.FilterKind.Haste: return 1;
		case TargetSelection.FilterKind.Rage: return 2;
		case TargetSelection.FilterKind.Focus: return 3;
		case TargetSelection.FilterKind.Regen: return 4;
		case TargetSelection.FilterKind.Invisible: return 5;
		}
		return 0;
	}
	/// <summary>
	/// Gives five other filter kinds the values 1 to 5 and every other kind 0.
	/// </summary>
	public static int GetFilterCategory(TargetSelection.FilterKind filter) {
		switch (filter) {
		case TargetSelection.FilterKind.Taunt: return 1;
		case TargetSelection.FilterKind.Knockback: return 2;
		case TargetSelection.FilterKind.Pull: return 3;
		case TargetSelection.FilterKind.Dash: return 4;
		case TargetSelection.FilterKind.Teleport: return 5;
		}
		return 0;
	}
	/// <summary>
	/// Two actions share each value from 1 to 5; every other action gets 0.
	/// </summary>
	public static int GetActionWeight(ActionKind action) {
		switch (action) {
		case ActionKind.DPFEPPAOEKM: 
		case ActionKind.JLMKJKLMBDG: return 1;
		case ActionKind.OOOAHGODDCC: 
		case ActionKind.KDAAKHNHGKP: return 2;
		case ActionKind.LJBGKIHFIBM: 
		case ActionKind.EBOGLLIKPIH: return 3;
		case ActionKind.MOACHFBIMEA: 
		case ActionKind.APONPKJNOFC: return 4;
		case ActionKind.BNCJGHPMICM: 
		case ActionKind.NEMMEKELGBN: return 5;
		default: return 0;
		}
	}
	public static int GetActionCategory(ActionKind action) {
		switch (action) {
		case ActionKind.FIFDFFEJHOH: 
		case ActionKind.AENPGEONAFA: return 1;
		case ActionKind.MHJEEKOPDEG: 
		case ActionKind.PFLDFLEJLOE: return 2;
		case ActionKind.CKEEECPNGLC: 
		case ActionKind.DOACMHBMBCO: return 3;
		case ActionKind.OKHKBPHEFAE: 
		case ActionKind.JPDEJEGMKHI: return 4;
		case ActionKind.JCJCLKAFIMA: 
		case ActionKind.MEHPJEPLMGE: return 5;
		default: return 0;
		}
	}
	/// <summary>
	/// GetActionGroup and GetActionWeightClass together cover thirty actions, three per value.
	/// Those same thirty actions get the widest target list in FillNodeKinds, get an empty selector
	/// list in FillTargetKinds, and make ActionRequiresTarget return false.
	/// </summary>
	public static int GetActionGroup(ActionKind action) {
		switch (action) {
		case ActionKind.KEEICPGNBKD: 
		case ActionKind.EFPNILFFKOL: 
		case ActionKind.AJACPBOMKLK: return 1;
		case ActionKind.INPGBNGHICI: 
		case ActionKind.HHNMKEOJGGJ: 
		case ActionKind.KDJIPDGKLIO: return 2;
		case ActionKind.FNBOJHEKBIM: 
		case ActionKind.JOFOMBGLEDG: 
		case ActionKind.MIMFLHDFCLB: return 3;
		case ActionKind.DBABGLJCFAG: 
		case ActionKind.KGGBMANFNEE: 
		case ActionKind.EINCMHJFENC: return 4;
		case ActionKind.EHAMHIBGIIO: 
		case ActionKind.ICIIOCHIEKN: 
		case ActionKind.OKFBMKMHBKE: return 5;
		default: return 0;
		}
	}
	public static int GetActionWeightClass(ActionKind action) {
		switch (action) {
		case ActionKind.GAJEIKHBPCJ: 
		case ActionKind.FAAGENNAOAJ: 
		case ActionKind.LHFAEEAEMKH: return 1;
		case ActionKind.EFAPPJGIAGB: 
		case ActionKind.BCCPNFEPBHK: 
		case ActionKind.BJDPKGPGCAA: return 2;
		case ActionKind.BIGEJCHPBJE: 
		case ActionKind.HMFHJEIIAIA: 
		case ActionKind.KLPLFFOKBCG: return 3;
		case ActionKind.KLJMJPHECNG: 
		case ActionKind.KLIKBANIGCK: 
		case ActionKind.LKGAIGLEOHD: return 4;
		case ActionKind.CJADJNACEBB: 
		case ActionKind.HJGAFEBLDGF: 
		case ActionKind.APIBJEJKNFP: return 5;
		}
		return 0;
	}
	/// <summary>
	/// Paused and Finished are the only terminal types. They are the ones that carry targets and
	/// size their bodies to the filter count.
	/// </summary>
	public bool IsTerminalType() {
		switch (Type2) {
		case NodeType.Paused:
		case NodeType.Finished: return true;
		default: return false;
		}
	}
	/// <summary>
	/// Pulls this node's choices back into the currently allowed lists and returns true if any
	/// field changed. The order matters: the action is fixed first because the target kind and
	/// selector lists depend on Action2, and the target kind is fixed before the filters and
	/// conditions that depend on it. Only Paused and Finished nodes are repaired.
	/// </summary>
	public bool TryRepairAction(bool notify = true) {
		switch (Type2) {
		case NodeType.None:
		case NodeType.Active:
		case NodeType.Group:
		case NodeType.Ready:
		case NodeType.Idle: return false;
		}
		bool changed = false;
		if (Type2 == NodeType.Paused) {
			FillAvailableActions(ref availableActions);
			// Unlike the later steps, this one also replaces the unset action FEJKNCKICAF when it
			// is not in the list, using the first enabled action from config order.
			if (!availableActions.Contains(Action2)) {
				if (!CollectionUtil.IsNullOrEmpty(availableActions)) {
					Action2 = availableActions[0];
				} else {
					Action2 = ActionKind.FEJKNCKICAF;
				}
				changed = true;
			}
		}
		FillNodeKinds(ref availableTargetKinds);
		if (!availableTargetKinds.Contains(TargetNode.TargetType2)) {
			// A target kind of None is kept as unset. If no kinds are allowed at all, the selector
			// and filters are cleared along with the kind.
			if (TargetNode.TargetType2 != TargetSelection.TargetKind.None) {
				if (!CollectionUtil.IsNullOrEmpty(availableTargetKinds)) {
					TargetNode.TargetType2 = availableTargetKinds[0];
				} else {
					TargetNode.TargetType2 = TargetSelection.TargetKind.None;
					TargetMode = TargetSelection.SelectorKind.None;
					TargetNode.Filters2 = null;
				}
				changed = true;
			}
		}
		FillTargetKinds(ref availableSelectors);
		if (!availableSelectors.Contains(TargetMode)) {
			// A selector of None is kept. Actions with an empty selector list have any other
			// selector reset to None.
			if (TargetMode != TargetSelection.SelectorKind.None) {
				if (!CollectionUtil.IsNullOrEmpty(availableSelectors)) {
					TargetMode = availableSelectors[0];
				} else {
					TargetMode = TargetSelection.SelectorKind.None;
				}
				changed = true;
			}
		}
		if (!CollectionUtil.IsNullOrEmpty(TargetNode.Filters2)) {
			TargetNode.CollectAvailableFilters(ref availableFilters);
			for (int i = 0; i < TargetNode.Filters2.Count; i++) {
				var filter = TargetNode.Filters2[i];
				if (!availableFilters.Contains(filter.FilterKind)) {
					// i-- steps back after RemoveAt so the element that moves into slot i is still
					// checked.
					TargetNode.Filters2.RemoveAt(i--);
					changed = true;
				}
			}
		}
		if (Type2 == NodeType.Finished) {
			FillConditions(ref availableConditions);
			if (!availableConditions.Contains(Condition2)) {
				// An unset condition is kept. Otherwise the replacement is NJJDANHNDGJ if it is
				// allowed, then BOCGNKDCDCC with a new Manual condition target holding "1", and
				// otherwise the first allowed condition.
				if (Condition2 != AINode.ConditionKind.FEJKNCKICAF) {
					if (!CollectionUtil.IsNullOrEmpty(availableConditions)) {
						if (availableConditions.Contains(AINode.ConditionKind.NJJDANHNDGJ)) {
							Condition2 = AINode.ConditionKind.NJJDANHNDGJ;
						} else if (availableConditions.Contains(AINode.ConditionKind.BOCGNKDCDCC)) {
							Condition2 = AINode.ConditionKind.BOCGNKDCDCC;
							ConditionNode = new TargetSelection
							{
								TargetType2 = TargetSelection.TargetKind.Manual,
								CustomValue = "1",
							};
						} else {
							Condition2 = availableConditions[0];
						}
					} else {
						Condition2 = AINode.ConditionKind.FEJKNCKICAF;
					}
					changed = true;
				}
			}
		}
		return changed;
	}

	/// <summary>
	/// True for seven actions on Paused nodes; each of them has its own narrow target kind list in
	/// FillNodeKinds.
	/// </summary>
	public bool IsSpecialAction() {
		if (Type2 != AINode.NodeType.Paused) {
			return false;
		}
		switch (Action2) {
		case AINode.ActionKind.CBHMODKHDHE:
		case AINode.ActionKind.MICGBJPECDM:
		case AINode.ActionKind.DDHFLHPNPME:
		case AINode.ActionKind.OMAKLIAEFFN:
		case AINode.ActionKind.CILPKBKIEPG:
		case AINode.ActionKind.KCFFFLBMMAP:
		case AINode.ActionKind.KKHPOJIDFNN:
			return true;
		}
		return false;
	}
	/// <summary>
	/// Rejects only Active nodes and the node itself. An id that is already in the list is appended
	/// again.
	/// </summary>
	public bool TryAddSubNode(AINode subNode) {
		if (subNode.Type2 == NodeType.Active) {
			return false;
		}
		if (subNode == this) {
			return false;
		}
		SubNodeIds.Add(subNode.NodeId);
		return true;
	}
	/// <summary>
	/// List.Remove drops only the first matching id, and does nothing if the id is absent.
	/// </summary>
	public void RemoveSubNodeId(int subNodeId) {
		SubNodeIds.Remove(subNodeId);
	}

	/// <summary>
	/// Rebuilds kinds with the target kinds allowed for this node. Finished nodes get the legacy
	/// set minus five kinds. Paused nodes get a list chosen by the action, and every other type
	/// gets an empty list.
	/// </summary>
	public void FillNodeKinds(ref List<TargetSelection.TargetKind> kinds) {
		ListUtility.Reset(ref kinds);
		switch (Type2) {
		case AINode.NodeType.Finished: {
			TargetSelection.CollectAvailableTypesLegacy(ref kinds);
			kinds.Remove(TargetSelection.TargetKind.Custom);
			kinds.Remove(TargetSelection.TargetKind.Manual);
			kinds.Remove(TargetSelection.TargetKind.Literal);
			kinds.Remove(TargetSelection.TargetKind.Structure);
			kinds.Remove(TargetSelection.TargetKind.Object);
		}
		break;
		case AINode.NodeType.Paused: {
			switch (Action2) {
			case ActionKind.GJNJOJBINJA: {
				kinds.Add(TargetSelection.TargetKind.Enemy);
			}
			break;
			case ActionKind.CBHMODKHDHE:
			case ActionKind.MICGBJPECDM: {
				kinds.Add(TargetSelection.TargetKind.Enemy);
				kinds.Add(TargetSelection.TargetKind.Ally);
				kinds.Add(TargetSelection.TargetKind.Any);
				kinds.Add(TargetSelection.TargetKind.Building);
				kinds.Add(TargetSelection.TargetKind.Vehicle);
				kinds.Add(TargetSelection.TargetKind.Area);
				kinds.Add(TargetSelection.TargetKind.Other);
				kinds.Add(TargetSelection.TargetKind.Hero);
				kinds.Add(TargetSelection.TargetKind.Zone);
				kinds.Add(TargetSelection.TargetKind.Minion);
			}
			break;
			case ActionKind.DDHFLHPNPME: {
				kinds.Add(TargetSelection.TargetKind.Hero);
			}
			break;
			case ActionKind.KCFFFLBMMAP: {
				kinds.Add(TargetSelection.TargetKind.Zone);
			}
			break;
			case ActionKind.OMAKLIAEFFN: {
				kinds.Add(TargetSelection.TargetKind.Building);
			}
			break;
			case ActionKind.CILPKBKIEPG: {
				kinds.Add(TargetSelection.TargetKind.Minion);
			}
			break;
			case ActionKind.KKHPOJIDFNN: {
				kinds.Add(TargetSelection.TargetKind.Area);
				kinds.Add(TargetSelection.TargetKind.Vehicle);
				kinds.Add(TargetSelection.TargetKind.Building);
				kinds.Add(TargetSelection.TargetKind.Other);
			}
			break;
			// These two actions return an empty list with no fallback, which makes HasPendingKinds
			// false for them.
			case ActionKind.LPCNGJAOMEN:
			case ActionKind.NDFOLCDIAOO:
				return;
			case ActionKind.DPFEPPAOEKM:
			case ActionKind.OOOAHGODDCC:
			case ActionKind.LJBGKIHFIBM:
			case ActionKind.MOACHFBIMEA:
			case ActionKind.BNCJGHPMICM:
			case ActionKind.JLMKJKLMBDG:
			case ActionKind.KDAAKHNHGKP:
			case ActionKind.EBOGLLIKPIH:
			case ActionKind.APONPKJNOFC:
			case ActionKind.NEMMEKELGBN:
			case ActionKind.FIFDFFEJHOH:
			case ActionKind.MHJEEKOPDEG:
			case ActionKind.CKEEECPNGLC:
			case ActionKind.OKHKBPHEFAE:
			case ActionKind.JCJCLKAFIMA:
			case ActionKind.AENPGEONAFA:
			case ActionKind.PFLDFLEJLOE:
			case ActionKind.DOACMHBMBCO:
			case ActionKind.JPDEJEGMKHI:
			case ActionKind.MEHPJEPLMGE: {
				kinds.Add(TargetSelection.TargetKind.Hero);
				kinds.Add(TargetSelection.TargetKind.Player);
				kinds.Add(TargetSelection.TargetKind.Enemy);
				kinds.Add(TargetSelection.TargetKind.Ally);
				kinds.Add(TargetSelection.TargetKind.Any);
				kinds.Add(TargetSelection.TargetKind.Area);
				kinds.Add(TargetSelection.TargetKind.Vehicle);
				kinds.Add(TargetSelection.TargetKind.Building);
				kinds.Add(TargetSelection.TargetKind.Other);
				kinds.Add(TargetSelection.TargetKind.Minion);
				kinds.Add(TargetSelection.TargetKind.Zone);
			}
			break;
			case ActionKind.KEEICPGNBKD:
			case ActionKind.EFPNILFFKOL:
			case ActionKind.AJACPBOMKLK:
			case ActionKind.INPGBNGHICI:
			case ActionKind.HHNMKEOJGGJ:
			case ActionKind.KDJIPDGKLIO:
			case ActionKind.FNBOJHEKBIM:
			case ActionKind.JOFOMBGLEDG:
			case ActionKind.MIMFLHDFCLB:
			case ActionKind.DBABGLJCFAG:
			case ActionKind.KGGBMANFNEE:
			case ActionKind.EINCMHJFENC:
			case ActionKind.EHAMHIBGIIO:
			case ActionKind.ICIIOCHIEKN:
			case ActionKind.OKFBMKMHBKE:
			case ActionKind.GAJEIKHBPCJ:
			case ActionKind.FAAGENNAOAJ:
			case ActionKind.LHFAEEAEMKH:
			case ActionKind.EFAPPJGIAGB:
			case ActionKind.BCCPNFEPBHK:
			case ActionKind.BJDPKGPGCAA:
			case ActionKind.BIGEJCHPBJE:
			case ActionKind.HMFHJEIIAIA:
			case ActionKind.KLPLFFOKBCG:
			case ActionKind.KLJMJPHECNG:
			case ActionKind.KLIKBANIGCK:
			case ActionKind.LKGAIGLEOHD:
			case ActionKind.CJADJNACEBB:
			case ActionKind.HJGAFEBLDGF:
			case ActionKind.APIBJEJKNFP: {
				kinds.Add(TargetSelection.TargetKind.Hero);
				kinds.Add(TargetSelection.TargetKind.Enemy);
				kinds.Add(TargetSelection.TargetKind.Player);
				kinds.Add(TargetSelection.TargetKind.Ally);
				kinds.Add(TargetSelection.TargetKind.Any);
				kinds.Add(TargetSelection.TargetKind.Area);
				kinds.Add(TargetSelection.TargetKind.Vehicle);
				kinds.Add(TargetSelection.TargetKind.Building);
				kinds.Add(TargetSelection.TargetKind.Other);
				kinds.Add(TargetSelection.TargetKind.Minion);
				kinds.Add(TargetSelection.TargetKind.Zone);
				kinds.Add(TargetSelection.TargetKind.Wall);
				kinds.Add(TargetSelection.TargetKind.Turret);
				kinds.Add(TargetSelection.TargetKind.Camp);
				kinds.Add(TargetSelection.TargetKind.Shrine);
				kinds.Add(TargetSelection.TargetKind.Tower);
				kinds.Add(TargetSelection.TargetKind.Unit);
				kinds.Add(TargetSelection.TargetKind.Spell);
				kinds.Add(TargetSelection.TargetKind.Item);
				kinds.Add(TargetSelection.TargetKind.Ward);
				kinds.Add(TargetSelection.TargetKind.Creep);
				kinds.Add(TargetSelection.TargetKind.Boss);
				kinds.Add(TargetSelection.TargetKind.Summon);
				kinds.Add(TargetSelection.TargetKind.Clone);
				kinds.Add(TargetSelection.TargetKind.Totem);
				kinds.Add(TargetSelection.TargetKind.Pet);
				kinds.Add(TargetSelection.TargetKind.Mount);
				kinds.Add(TargetSelection.TargetKind.Manual);
				kinds.Add(TargetSelection.TargetKind.Structure);
				kinds.Add(TargetSelection.TargetKind.Object);
			}
			break;
			}
			// The tutorial filter runs only when a TutorialManager exists. If it removes every
			// kind, the method still returns and the list stays empty.
			if (!CollectionUtil.IsNullOrEmpty(kinds)) {
				if (TutorialManager.Instance != null) {
					for (int i = 0; i < kinds.Count; i++) {
						var kind = kinds[i];
						var config = SharedConfigManager.Instance.GameConfig.RequireTargetTypeConfig(kind);
						if (config.Disabled || !TutorialManager.Instance.IsTargetTypeEnabled(config.TargetType)) {
							// i-- keeps the loop on the element that moved into the removed slot.
							kinds.RemoveAt(i--);
						}
					}
				}
				return;
			}
			// Reached when the action matched no case above, including the unset action. The
			// legacy set is used and is not passed through the tutorial filter.
			TargetSelection.CollectAvailableTypesLegacy(ref kinds);
		}
		break;
		}
	}
	/// <summary>
	/// Despite the name, fills selector kinds. The thirty actions listed return an empty list.
	/// Otherwise the list comes from TargetNode, and Paused nodes then lose Self, and lose
	/// Unlimited unless the action config allows several targets.
	/// </summary>
	public void FillTargetKinds(ref List<TargetSelection.SelectorKind> selectors) {
		ListUtility.Reset(ref selectors);
		if (Type2 == AINode.NodeType.Paused) {
			switch (Action2) {
			case ActionKind.KEEICPGNBKD:
			case ActionKind.EFPNILFFKOL:
			case ActionKind.AJACPBOMKLK:
			case ActionKind.INPGBNGHICI:
			case ActionKind.HHNMKEOJGGJ:
			case ActionKind.KDJIPDGKLIO:
			case ActionKind.FNBOJHEKBIM:
			case ActionKind.JOFOMBGLEDG:
			case ActionKind.MIMFLHDFCLB:
			case ActionKind.DBABGLJCFAG:
			case ActionKind.KGGBMANFNEE:
			case ActionKind.EINCMHJFENC:
			case ActionKind.EHAMHIBGIIO:
			case ActionKind.ICIIOCHIEKN:
			case ActionKind.OKFBMKMHBKE:
			case ActionKind.GAJEIKHBPCJ:
			case ActionKind.FAAGENNAOAJ:
			case ActionKind.LHFAEEAEMKH:
			case ActionKind.EFAPPJGIAGB:
			case ActionKind.BCCPNFEPBHK:
			case ActionKind.BJDPKGPGCAA:
			case ActionKind.BIGEJCHPBJE:
			case ActionKind.HMFHJEIIAIA:
			case ActionKind.KLPLFFOKBCG:
			case ActionKind.KLJMJPHECNG:
			case ActionKind.KLIKBANIGCK:
			case ActionKind.LKGAIGLEOHD:
			case ActionKind.CJADJNACEBB:
			case ActionKind.HJGAFEBLDGF:
			case ActionKind.APIBJEJKNFP: return;
			}
		}
		TargetNode.CollectAvailableSelectors(ref selectors);
		if (Type2 == AINode.NodeType.Paused) {
			selectors.Remove(TargetSelection.SelectorKind.Self);
			if (!SharedConfigManager.Instance.GameConfig.GetActionConfig(Action2).AllowSeveralTargets) {
				selectors.Remove(TargetSelection.SelectorKind.Unlimited);
			}
		}
	}

	/// <summary>
	/// Runs the checks in a fixed order and returns the first failure. ignoredErrors must not be
	/// null, since Contains is called on it. The loops use CountFilters as the bound and index into
	/// Filters2.
	/// </summary>
	public ValidationError GetValidationError(List<ValidationError> ignoredErrors) {
		switch (Type2) {
		case NodeType.Paused: {
			switch (Action2) {
			// Only Paused nodes with action GJNJOJBINJA need at least one of the seven filter
			// kinds below; without one, the node fails with AttackActionNoRangeFromMe.
			case ActionKind.GJNJOJBINJA: {
				if (!ignoredErrors.Contains(AINode.ValidationError.AttackActionNoRangeFromMe)) {
					bool hasRangeFilter = false;
					for (int i = 0, count = TargetNode.CountFilters(); i < count; i++) {
						var filter = TargetNode.Filters2[i];
						switch (filter.FilterKind) {
						case TargetSelection.FilterKind.Melee:
						case TargetSelection.FilterKind.Ranged:
						case TargetSelection.FilterKind.Magic:
						case TargetSelection.FilterKind.Judge:
						case TargetSelection.FilterKind.Pardon:
						case TargetSelection.FilterKind.Amnesty:
						case TargetSelection.FilterKind.Freeze: {
							hasRangeFilter = true;
						}
						// This break leaves only the switch; the check below is what ends the loop
						// early.
						break;
						}
						if (hasRangeFilter) {
							break;
						}
					}
					if (!hasRangeFilter) {
						return AINode.ValidationError.AttackActionNoRangeFromMe;
					}
				}
			}
			break;
			}
		}
		break;
		}
		// Fails when an inverted filter belongs to a category whose config defaults to OR
		// combination, that category is enabled on the target, and it holds at least two filters.
		if (!ignoredErrors.Contains(AINode.ValidationError.NegativeFiltersOrCombination)) {
			for (int i = 0, count = TargetNode.CountFilters(); i < count; i++) {
				TargetFilter filter = TargetNode.Filters2[i];
				if (!filter.Inverted) {
					continue;
				}
				TargetSelection.FilterKind filterKind = filter.FilterKind;
				TargetSelection.FilterCategoryConfig categoryConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryForFilter(filterKind);
				if (!categoryConfig.DefaultOrCombination) {
					continue;
				}
				bool categoryEnabled = TargetNode.IsCategoryEnabled(categoryConfig.Category);
				if (!categoryEnabled) {
					continue;
				}
				if (TargetNode.CountFiltersInCategory(categoryConfig.Category) < 2) {
					continue;
				}
				return ValidationError.NegativeFiltersOrCombination;
			}
		}
		// Fails when a non-inverted filter belongs to a category with ExclusiveFilters set, that
		// category is not enabled on the target, and it holds at least two filters.
		if (!ignoredErrors.Contains(ValidationError.ExclusiveFiltersAndCombination)) {
			for (int i = 0, count = TargetNode.CountFilters(); i < count; i++) {
				var filter = TargetNode.Filters2[i];
				if (filter.Inverted) {
					continue;
				}
				var filterKind = filter.FilterKind;
				var categoryConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryForFilter(filterKind);
				if (!categoryConfig.ExclusiveFilters) {
					continue;
				}
				bool categoryEnabled = TargetNode.IsCategoryEnabled(categoryConfig.Category);
				if (categoryEnabled) {
					continue;
				}
				if (TargetNode.CountFiltersInCategory(categoryConfig.Category) < 2) {
					continue;
				}
				return ValidationError.ExclusiveFiltersAndCombination;
			}
		}
		return ValidationError.None;
	}
	/// <summary>
	/// Fills kinds with thirteen target kinds for six conditions and leaves it empty for every
	/// other condition. BuildDescription uses that emptiness to decide whether to show the
	/// condition's target text.
	/// </summary>
	public void FillDefaultFilters(ref List<TargetSelection.TargetKind> kinds) {
		ListUtility.Reset(ref kinds);
		switch (Condition2) {
		case AINode.ConditionKind.EIEPHNPKGGH:
		case AINode.ConditionKind.BOCGNKDCDCC:
		case AINode.ConditionKind.MLJLIKIHPCM:
		case AINode.ConditionKind.LAEHJMHNELJ:
		case AINode.ConditionKind.GGEGLMIAJJM:
		case AINode.ConditionKind.DMPKDGFABNL: {
			kinds.Add(TargetSelection.TargetKind.Object);
			kinds.Add(TargetSelection.TargetKind.Structure);
			kinds.Add(TargetSelection.TargetKind.Manual);
			kinds.Add(TargetSelection.TargetKind.Spell);
			kinds.Add(TargetSelection.TargetKind.Item);
			kinds.Add(TargetSelection.TargetKind.Ward);
			kinds.Add(TargetSelection.TargetKind.Creep);
			kinds.Add(TargetSelection.TargetKind.Boss);
			kinds.Add(TargetSelection.TargetKind.Summon);
			kinds.Add(TargetSelection.TargetKind.Clone);
			kinds.Add(TargetSelection.TargetKind.Totem);
			kinds.Add(TargetSelection.TargetKind.Pet);
			kinds.Add(TargetSelection.TargetKind.Mount);
		}
		break;
		}
	}
	/// <summary>
	/// Any target kind other than the enum's zero value adds six conditions. Every kind except the
	/// ten listed below adds NJJDANHNDGJ and JOMFDECMDDB, so a zero-valued kind yields only those
	/// two.
	/// </summary>
	public void FillConditions(ref List<ConditionKind> conditions) {
		ListUtility.Reset(ref conditions);
		if (TargetNode.TargetType2 != default(TargetSelection.TargetKind)) {
			conditions.Add(AINode.ConditionKind.EIEPHNPKGGH);
			conditions.Add(AINode.ConditionKind.DMPKDGFABNL);
			conditions.Add(AINode.ConditionKind.BOCGNKDCDCC);
			conditions.Add(AINode.ConditionKind.MLJLIKIHPCM);
			conditions.Add(AINode.ConditionKind.LAEHJMHNELJ);
			conditions.Add(AINode.ConditionKind.GGEGLMIAJJM);
		}
		switch (TargetNode.TargetType2) {
		case TargetSelection.TargetKind.Spell:
		case TargetSelection.TargetKind.Item:
		case TargetSelection.TargetKind.Ward:
		case TargetSelection.TargetKind.Creep:
		case TargetSelection.TargetKind.Boss:
		case TargetSelection.TargetKind.Summon:
		case TargetSelection.TargetKind.Clone:
		case TargetSelection.TargetKind.Totem:
		case TargetSelection.TargetKind.Pet:
		case TargetSelection.TargetKind.Mount:
			break;
		default:
			conditions.Add(AINode.ConditionKind.NJJDANHNDGJ);
			conditions.Add(AINode.ConditionKind.JOMFDECMDDB);
			break;
		}
	}
	/// <summary>
	/// Keeps config order. TryRepairAction falls back to index 0, so the first enabled config acts
	/// as the default action. The result does not depend on this node's fields.
	/// </summary>
	public void FillAvailableActions(ref List<ActionKind> actions) {
		ListUtility.Reset(ref actions);
		for (int i = 0; i < SharedConfigManager.Instance.GameConfig.ActionConfigs.Length; i++) {
			var config = SharedConfigManager.Instance.GameConfig.ActionConfigs[i];
			if (config.Disabled) {
				continue;
			}
			if (TutorialManager.Instance != null && !TutorialManager.Instance.IsActionAvailable(config.Action)) {
				continue;
			}
			actions.Add(config.Action);
		}
	}

	/// <summary>
	/// Overwrites pendingTargetKinds and reports whether a Paused or Finished node has any target
	/// kind to choose from; other types always return false.
	/// </summary>
	public bool HasPendingKinds() {
		switch (Type2) {
		case AINode.NodeType.Paused:
		case AINode.NodeType.Finished: {
			FillNodeKinds(ref pendingTargetKinds);
			return !CollectionUtil.IsNullOrEmpty(pendingTargetKinds);
		}
		}
		return false;
	}

	/// <summary>
	/// Empty hook for subclasses. disposing is true from Dispose and false from the finalizer.
	/// </summary>
	protected virtual void ReleaseCore(bool disposing) {
	}

	~ AINode() {
		ReleaseCore(false);
	}
	/// <summary>
	/// Runs the release hook, then SuppressFinalize keeps the finalizer from running it a second
	/// time.
	/// </summary>
	public void Dispose() {
		ReleaseCore(true);
		System.GC.SuppressFinalize(this);
	}

	public virtual string GetLabel() {
		return BuildDescription();
	}
	/// <summary>
	/// Finished and Paused nodes build localized text from the condition or action enum, Ready
	/// nodes get fixed English text, and any other type shows its enum name.
	/// </summary>
	public string BuildDescription() {
		switch (Type2) {
		case NodeType.Finished: {
			var targetText = this.TargetNode.BuildTargetDescription();
			var conditionTargetText = string.Empty;
			if (this.ConditionNode.TargetType2 != TargetSelection.TargetKind.None) {
				// Reuses availableTargetKinds, so this overwrites whatever an earlier Fill call
				// left there. The condition's target text is shown only if this condition has
				// default kinds.
				FillDefaultFilters(ref availableTargetKinds);
				if (!CollectionUtil.IsNullOrEmpty(availableTargetKinds)) {
					conditionTargetText = this.ConditionNode.BuildTargetDescription();
				}
			}
			var conditionName = EnumConverter.Convert<ConditionKind>(this.Condition2).ToString();
			return ((LocalizationService)LanguageManager.Instance).Translate(
				"AI/AINodeCondition", 
				InvertCondition ? string.Format("{0}_Invert", conditionName) : conditionName, 
				new [] { targetText, conditionTargetText });
		}
		case NodeType.Paused: {
			var selectorText = string.Empty;
			// Selector text is added only when both a selector and a target kind are set;
			// otherwise it stays empty.
			if (this.TargetMode != TargetSelection.SelectorKind.None && TargetNode.TargetType2 != TargetSelection.TargetKind.None) {
				selectorText = ((LocalizationService)LanguageManager.Instance).Translate<TargetSelection.SelectorKind>("AI/AINodeTargetSelector", this.TargetMode, new string[0]);
			}
			var targetText = this.TargetNode.BuildTargetDescription();
			return ((LocalizationService)LanguageManager.Instance).Translate<ActionKind>("AI/AINodeAction", Action2, new [] { selectorText, targetText });
		}
		case NodeType.Ready: {
			// Not localized. For example, NodeId 7 and ExtraId 3 give "Sub AI Node #7 (ID#3)".
			return string.Format("Sub AI Node #{0} (ID#{1})", NodeId, ExtraId);
		}
		default: return Type2.ToString();
		}
	}

	/// <summary>
	/// Resets targets and fills it with target selections allowed by this node's kinds. Which
	/// source is used depends on the feature checks: with INGHLIEHCNH the targets come from
	/// SelectionManager, otherwise from favorites and tutorial targets. includeAll is not read.
	/// </summary>
	public void CollectTargetNodes(ref List<TargetSelection> targets, bool includeAll = false) {
		ListUtility.Reset(ref targets);
		FillNodeKinds(ref availableTargetKinds);
		if (Type2 == AINode.NodeType.Paused) {
			TargetNode.CollectAvailableFilters(ref availableFilters);
			TargetNode.CollectAvailableSelectors(ref availableSelectors);
		}
		// Entries are gathered per allowed kind. For Paused nodes, an entry with any filter
		// outside availableFilters is skipped. AddUnique keeps an entry that appears under two
		// kinds from being added twice.
		if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.INGHLIEHCNH)) {
			for (int kindIndex = 0; kindIndex < availableTargetKinds.Count; kindIndex++) {
				var kind = availableTargetKinds[kindIndex];
				SelectionManager.Instance.CollectByKindFromZero(kind, ref targetEntries);
				for (int entryIndex = 0; entryIndex < targetEntries.Count; entryIndex++) {
					var entry = targetEntries[entryIndex];
					if (Type2 == AINode.NodeType.Paused) {
						bool allFiltersAvailable = true;
						if (!CollectionUtil.IsNullOrEmpty(entry.Key.Filters2)) {
							for (int filterIndex = 0; filterIndex < entry.Key.Filters2.Count; filterIndex++) {
								var filter = entry.Key.Filters2[filterIndex];
								if (!availableFilters.Contains(filter.FilterKind)) {
									allFiltersAvailable = false;
								}
							}
						}
						if (!allFiltersAvailable) {
							continue;
						}
					}
					CollectionUtil.AddUnique(targets, entry.Key);
				}
			}
		} else {
			// This branch does not remove duplicates; it only drops targets whose kind is not
			// allowed, stepping i back after each removal.
			if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.DNJBBGGAPMK)) {
				var favorites = FavoriteTargetsManager.Instance.GetAll();
				for (int i = 0; i < favorites.Count; i++) {
					targets.Add(favorites[i].Key);
				}
			}
			TutorialManager.Instance.FillFavoriteTargets(ref targets);
			for (int i = 0; i < targets.Count; i++) {
				var target = targets[i];
				if (!availableTargetKinds.Contains(target.TargetType2)) {
					targets.RemoveAt(i--);
				}
			}
		}
	}

	/// <summary>
	/// Leaves every enum field at its zero value: Type2 is Active, Action2 is CBHMODKHDHE and
	/// Condition2 is KBNOHGABIBK, not the unset -1 values the typed constructor assigns.
	/// </summary>
	public AINode() {}

	/// <summary>
	/// Copies the fields one by one, building both target selections with TargetSelection's copy
	/// constructor. If copySubNodes is false, this node keeps its own SubNodeIds.
	/// </summary>
	public void CopyFrom(AINode source, bool copySubNodes = true) {
		this.NodeId = source.NodeId;
		this.Position = source.Position;
		this.Type2 = source.Type2;
		this.Condition2 = source.Condition2;
		this.InvertCondition = source.InvertCondition;
		this.ConditionNode = new TargetSelection(source.ConditionNode);
		this.Action2 = source.Action2;
		this.TargetMode = source.TargetMode;
		this.TargetNode = new TargetSelection(source.TargetNode);
		this.ExtraId = source.ExtraId;
		this.CustomMessage = source.CustomMessage;
		if (copySubNodes) {
			ListUtility.Reset(ref this.SubNodeIds, source.SubNodeIds);
		}
	}

	public void CopyFromNode(AINode source, bool copySubNodes = true) { CopyFrom(source, copySubNodes); }
	/// <summary>
	/// Both Sanitize and ValidateAndFixNode run TryRepairAction and pass its changed flag through.
	/// </summary>
	public bool Sanitize(bool notify = true) { return TryRepairAction(notify); }
	public bool ValidateAndFixNode(bool notify = true) { return TryRepairAction(notify); }
	public void FillDefaultConditionFilters(ref List<TargetSelection.TargetKind> kinds) { FillDefaultFilters(ref kinds); }
	/// <summary>
	/// Same test that decides whether GetValidationError runs the AttackActionNoRangeFromMe check.
	/// </summary>
	public bool IsDefaultAction() {
		return Type2 == NodeType.Paused && Action2 == ActionKind.GJNJOJBINJA;
	}
}
