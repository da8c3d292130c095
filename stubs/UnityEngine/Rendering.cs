// Stand-in for the Unity engine's drawing, animation and sound components: they keep the state the
// scripts set (materials, colours, animator parameters) and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}

	public class Material : Object {
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public int renderQueue;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; }
		public void SetColor(string n, Color c) { props[n] = c; }
		public void SetColor(int id, Color c) { props[id.ToString()] = c; }
		public Color GetColor(string n) { return props.TryGetValue(n, out object v) ? (Color)v : Color.white; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public void SetFloat(int id, float f) { props[id.ToString()] = f; }
		public float GetFloat(string n) { return props.TryGetValue(n, out object v) ? (float)v : 0f; }
		public void SetInt(string n, int i) { props[n] = (float)i; }
		public int GetInt(string n) { return (int)GetFloat(n); }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public void SetTexture(int id, Texture t) { props[id.ToString()] = t; }
		public Texture GetTexture(string n) { return props.TryGetValue(n, out object v) ? v as Texture : null; }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public Vector4 GetVector(string n) { return props.TryGetValue(n, out object v) ? (Vector4)v : Vector4.zero; }
		public bool HasProperty(string n) { return props.ContainsKey(n); }
		public void EnableKeyword(string k) { props["#" + k] = true; }
		public void DisableKeyword(string k) { props.Remove("#" + k); }
		public bool IsKeywordEnabled(string k) { return props.ContainsKey("#" + k); }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var p in m.props) props[p.Key] = p.Value; }
		public void SetTextureScale(string n, Vector2 v) { props[n + "_ST_S"] = v; }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST_O"] = v; }
	}

	public class MaterialPropertyBlock {
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public void SetColor(string n, Color c) { props[n] = c; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public Color GetColor(string n) { return props.TryGetValue(n, out object v) ? (Color)v : Color.white; }
		public void Clear() { props.Clear(); }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { RGBA32 = 4, RGB24 = 3, ARGB32 = 5 }

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.pixels[i] = Color.white; return t; } }
		public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void SetPixels(Color[] c) { pixels = (Color[])c.Clone(); }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void Apply() { }
		public byte[] EncodeToPNG() { return new byte[0]; }
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public class RenderTexture : Texture {
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active;
		public void Release() { }
	}

	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public Bounds bounds;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public int vertexCount { get { return vertices.Length; } }
		public Bounds bounds;
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Clear() { vertices = new Vector3[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public class Font : Object {
		public int fontSize;
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font { name = fontname, fontSize = size }; }
	}

	public class Renderer : Component {
		[SerializeField] Material[] materials_ = { new Material((Shader)null) };
		public bool enabled = true;
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
		public Material material { get { return materials_.Length > 0 ? materials_[0] : null; } set { if (materials_.Length == 0) materials_ = new Material[1]; materials_[0] = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return (Material[])materials_.Clone(); } set { materials_ = (Material[])value.Clone(); } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public void SetPropertyBlock(MaterialPropertyBlock block) { }
		public void GetPropertyBlock(MaterialPropertyBlock block) { }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		public Vector2 size;
	}
	public class LineRenderer : Renderer {
		Vector3[] points = new Vector3[2];
		public float startWidth, endWidth, widthMultiplier = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		public bool useWorldSpace = true;
		public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
		public void SetPosition(int index, Vector3 p) { points[index] = p; }
		public Vector3 GetPosition(int index) { return points[index]; }
		public void SetPositions(Vector3[] ps) { points = (Vector3[])ps.Clone(); }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}
	public class TrailRenderer : Renderer { public float time; public void Clear() { } }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour {
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float depth;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 l = transform.InverseTransformPoint(p); return new Vector3(Screen.width / 2f + l.x, Screen.height / 2f + l.y, l.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.TransformPoint(new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z)); }
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
		public void Render() { }
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public enum LightType { Spot, Directional, Point }
	public class Light : Behaviour {
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public LightType type = LightType.Point;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one; public Vector3 center; }
	public class SphereCollider : Collider { public float radius = 0.5f; }

	public class ParticleSystem : Component {
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Clear() { }
		public void Emit(int count) { }
		public void Pause() { playing = false; }
		public void Simulate(float t) { }
	}

	public class RuntimeAnimatorController : Object { }
	public class AnimationClip : Object { public float length; }

	public struct AnimatorStateInfo {
		public int fullPathHash, shortNameHash;
		public float normalizedTime, length;
		public bool IsName(string name) { return shortNameHash == Animator.StringToHash(name); }
	}

	public class AnimatorControllerParameter { public string name; }

	// Keeps the parameters and the state the scripts set; plays nothing
	public class Animator : Behaviour {
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public bool applyRootMotion;
		public string CurrentState;
		public bool isInitialized { get { return true; } }
		public int layerCount { get { return 1; } }

		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name ?? "") h = h * 31 + c; return h; } }
		public void SetBool(string n, bool v) { parameters[StringToHash(n)] = v; }
		public void SetBool(int id, bool v) { parameters[id] = v; }
		public bool GetBool(string n) { return GetBool(StringToHash(n)); }
		public bool GetBool(int id) { return parameters.TryGetValue(id, out object v) && v is bool b && b; }
		public void SetFloat(string n, float v) { parameters[StringToHash(n)] = v; }
		public void SetFloat(int id, float v) { parameters[id] = v; }
		public void SetFloat(string n, float v, float dampTime, float deltaTime) { SetFloat(n, v); }
		public float GetFloat(string n) { return GetFloat(StringToHash(n)); }
		public float GetFloat(int id) { return parameters.TryGetValue(id, out object v) && v is float f ? f : 0f; }
		public void SetInteger(string n, int v) { parameters[StringToHash(n)] = v; }
		public void SetInteger(int id, int v) { parameters[id] = v; }
		public int GetInteger(string n) { return GetInteger(StringToHash(n)); }
		public int GetInteger(int id) { return parameters.TryGetValue(id, out object v) && v is int i ? i : 0; }
		public void SetTrigger(string n) { parameters[StringToHash(n)] = true; }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void ResetTrigger(string n) { parameters.Remove(StringToHash(n)); }
		public void ResetTrigger(int id) { parameters.Remove(id); }
		public bool IsTriggerSet(string n) { return GetBool(n); }
		public void Play(string state) { CurrentState = state; }
		public void Play(string state, int layer) { CurrentState = state; }
		public void Play(string state, int layer, float normalizedTime) { CurrentState = state; }
		public void Play(int hash, int layer, float normalizedTime) { CurrentState = hash.ToString(); }
		public void CrossFade(string state, float duration) { CurrentState = state; }
		public void Rebind() { parameters.Clear(); }
		public void Update(float deltaTime) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { shortNameHash = StringToHash(CurrentState), normalizedTime = 1f }; }
	}

	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour {
		bool playing;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		public float time;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void UnPause() { playing = clip != null; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}
	public class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }

	public class Canvas : Behaviour {
		public float scaleFactor = 1f;
		public int sortingOrder;
		public bool overrideSorting;
		public RenderMode renderMode;
		public Camera worldCamera;
		public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas { get { Canvas[] all = GetComponentsInParent<Canvas>(true); return all.Length > 0 ? all[all.Length - 1] : this; } }
		public static void ForceUpdateCanvases() { }
	}
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}

	public static class RectTransformUtility {
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
			Vector3[] c = new Vector3[4];
			rect.GetWorldCorners(c);
			return screenPoint.x >= c[0].x && screenPoint.x <= c[2].x && screenPoint.y >= c[0].y && screenPoint.y <= c[2].y;
		}
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
			worldPoint = screenPoint;
			return true;
		}
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint); }
	}
}

namespace UnityEngine.Rendering {
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
