// Stand-in for the Unity engine's drawing, animation and sound components
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader carrying that name here, unlike Unity, whose Shader.Find
		/// gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; }
		public void SetColor(string n, Color c) { props[n] = c; }
		public Color GetColor(string n) { return props.TryGetValue(n, out object v) ? (Color)v : Color.white; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public float GetFloat(string n) { return props.TryGetValue(n, out object v) ? (float)v : 0f; }
		public void SetInt(string n, int i) { props[n] = (float)i; }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) { return props.TryGetValue(n, out object v) ? v as Texture : null; }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public void SetTextureScale(string n, Vector2 v) { props[n + "_ST_S"] = v; }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST_O"] = v; }
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public void SetFloat(string n, float f) { props[n] = f; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public int vertexCount { get { return vertices.Length; } }
	}

	public class Font : Object { }

	public class Renderer : Component
	{
		[SerializeField] Material[] materials_ = { new Material((Shader)null) };
		public bool enabled = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public int sortingOrder;
		/// <summary>
		/// Here material and sharedMaterial read and write the same array slot. In Unity, reading
		/// material first replaces the shared material with a copy owned by this renderer.
		/// </summary>
		public Material material { get { return materials_.Length > 0 ? materials_[0] : null; } set { if (materials_.Length == 0) materials_ = new Material[1]; materials_[0] = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return (Material[])materials_.Clone(); } set { materials_ = (Material[])value.Clone(); } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		/// <summary>
		/// Both property-block methods do nothing here. In Unity, SetPropertyBlock applies the
		/// block's values when this renderer draws, and GetPropertyBlock copies the renderer's
		/// block into the argument.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock block) { }
		public void GetPropertyBlock(MaterialPropertyBlock block) { }
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];
		public Color startColor = Color.white, endColor = Color.white;
		public void SetPosition(int index, Vector3 p) { points[index] = p; }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Any Camera found is returned here, unlike Unity, which gives the first enabled camera
		/// tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		public float orthographicSize = 5f;
		/// <summary>
		/// Unlike Unity, this ignores the camera's projection and orthographicSize and only shifts
		/// the camera-space point by half the screen, one world unit per pixel. For a camera at the
		/// origin with no rotation or scale, on an 800 by 600 screen, the point (10, 0, 5) gives
		/// (410, 300, 5).
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 l = transform.InverseTransformPoint(p); return new Vector3(Screen.width / 2f + l.x, Screen.height / 2f + l.y, l.z); }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider { }

	public class ParticleSystem : Component
	{
	}

	public class RuntimeAnimatorController : Object { }

	// Keeps the parameters and the state the scripts set; plays nothing
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool isInitialized { get { return true; } }

		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name ?? "") h = h * 31 + c; return h; } }
		public void SetBool(string n, bool v) { parameters[StringToHash(n)] = v; }
		public bool GetBool(string n) { return GetBool(StringToHash(n)); }
		public bool GetBool(int id) { return parameters.TryGetValue(id, out object v) && v is bool b && b; }
		public void SetFloat(string n, float v) { parameters[StringToHash(n)] = v; }
		public float GetFloat(string n) { return GetFloat(StringToHash(n)); }
		public float GetFloat(int id) { return parameters.TryGetValue(id, out object v) && v is float f ? f : 0f; }
		public void SetInteger(string n, int v) { parameters[StringToHash(n)] = v; }
		public void SetTrigger(string n) { parameters[StringToHash(n)] = true; }
		public void Rebind() { parameters.Clear(); }
	}

	public class AudioListener : Behaviour { public static float volume = 1f; }

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
		public int sortingOrder;
		public bool overrideSorting;
		public RenderMode renderMode;
		public Camera worldCamera;
	}
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}

	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
		/// <summary>
		/// The camera is ignored and the screen point is compared with the world corners as they
		/// are. Unity does this only when cam is null, as for an overlay canvas.
		/// </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector3[] c = new Vector3[4];
			rect.GetWorldCorners(c);
			return screenPoint.x >= c[0].x && screenPoint.x <= c[2].x && screenPoint.y >= c[0].y && screenPoint.y <= c[2].y;
		}
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = screenPoint;
			return true;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
