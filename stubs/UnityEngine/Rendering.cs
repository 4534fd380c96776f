// Stands in for the Unity engine API: rendering, audio, physics, particles, gizmos and GUILayout.
// Nothing is drawn, played or simulated; the classes keep the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object { }

	public class Material : Object
	{
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Shader shader;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
	}

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		bool instanced;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
			}
		}

		// The renderer's own copies of its materials, made on first use as Unity does.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					if (sharedMaterials.Length == 0) sharedMaterials = new Material[] { new Material() };
					for (int i = 0; i < sharedMaterials.Length; i++)
						sharedMaterials[i] = sharedMaterials[i] != null ? new Material(sharedMaterials[i]) { name = sharedMaterials[i].name + " (Instance)" } : new Material();
					instanced = true;
				}
				return sharedMaterials;
			}
			set { sharedMaterials = value ?? new Material[0]; instanced = true; }
		}

		public Material material
		{
			get { return materials[0]; }
			set { sharedMaterial = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		// Projection through the camera's rect on the screen (perspective or orthographic).
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float w = rect.width * Screen.width, hgt = rect.height * Screen.height;
			float aspect = hgt > 0f ? w / hgt : 1f;
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographic ? orthographicSize : Mathf.Max(1e-5f, Mathf.Abs(p.z)) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(rect.x * Screen.width + (p.x / (2f * h * aspect) + 0.5f) * w, rect.y * Screen.height + (p.y / (2f * h) + 0.5f) * hgt, p.z);
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		double startedAt;

		// Clips have no sound here: a source plays for the clip's length.
		public bool isPlaying { get { return playing && clip != null && (loop || Engine.time - startedAt < clip.length); } }

		public void Play()
		{
			playing = true;
			startedAt = Engine.time;
		}

		public void Stop() { playing = false; }
	}

	public class ParticleSystem : Component
	{
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear(bool withChildren) { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;

		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
	}

	// No colliders are simulated: rays hit nothing.
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public sealed class GUILayoutOption
	{
		internal string kind;
		internal object value;
	}

	public static class GUILayout
	{
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption { kind = "ExpandHeight", value = expand }; }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption { kind = "MaxHeight", value = maxHeight }; }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption { kind = "MinWidth", value = minWidth }; }

		/// <summary>
		/// The position comes back unchanged because nothing can scroll here; Unity returns the
		/// position after the user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		/// <summary>
		/// This never reports a click in the stub; Unity returns true in the frame the button is
		/// clicked.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
	}
}
