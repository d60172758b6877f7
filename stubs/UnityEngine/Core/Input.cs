// Stands in for the Unity engine (UnityEngine.InputLegacyModule): Input, Touch, TouchPhase and KeyCode. Input comes
// only from the start or a test through EngineHost (KeyDown/KeyUp, MouseButtonDown/Up, MousePosition, SetTouches);
// what they feed takes effect at the start of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds only some of Unity's key codes, each at Unity's number; arrows, function keys,
	/// modifiers and Mouse3 to Mouse6 have no member.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Lacks Unity's GetAxis, GetButton, anyKey, inputString and the string overloads of GetKey;
	/// Touch likewise has only four of Unity's Touch members.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, bool>> s_Fed = new List<KeyValuePair<KeyCode, bool>>();
		static Touch[] s_Touches = new Touch[0];
		static Touch[] s_FedTouches;

		internal static Vector3 s_MousePosition;

		internal static void Feed(KeyCode key, bool down) { s_Fed.Add(new KeyValuePair<KeyCode, bool>(key, down)); }
		internal static void FeedTouches(Touch[] touches) { s_FedTouches = touches; }

		// Called at the start of each frame: last frame's presses and releases end, fed ones begin.
		internal static void BeginFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			foreach (KeyValuePair<KeyCode, bool> l_fed in s_Fed)
			{
				if (l_fed.Value)
				{
					if (s_Held.Add(l_fed.Key))
						s_Down.Add(l_fed.Key);
				}
				else if (s_Held.Remove(l_fed.Key))
					s_Up.Add(l_fed.Key);
			}
			s_Fed.Clear();
			s_Touches = s_FedTouches ?? new Touch[0];
			s_FedTouches = null;
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_Fed.Clear();
			s_Touches = new Touch[0];
			s_FedTouches = null;
			s_MousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
	}
}
