// Stand-in for Unity's UI package (UnityEngine.UI)
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// A call set in the editor (scene or prefab file): kept by Instantiate, its target remapped to the clone's
	[Serializable]
	public class PersistentCall
	{
		[SerializeField] internal Object target;
		[SerializeField] internal string methodName;
		[SerializeField] internal object argument; // the call's fixed argument, if it has one
		[SerializeField] internal bool dynamic; // the event's own arguments are handed on
	}

	public abstract class UnityEventBase
	{
		[SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
		protected void InvokePersistent(params object[] args)
		{
			foreach (PersistentCall call in persistentCalls.ToList())
			{
				object[] given = call.dynamic ? args : call.argument != null ? new[] { call.argument } : new object[0];
				if (call.target != null) call.target.GetType().GetMethods().FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == given.Length)?.Invoke(call.target, given);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { InvokePersistent(); foreach (UnityAction l in listeners.ToList()) l(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> l in listeners.ToList()) l(arg0); }
	}
}

namespace UnityEditor.Events
{
	// The editor's wiring of a persistent call, as a scene or prefab file holds it
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call)
		{
			AddVoidPersistentListener(unityEvent, call);
		}
		public static void AddPersistentListener<T0>(UnityEngine.Events.UnityEvent<T0> unityEvent, UnityEngine.Events.UnityAction<T0> call)
		{
			Add(unityEvent, call, null, true);
		}
		public static void AddVoidPersistentListener(UnityEngine.Events.UnityEventBase unityEvent, UnityEngine.Events.UnityAction call)
		{
			Add(unityEvent, call, null, false);
		}
		public static void AddIntPersistentListener(UnityEngine.Events.UnityEventBase unityEvent, UnityEngine.Events.UnityAction<int> call, int argument)
		{
			Add(unityEvent, call, argument, false);
		}
		public static void AddFloatPersistentListener(UnityEngine.Events.UnityEventBase unityEvent, UnityEngine.Events.UnityAction<float> call, float argument)
		{
			Add(unityEvent, call, argument, false);
		}
		public static void AddStringPersistentListener(UnityEngine.Events.UnityEventBase unityEvent, UnityEngine.Events.UnityAction<string> call, string argument)
		{
			Add(unityEvent, call, argument, false);
		}
		static void Add(UnityEngine.Events.UnityEventBase unityEvent, Delegate call, object argument, bool dynamic)
		{
			unityEvent.persistentCalls.Add(new UnityEngine.Events.PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name, argument = argument, dynamic = dynamic });
		}
	}
}

namespace UnityEngine.EventSystems
{

	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerDrag { get; set; }
		public Vector2 position { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		/// <summary>
		/// Always null here; Unity gives the camera of the raycast that the press hit.
		/// </summary>
		public Camera pressEventCamera { get { return null; } }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		GameObject selected;
		public GameObject currentSelectedGameObject { get { return selected; } }
		/// <summary>
		/// current is set when an EventSystem is constructed here; Unity sets it when the component
		/// is enabled.
		/// </summary>
		public EventSystem() { current = this; }
		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
		/// <summary>
		/// Both overloads always give false here; Unity reports whether the pointer is over an
		/// object its raycasters hit.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}

namespace UnityEngine.UI
{

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform ?? (RectTransform)gameObject.AddComponent(typeof(RectTransform)); } }
	}
	public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Text : MaskableGraphic
	{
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
		/// <summary>
		/// Both preferred sizes are estimates from character and line counts: 10 characters at size
		/// 14 give a width of 10 × 14 × 0.5 = 70, and one line gives a height of 14 × 1.2 = 16.8.
		/// Unity measures the laid-out text with its font.
		/// </summary>
		public float preferredWidth { get { return text_.Length * fontSize * 0.5f; } }
		public float preferredHeight { get { return (text_.Count(c => c == '\n') + 1) * fontSize * 1.2f; } }
	}

	public class Image : MaskableGraphic
	{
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
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, selectedColor = Color.white, disabledColor = Color.gray, colorMultiplier = 1f, fadeDuration = 0.1f }; } }
	}
	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode;
		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		bool interactable_ = true;
		public Graphic targetGraphic;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Navigation navigation = Navigation.defaultNavigation;
		public bool interactable { get { return interactable_; } set { interactable_ = value; } }
		public virtual bool IsInteractable()
		{
			if (!interactable_) return false;
			foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>()) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public enum ToggleTransition { None, Fade }
		[Serializable] public class ToggleEvent : Events.UnityEvent<bool> { }
		bool isOn_;
		[SerializeField] ToggleGroup group_;
		public Graphic graphic;
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group
		{
			get { return group_; }
			set { group_?.UnregisterToggle(this); group_ = value; group_?.RegisterToggle(this); if (group_ != null && isOn_) group_.NotifyToggleOn(this); }
		}
		public bool isOn { get { return isOn_; } set { Set(value, true); } }
		void OnEnable() { group_?.RegisterToggle(this); }
		void OnDisable() { group_?.UnregisterToggle(this); }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
		void Set(bool value, bool notify)
		{
			if (isOn_ == value) return;
			// the group's only toggle that is on stays on, and tells it again (a click on the selected tab calls its handler again)
			if (!value && group_ != null && !group_.allowSwitchOff && group_.AnyTogglesOn() && group_.ActiveToggles().All(t => t == this)) { if (notify) onValueChanged.Invoke(true); return; }
			isOn_ = value;
			if (value && group_ != null) group_.NotifyToggleOn(this, notify);
			// The checkmark's alpha is set at once here; Unity fades it over a short time when
			// toggleTransition is Fade.
			if (graphic != null) graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, value ? 1f : 0f);
			if (notify) onValueChanged.Invoke(value);
		}
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn; }
	}

	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> toggles = new List<Toggle>();
		public bool allowSwitchOff;
		internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
		internal void UnregisterToggle(Toggle t) { toggles.Remove(t); }
		public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }
		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			foreach (Toggle t in toggles.Where(t => t != toggle && t.isOn).ToList())
			{
				if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
			}
		}
		public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn).ToList(); }
	}

	public class InputField : Selectable
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public enum InputType { Standard, AutoCorrect, Password }
		public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
		[Serializable] public class OnChangeEvent : Events.UnityEvent<string> { }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		string text_ = "";
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public ContentType contentType;
		public LineType lineType;
		public InputType inputType;
		public CharacterValidation characterValidation;
		public bool readOnly;
		public int caretPosition, selectionAnchorPosition, selectionFocusPosition;
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public OnValidateInput onValidateInput;
		public string text { get { return text_; } set { SetText(value, true); } }
		public void SetTextWithoutNotify(string value) { SetText(value, false); }
		void SetText(string value, bool notify)
		{
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (value == text_) return;
			text_ = value;
			if (textComponent != null) textComponent.text = value;
			if (notify) onValueChanged.Invoke(value);
		}
		/// <summary>
		/// ActivateInputField does nothing here, where Unity gives the field focus and starts
		/// editing. MoveTextEnd ignores shift, which in Unity extends the selection to the end.
		/// </summary>
		public void ActivateInputField() { }
		public void MoveTextEnd(bool shift) { caretPosition = text_.Length; }
	}

	public class Scrollbar : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class ScrollEvent : Events.UnityEvent<float> { }
		float value_;
		public RectTransform handleRect;
		public Direction direction;
		public float size = 0.2f;
		public int numberOfSteps;
		public ScrollEvent onValueChanged = new ScrollEvent();
		/// <summary>
		/// The value is clamped to 0..1 but not snapped to numberOfSteps, as Unity does when there
		/// are more than one step. With 3 steps, 0.3 stays 0.3 here, where Unity gives 0.5.
		/// </summary>
		public float value { get { return value_; } set { float v = Mathf.Clamp01(value); if (v == value_) return; value_ = v; onValueChanged.Invoke(v); } }
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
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
		/// <summary>
		/// Setting the position only stores it and raises onValueChanged; it does not move content
		/// to match, as Unity does.
		/// </summary>
		public Vector2 normalizedPosition { get { return normalized; } set { if (value == normalized) return; normalized = value; onValueChanged.Invoke(value); } }
		public float verticalNormalizedPosition { get { return normalized.y; } set { normalizedPosition = new Vector2(normalized.x, value); } }
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public int constraintCount = 2;
	}
	public class CanvasScaler : UIBehaviour { public float scaleFactor = 1f; public Vector2 referenceResolution = new Vector2(800, 600); public float matchWidthOrHeight; }
	public static class LayoutRebuilder
	{
		/// <summary>
		/// Both methods do nothing here. Unity recalculates the layout of the given rect, at once
		/// for the first and on the next layout pass for the second.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
}

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
