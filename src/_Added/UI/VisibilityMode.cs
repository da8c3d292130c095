// How UiVisibility shows and hides a UI element
public enum VisibilityMode
{
	// canvas group: alpha, interaction and raycasts switched at once
	Immediate = 0,
	// canvas group, and the element's animator gets the "Visible" parameter to play its transition
	Animated = 1,
	// the game object is activated or deactivated
	GameObject = 2,
	// the game object is deactivated and the parent layout is rebuilt without it
	Collapse = 3,

	// the other names the callers use for the same modes
	Default = Immediate,
	Undefined = Immediate,
	Instant = Immediate,
	None = Immediate,
	NotEnoughMoney = Immediate,
	ODIKBMMNGKJ = Immediate,
	Fade = Animated,
	ENIINENMGNI = Animated,
	ENOKCMKLFIK = Animated,
	LNMEELNFDEI = Animated,
	ActiveState = GameObject,
	SetActive = GameObject,
	Deactivate = GameObject,
	FindBotToTrack = GameObject,
	KEECNPGPKPJ = Collapse
}
