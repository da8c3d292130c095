using UnityEngine;
using UnityEngine.EventSystems;

// Blocks the player's input while a tutorial step or a transition asks for it, and tells the scene scripts whether the pointer is over the UI
public class InputBlocker : MonoBehaviour
{
	const string AdditionalIconsKey = "EnableColorBlindAdditionalIcons";
	static InputBlocker instance;

	[SerializeField]
	private RectTransform inputBlockerPanel;

	[SerializeField]
	private float referenceScreenHeight = 1080f;

	private bool inputEnabled = true;

	public InputBlocker()
	{
		instance = this;
	}

	public static InputBlocker GetInstance()
	{
		return instance;
	}

	protected virtual void Start()
	{
		SetInputEnabled(inputEnabled);
	}

	public void SetInputEnabled(bool enabled)
	{
		inputEnabled = enabled;
		UiVisibility.SetVisible(inputBlockerPanel, !enabled, false, VisibilityMode.GameObject);
	}

	public virtual bool IsCurrentlyBlocked()
	{
		return !inputEnabled;
	}

	public bool IsBlocked()
	{
		return IsCurrentlyBlocked();
	}

	public bool IsInputBlocked()
	{
		return IsCurrentlyBlocked();
	}

	public bool IsPointerOverGui()
	{
		EventSystem eventSystem = EventSystem.current;
		if (eventSystem == null)
		{
			return false;
		}
		if (eventSystem.IsPointerOverGameObject())
		{
			return true;
		}
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (eventSystem.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsPointerBlocked()
	{
		return IsPointerOverGui();
	}

	// Zoom of the screen against the reference resolution the UI was laid out for
	public float GetDefaultZoomFactor()
	{
		return referenceScreenHeight > 0f ? Screen.height / referenceScreenHeight : 1f;
	}

	public void SetAdditionalIconsEnabled(bool enabled)
	{
		PlayerPrefs.SetInt(AdditionalIconsKey, enabled ? 1 : 0);
	}
}
