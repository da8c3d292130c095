// Stand-in for Unity's UI package (UnityEngine.UI), its events (UnityEngine.Events) and event system
// (UnityEngine.EventSystems): the widgets keep their state and fire their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	// A call set in the editor (scene or prefab file): kept by Instantiate, its target remapped to the clone's
	[Serializable]
	public class PersistentCall {
		[SerializeField] internal Object target;
		[SerializeField] internal string methodName;
	}

	public abstract class UnityEventBase {
		[SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
		public abstract void RemoveAllListeners();
		public int GetPersistentEventCount() { return persistentCalls.Count; }
		protected void InvokePersistent() {
			foreach (PersistentCall call in persistentCalls.ToList())
				if (call.target != null) call.target.GetType().GetMethod(call.methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, Type.EmptyTypes, null)?.Invoke(call.target, null);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public override void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { InvokePersistent(); foreach (UnityAction l in listeners.ToList()) l(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public override void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToList()) l(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase {
		readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
		public override void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> l in listeners.ToList()) l(arg0, arg1); }
	}
}

namespace UnityEditor.Events {
	// The editor's wiring of a persistent call, as a scene or prefab file holds it
	public static class UnityEventTools {
		public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call) {
			unityEvent.persistentCalls.Add(new UnityEngine.Events.PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name });
		}
	}
}

namespace UnityEngine.EventSystems {

	public class UIBehaviour : MonoBehaviour {
		public virtual bool IsActive() { return isActiveAndEnabled; }
		public bool IsDestroyed() { return destroyed; }
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem?.currentInputModule; }
		public BaseInputModule currentInputModule { get; }
		public GameObject selectedObject { get; set; }
		public bool used { get; private set; }
		public void Use() { used = true; }
		public void Reset() { used = false; }
	}

	public struct RaycastResult {
		public GameObject gameObject;
		public float distance;
		public Vector3 worldPosition;
		public Vector2 screenPosition;
		public bool isValid { get { return gameObject != null; } }
	}

	public class PointerEventData : BaseEventData {
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject lastPress { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool useDragThreshold { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		public Camera enterEventCamera { get { return null; } }
		public Camera pressEventCamera { get { return null; } }
		public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
		public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }
	}
	public class AxisEventData : BaseEventData {
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 moveVector { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

	public static class ExecuteEvents {
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, e) => h.OnPointerEnter((PointerEventData)e); } }
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, e) => h.OnPointerExit((PointerEventData)e); } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, e) => h.OnPointerDown((PointerEventData)e); } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, e) => h.OnPointerUp((PointerEventData)e); } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, e) => h.OnPointerClick((PointerEventData)e); } }
		public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, e) => h.OnBeginDrag((PointerEventData)e); } }
		public static EventFunction<IDragHandler> dragHandler { get { return (h, e) => h.OnDrag((PointerEventData)e); } }
		public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, e) => h.OnEndDrag((PointerEventData)e); } }
		public static EventFunction<IDropHandler> dropHandler { get { return (h, e) => h.OnDrop((PointerEventData)e); } }
		public static EventFunction<IScrollHandler> scrollHandler { get { return (h, e) => h.OnScroll((PointerEventData)e); } }
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			if (target == null) return false;
			T[] handlers = target.GetComponents<T>();
			foreach (T h in handlers) functor(h, eventData);
			return handlers.Length > 0;
		}
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler {
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
			return null;
		}
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler {
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
				if (t.GetComponent<T>() != null) return t.gameObject;
			return null;
		}
		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return go != null && go.GetComponent<T>() != null; }
	}

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }
		GameObject selected;
		public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }
		public GameObject currentSelectedGameObject { get { return selected; } }
		public bool sendNavigationEvents = true;
		public int pixelDragThreshold = 10;
		public bool alreadySelecting { get { return false; } }
		public EventSystem() { current = this; }
		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { this.selected = selected; }
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
		public void UpdateModules() { }
	}

	public abstract class BaseInputModule : UIBehaviour {
		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
		public abstract void Process();
		public virtual bool IsModuleSupported() { return true; }
		public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }
		public virtual void UpdateModule() { }
		public virtual bool IsPointerOverGameObject(int pointerId) { return false; }
		protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates) { return candidates.FirstOrDefault(c => c.gameObject != null); }
		protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget) {
			if (currentPointerData.pointerEnter == newEnterTarget) return;
			ExecuteEvents.ExecuteHierarchy(currentPointerData.pointerEnter, currentPointerData, ExecuteEvents.pointerExitHandler);
			currentPointerData.pointerEnter = newEnterTarget;
			ExecuteEvents.ExecuteHierarchy(newEnterTarget, currentPointerData, ExecuteEvents.pointerEnterHandler);
		}
	}

	public abstract class PointerInputModule : BaseInputModule {
		public const int kMouseLeftId = -1;
		protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();
		protected bool GetPointerData(int id, out PointerEventData data, bool create) {
			if (!m_PointerData.TryGetValue(id, out data) && create) { data = new PointerEventData(eventSystem) { pointerId = id }; m_PointerData[id] = data; return true; }
			return false;
		}
		protected void RemovePointerData(PointerEventData data) { m_PointerData.Remove(data.pointerId); }
	}

	public class StandaloneInputModule : PointerInputModule {
		public override void Process() { }
	}

	public abstract class BaseRaycaster : UIBehaviour {
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}
	public class PhysicsRaycaster : BaseRaycaster {
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
	}
}

namespace UnityEngine.UI {

	public abstract class Graphic : UIBehaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform ?? (RectTransform)gameObject.AddComponent(typeof(RectTransform)); } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetMaterialDirty() { }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = targetColor; }
	}
	public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Text : MaskableGraphic {
		string text_ = "";
		public virtual string text { get { return text_; } set { text_ = value ?? ""; } }
		public Font font;
		public int fontSize = 14;
		public UnityEngine.FontStyle fontStyle;
		public TextAnchor alignment;
		public bool supportRichText = true;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize, resizeTextMaxSize;
		public float lineSpacing = 1f;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public float preferredWidth { get { return text_.Length * fontSize * 0.5f; } }
		public float preferredHeight { get { return (text_.Count(c => c == '\n') + 1) * fontSize * 1.2f; } }
	}

	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite;
		public Sprite overrideSprite;
		public Type type;
		public FillMethod fillMethod = FillMethod.Radial360;
		public float fillAmount = 1f;
		public bool fillClockwise = true;
		public int fillOrigin;
		public bool preserveAspect;
		public void SetNativeSize() { }
	}

	public class RawImage : MaskableGraphic {
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	[Serializable]
	public struct ColorBlock {
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, selectedColor = Color.white, disabledColor = Color.gray, colorMultiplier = 1f, fadeDuration = 0.1f }; } }
	}
	[Serializable]
	public struct Navigation {
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode;
		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler {
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		bool interactable_ = true;
		public Graphic targetGraphic;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Navigation navigation = Navigation.defaultNavigation;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public bool interactable { get { return interactable_; } set { interactable_ = value; } }
		public virtual bool IsInteractable() {
			if (!interactable_) return false;
			foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>()) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
			return true;
		}
		public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler {
		[Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData eventData) {
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) onClick.Invoke();
		}
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler {
		public enum ToggleTransition { None, Fade }
		[Serializable] public class ToggleEvent : Events.UnityEvent<bool> { }
		bool isOn_;
		ToggleGroup group_;
		public Graphic graphic;
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group {
			get { return group_; }
			set { group_?.UnregisterToggle(this); group_ = value; group_?.RegisterToggle(this); if (group_ != null && isOn_) group_.NotifyToggleOn(this); }
		}
		public bool isOn { get { return isOn_; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
		void Set(bool value, bool notify) {
			if (isOn_ == value) return;
			if (!value && group_ != null && !group_.allowSwitchOff && group_.AnyTogglesOn() && group_.ActiveToggles().All(t => t == this)) return;
			isOn_ = value;
			if (value && group_ != null) group_.NotifyToggleOn(this, notify);
			if (graphic != null) graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, value ? 1f : 0f);
			if (notify) onValueChanged.Invoke(value);
		}
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn; }
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
	}

	public class ToggleGroup : UIBehaviour {
		readonly List<Toggle> toggles = new List<Toggle>();
		public bool allowSwitchOff;
		internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
		internal void UnregisterToggle(Toggle t) { toggles.Remove(t); }
		public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }
		public void NotifyToggleOn(Toggle toggle, bool sendCallback) {
			foreach (Toggle t in toggles.Where(t => t != toggle && t.isOn).ToList()) {
				if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
			}
		}
		public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn).ToList(); }
		public void SetAllTogglesOff() { bool a = allowSwitchOff; allowSwitchOff = true; foreach (Toggle t in toggles.ToList()) t.isOn = false; allowSwitchOff = a; }
	}

	public class InputField : Selectable, ISubmitHandler {
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public enum InputType { Standard, AutoCorrect, Password }
		public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
		[Serializable] public class SubmitEvent : Events.UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : Events.UnityEvent<string> { }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		string text_ = "";
		bool focused;
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public ContentType contentType;
		public LineType lineType;
		public InputType inputType;
		public CharacterValidation characterValidation;
		public bool readOnly;
		public int caretPosition, selectionAnchorPosition, selectionFocusPosition;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public SubmitEvent onSubmit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public OnValidateInput onValidateInput;
		public bool isFocused { get { return focused; } }
		public bool multiLine { get { return lineType != LineType.SingleLine; } }
		public string text { get { return text_; } set { SetText(value, true); } }
		public void SetTextWithoutNotify(string value) { SetText(value, false); }
		void SetText(string value, bool notify) {
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (value == text_) return;
			text_ = value;
			if (textComponent != null) textComponent.text = value;
			if (notify) onValueChanged.Invoke(value);
		}
		public void ActivateInputField() { focused = true; }
		public void DeactivateInputField() { if (focused) { focused = false; onEndEdit.Invoke(text_); } }
		public void MoveTextEnd(bool shift) { caretPosition = text_.Length; }
		public void ForceLabelUpdate() { }
		public virtual void OnSubmit(BaseEventData eventData) { onSubmit.Invoke(text_); DeactivateInputField(); }
	}

	public class Scrollbar : Selectable {
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class ScrollEvent : Events.UnityEvent<float> { }
		float value_;
		public RectTransform handleRect;
		public Direction direction;
		public float size = 0.2f;
		public int numberOfSteps;
		public ScrollEvent onValueChanged = new ScrollEvent();
		public float value { get { return value_; } set { float v = Mathf.Clamp01(value); if (v == value_) return; value_ = v; onValueChanged.Invoke(v); } }
		public void SetValueWithoutNotify(float v) { value_ = Mathf.Clamp01(v); }
	}

	public class Slider : Selectable {
		[Serializable] public class SliderEvent : Events.UnityEvent<float> { }
		float value_;
		public float minValue, maxValue = 1f;
		public bool wholeNumbers;
		public SliderEvent onValueChanged = new SliderEvent();
		public float value {
			get { return value_; }
			set { float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue); if (v == value_) return; value_ = v; onValueChanged.Invoke(v); }
		}
		public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, value_); } set { value = Mathf.Lerp(minValue, maxValue, value); } }
		public void SetValueWithoutNotify(float v) { value_ = Mathf.Clamp(v, minValue, maxValue); }
	}

	public class ScrollRect : UIBehaviour {
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
		[Serializable] public class ScrollRectEvent : Events.UnityEvent<Vector2> { }
		Vector2 normalized = new Vector2(0f, 1f);
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true, vertical = true, inertia = true;
		public MovementType movementType = MovementType.Elastic;
		public float elasticity = 0.1f, decelerationRate = 0.135f, scrollSensitivity = 1f;
		public Scrollbar horizontalScrollbar, verticalScrollbar;
		public Vector2 velocity;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 normalizedPosition { get { return normalized; } set { if (value == normalized) return; normalized = value; onValueChanged.Invoke(value); } }
		public float horizontalNormalizedPosition { get { return normalized.x; } set { normalizedPosition = new Vector2(value, normalized.y); } }
		public float verticalNormalizedPosition { get { return normalized.y; } set { normalizedPosition = new Vector2(normalized.x, value); } }
		public void StopMovement() { velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void OnScroll(PointerEventData data) { }
	}

	public class Dropdown : Selectable {
		public class OptionData { public string text; public Sprite image; public OptionData() { } public OptionData(string text) { this.text = text; } }
		[Serializable] public class DropdownEvent : Events.UnityEvent<int> { }
		int value_;
		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		public int value { get { return value_; } set { if (value == value_) return; value_ = value; onValueChanged.Invoke(value); } }
		public void AddOptions(List<string> o) { options.AddRange(o.Select(s => new OptionData(s))); }
		public void ClearOptions() { options.Clear(); value_ = 0; }
		public void RefreshShownValue() { }
	}

	public abstract class LayoutGroup : UIBehaviour {
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment;
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
		public float spacing;
		public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth, childControlHeight;
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup {
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
		public Constraint constraint;
		public int constraintCount = 2;
	}
	public class LayoutElement : UIBehaviour {
		public bool ignoreLayout;
		public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
	}
	public class ContentSizeFitter : UIBehaviour {
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit, verticalFit;
	}
	public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public class RectMask2D : UIBehaviour { }
	public class Shadow : UIBehaviour { public Color effectColor = Color.black; public Vector2 effectDistance = new Vector2(1f, -1f); }
	public class Outline : Shadow { }
	public class CanvasScaler : UIBehaviour { public float scaleFactor = 1f; public Vector2 referenceResolution = new Vector2(800, 600); public float matchWidthOrHeight; }
	public class GraphicRaycaster : BaseRaycaster { public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { } }
	public static class LayoutRebuilder {
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
	public static class LayoutUtility {
		public static float GetPreferredWidth(RectTransform rect) { return rect.rect.width; }
		public static float GetPreferredHeight(RectTransform rect) { return rect.rect.height; }
	}
}

namespace UnityEngine {
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	[Serializable]
	public class RectOffset {
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}
