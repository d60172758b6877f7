// Stands in for the Unity engine (UnityEngine.CoreModule, ParticleSystemModule, AnimationModule, AudioModule):
// cameras, renderers, materials, lights, particles, animation and audio keep their values and draw, animate or
// play nothing. The camera's screen/world conversions are computed for real from its transform and projection.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	/// <summary>
	/// Most types here only store what they are given. The camera maps points between screen and
	/// world using its transform, field of view or orthographic size, and the screen's aspect
	/// ratio.
	/// </summary>
	public enum PrimitiveType
	{
		Sphere = 0,
		Capsule = 1,
		Cylinder = 2,
		Cube = 3,
		Plane = 4,
		Quad = 5,
	}

	public sealed class Camera : Behaviour
	{
		[SerializeField]
		float m_FieldOfView = 60f;
		[SerializeField]
		bool m_Orthographic;
		[SerializeField]
		float m_OrthographicSize = 5f;
		[SerializeField]
		float m_NearClipPlane = 0.3f;

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object l_o in Engine.FindObjects(typeof(Camera)))
				{
					Camera l_camera = (Camera)l_o;
					if (l_camera.enabled && l_camera.CompareTag("MainCamera"))
						return l_camera;
				}
				return null;
			}
		}

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		static float aspect { get { return (float)Screen.width / Screen.height; } }

		// Half extents of the view at distance 1 (perspective) or at any distance (orthographic).
		Vector2 HalfExtents(float depth)
		{
			float l_halfHeight = m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
			return new Vector2(l_halfHeight * aspect, l_halfHeight);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l_local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 l_half = HalfExtents(l_local.z);
			if (l_half.x == 0f || l_half.y == 0f)
				return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, l_local.z);
			return new Vector3((l_local.x / l_half.x + 1f) * 0.5f * Screen.width, (l_local.y / l_half.y + 1f) * 0.5f * Screen.height, l_local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 l_half = HalfExtents(position.z);
			Vector3 l_local = new Vector3((position.x / Screen.width * 2f - 1f) * l_half.x, (position.y / Screen.height * 2f - 1f) * l_half.y, position.z);
			return transform.position + transform.rotation * l_local;
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 l_near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, m_NearClipPlane));
			if (m_Orthographic)
				return new Ray(l_near, transform.forward);
			return new Ray(l_near, l_near - transform.position);
		}
	}

	public class Renderer : Component
	{
		List<Material> m_Materials = new List<Material>();

		public bool enabled { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		/// <summary>
		/// This is always a zero-size box at the transform's position, unlike Unity, whose renderer
		/// bounds enclose the drawn geometry in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Each renderer has its own copy of its material once asked for it, as in the engine.
		public Material material
		{
			get
			{
				if (m_Materials.Count == 0)
					m_Materials.Add(new Material((Shader)null));
				return m_Materials[0];
			}
			set
			{
				if (m_Materials.Count == 0)
					m_Materials.Add(value);
				else
					m_Materials[0] = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float minVertexDistance { get; set; } = 0.1f;

		public void Clear() { }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];

		public bool useWorldSpace { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, value); }
		}

		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }

		public void SetPositions(Vector3[] positions)
		{
			for (int l_i = 0; l_i < positions.Length && l_i < m_Positions.Length; l_i++)
				m_Positions[l_i] = positions[l_i];
		}
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Every call gives a new shader with the asked name and never null, unlike Unity, which
		/// returns null when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			foreach (KeyValuePair<string, Color> l_p in source.m_Colors)
				m_Colors[l_p.Key] = l_p.Value;
			foreach (KeyValuePair<string, float> l_p in source.m_Floats)
				m_Floats[l_p.Key] = l_p.Value;
			foreach (KeyValuePair<string, Texture> l_p in source.m_Textures)
				m_Textures[l_p.Key] = l_p.Value;
			name = source.name;
		}

		internal Material() { }

		public Shader shader { get; set; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string name, Color value) { m_Colors[name] = value; }
		public Color GetColor(string name) { return m_Colors.TryGetValue(name, out Color l_c) ? l_c : Color.white; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture l_t) ? l_t : null; }
	}

	public sealed class Light : Behaviour
	{
	}

	/// <summary>
	/// Floats and triggers are only stored: no state machine runs and triggers are never consumed,
	/// unlike Unity's Animator.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();

		public void SetTrigger(string name) { m_Triggers.Add(name); }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
	}

	[Serializable]
	public struct Keyframe
	{
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	// A curve through its keys, Hermite-interpolated with the keys' tangents; before the first key and after the
	// last one it holds their values.
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys.AddRange(keys);
			m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float l_slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, l_slope), new Keyframe(timeEnd, valueEnd, l_slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public float Evaluate(float time)
		{
			if (m_Keys.Count == 0)
				return 0f;
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			for (int l_i = 1; l_i < m_Keys.Count; l_i++)
			{
				Keyframe l_a = m_Keys[l_i - 1], l_b = m_Keys[l_i];
				if (time > l_b.time)
					continue;
				float l_dt = l_b.time - l_a.time;
				if (l_dt <= 0f)
					return l_b.value;
				float l_t = (time - l_a.time) / l_dt;
				float l_t2 = l_t * l_t, l_t3 = l_t2 * l_t;
				return (2f * l_t3 - 3f * l_t2 + 1f) * l_a.value + (l_t3 - 2f * l_t2 + l_t) * l_dt * l_a.outTangent
					+ (-2f * l_t3 + 3f * l_t2) * l_b.value + (l_t3 - l_t2) * l_dt * l_b.inTangent;
			}
			return m_Keys[m_Keys.Count - 1].value;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float time { get; set; }

		// Nothing is heard; a source "plays" from Play until Stop or Pause, and says so in the log when it starts or stops.
		public bool isPlaying { get { return m_Playing; } }

		public void Play() { SetPlaying(true); }
		public void Stop() { SetPlaying(false); time = 0f; }
		public void Pause() { SetPlaying(false); }

		void SetPlaying(bool playing)
		{
			if (playing != m_Playing)
				Debug.Log("AudioSource " + name + (playing ? ": plays" : ": stops"));
			m_Playing = playing;
		}
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public sealed class ParticleSystem : Component
	{
		public struct MinMaxGradient
		{
			public MinMaxGradient(Color color) { this.color = color; }

			public Color color { get; set; }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { this.constant = constant; }

			public float constant { get; set; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MainModule
		{
			readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
			public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
			public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
			public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
			public float rateOverDistanceMultiplier { get { return m_System.m_RateOverDistanceMultiplier; } set { m_System.m_RateOverDistanceMultiplier = value; } }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem m_System;

			internal ShapeModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get { return m_System.m_ShapeEnabled; } set { m_System.m_ShapeEnabled = value; } }
			public float radius { get { return m_System.m_ShapeRadius; } set { m_System.m_ShapeRadius = value; } }
		}

		MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
		float m_Duration = 5f;
		bool m_EmissionEnabled = true;
		bool m_ShapeEnabled = true;
		MinMaxCurve m_StartSpeed = 5f;
		MinMaxCurve m_StartSize = 1f;
		float m_RateOverDistanceMultiplier;
		float m_ShapeRadius = 1f;
		bool m_Playing;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public bool isPlaying { get { return m_Playing; } }
		/// <summary>
		/// A paused system reads as stopped here, unlike Unity, where a paused system is neither
		/// playing nor stopped.
		/// </summary>
		public bool isStopped { get { return !m_Playing; } }

		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		public void Clear() { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3,
	}
}
