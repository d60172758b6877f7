// Stands in for the Unity engine (UnityEngine.CoreModule): the engine's inner workings that the game never sees —
// the objects of each scene, activation, the MonoBehaviour messages, coroutines, deferred destruction, cloning,
// scene loading and the player loop. EngineHost is its public control surface.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal sealed class SceneData
	{
		static int s_NextHandle;

		internal readonly int handle = ++s_NextHandle;
		internal string name;
		internal int buildIndex = -1;
		internal bool isLoaded;
		internal bool untitled;            // the scene objects go to before the start loads the first one
		internal readonly List<GameObject> roots = new List<GameObject>();
	}

	internal static class Engine
	{
		internal static readonly List<SceneData> s_Scenes = new List<SceneData>();    // loaded scenes, in load order
		internal static SceneData s_ActiveScene;
		internal static SceneData s_DontDestroyScene;
		internal static SceneData s_CreationScene;                                     // set while a scene is being built
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();
		internal static readonly List<Action> s_FrameStartActions = new List<Action>();
		internal static readonly ConcurrentQueue<Action> s_FromOtherThreads = new ConcurrentQueue<Action>();

		internal static void Reset()
		{
			foreach (SceneData l_scene in new List<SceneData>(s_Scenes))
				DestroyScene(l_scene);
			if (s_DontDestroyScene != null)
				DestroyScene(s_DontDestroyScene);
			s_Scenes.Clear();
			s_ActiveScene = null;
			s_DontDestroyScene = null;
			s_CreationScene = null;
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			s_FrameStartActions.Clear();
			while (s_FromOtherThreads.TryDequeue(out Action l_dropped))
			{
			}
		}

		// Scenes --------------------------------------------------------------------------------------------------------
		internal static SceneData ActiveScene
		{
			get
			{
				if (s_ActiveScene == null)
				{
					s_ActiveScene = new SceneData { name = "", buildIndex = -1, isLoaded = true, untitled = true };
					s_Scenes.Add(s_ActiveScene);
				}
				return s_ActiveScene;
			}
		}

		internal static SceneData SceneForNewObjects() { return s_CreationScene ?? ActiveScene; }

		internal static SceneData SceneOf(GameObject go) { return go.m_Transform.root.gameObject.m_Scene; }

		internal static bool IsLive(GameObject go)
		{
			if (go.m_Destroyed || !go.activeInHierarchy)
				return false;
			SceneData l_scene = SceneOf(go);
			return l_scene != null && l_scene.isLoaded;
		}

		internal static void KeepOnLoad(GameObject go)
		{
			GameObject l_root = go.m_Transform.root.gameObject;
			if (l_root.m_Scene == null)
				return;
			if (s_DontDestroyScene == null)
				s_DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
			bool l_was = IsLive(l_root);
			l_root.m_Scene.roots.Remove(l_root);
			l_root.m_Scene = s_DontDestroyScene;
			s_DontDestroyScene.roots.Add(l_root);
			if (!l_was && IsLive(l_root))
				ActivationChanged(l_root, true);
		}

		internal static IEnumerable<GameObject> LiveRoots()
		{
			List<GameObject> l_roots = new List<GameObject>();
			foreach (SceneData l_scene in s_Scenes)
				l_roots.AddRange(l_scene.roots);
			if (s_DontDestroyScene != null)
				l_roots.AddRange(s_DontDestroyScene.roots);
			return l_roots;
		}

		internal static List<GameObject> LiveObjects(bool includeInactive)
		{
			List<GameObject> l_list = new List<GameObject>();
			foreach (GameObject l_root in LiveRoots())
				Collect(l_root, includeInactive, l_list);
			return l_list;
		}

		static void Collect(GameObject go, bool includeInactive, List<GameObject> result)
		{
			if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf))
				return;
			result.Add(go);
			foreach (Transform l_child in go.m_Transform.m_Children)
				Collect(l_child.gameObject, includeInactive, result);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			List<Object> l_list = new List<Object>();
			foreach (GameObject l_go in LiveObjects(false))
			{
				if (type.IsInstanceOfType(l_go))
					l_list.Add(l_go);
				foreach (Component l_c in l_go.m_Components)
					if (!l_c.m_Destroyed && type.IsInstanceOfType(l_c))
						l_list.Add(l_c);
			}
			return l_list;
		}

		// Objects and components --------------------------------------------------------------------------------------
		internal static void InitGameObject(GameObject go, SceneData scene)
		{
			go.m_Transform = (Transform)Activator.CreateInstance(typeof(Transform), true);
			go.m_Transform.m_GameObject = go;
			go.m_Components.Add(go.m_Transform);
			go.m_Scene = scene;
			if (scene != null)
				scene.roots.Add(go);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform))
				return go.m_Transform;
			foreach (RequireComponent l_req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type l_needed in new[] { l_req.m_Type0, l_req.m_Type1, l_req.m_Type2 })
					if (l_needed != null && go.GetComponent(l_needed) == null)
						AddComponent(go, l_needed);
			if (type == typeof(RectTransform))
				return go.m_Transform as RectTransform ?? ReplaceTransform(go);
			if (type.IsAbstract)
				throw new ArgumentException("Cannot add component of abstract type " + type.Name);
			Component l_c = (Component)Activator.CreateInstance(type, true);
			Attach(go, l_c);
			if (IsLive(go))
				Activate(l_c);
			return l_c;
		}

		static void Attach(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour l_mb)
				s_Behaviours.Add(l_mb);
		}

		static RectTransform ReplaceTransform(GameObject go)
		{
			Transform l_old = go.m_Transform;
			RectTransform l_new = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
			l_new.m_GameObject = go;
			l_new.localPosition = l_old.localPosition;
			l_new.localRotation = l_old.localRotation;
			l_new.localScale = l_old.localScale;
			l_new.m_Parent = l_old.m_Parent;
			if (l_old.m_Parent != null)
				l_old.m_Parent.m_Children[l_old.m_Parent.m_Children.IndexOf(l_old)] = l_new;
			foreach (Transform l_child in l_old.m_Children)
			{
				l_child.m_Parent = l_new;
				l_new.m_Children.Add(l_child);
			}
			l_old.m_Children.Clear();
			go.m_Components[go.m_Components.IndexOf(l_old)] = l_new;
			go.m_Transform = l_new;
			l_old.m_Destroyed = true;
			return l_new;
		}

		internal static void Reparent(Transform t, Transform parent)
		{
			GameObject l_go = t.gameObject;
			bool l_was = IsLive(l_go);
			SceneData l_scene = SceneOf(l_go);
			if (t.m_Parent != null)
				t.m_Parent.m_Children.Remove(t);
			else if (l_go.m_Scene != null)
				l_go.m_Scene.roots.Remove(l_go);
			l_go.m_Scene = null;
			t.m_Parent = parent;
			if (parent != null)
				parent.m_Children.Add(t);
			else
			{
				l_go.m_Scene = l_scene ?? SceneForNewObjects();
				l_go.m_Scene.roots.Add(l_go);
			}
			bool l_is = IsLive(l_go);
			if (l_was != l_is)
				ActivationChanged(l_go, l_is);
		}

		// Activation: Awake, OnEnable and OnDisable ---------------------------------------------------------------------
		internal static void ActivationChanged(GameObject go, bool live)
		{
			List<Component> l_components = new List<Component>();
			CollectActiveComponents(go, l_components, true);
			foreach (Component l_c in l_components)
			{
				if (l_c.m_Destroyed)
					continue;
				if (live)
					Activate(l_c);
				else
					Deactivate(l_c, true);
			}
		}

		static void CollectActiveComponents(GameObject go, List<Component> result, bool isStart)
		{
			if (!isStart && !go.m_ActiveSelf)
				return;
			result.AddRange(go.m_Components);
			foreach (Transform l_child in go.m_Transform.m_Children)
				CollectActiveComponents(l_child.gameObject, result, false);
		}

		static void Activate(Component c)
		{
			MonoBehaviour l_mb = c as MonoBehaviour;
			if (l_mb == null || !IsLive(c.m_GameObject))
				return;
			if (!l_mb.m_Awoken)
			{
				l_mb.m_Awoken = true;
				SendMessage(l_mb, "Awake");
			}
			if (l_mb.enabled && !l_mb.m_EnableCalled && !l_mb.m_Destroyed && IsLive(c.m_GameObject))
			{
				l_mb.m_EnableCalled = true;
				SendMessage(l_mb, "OnEnable");
			}
		}

		static void Deactivate(Component c, bool stopCoroutines)
		{
			MonoBehaviour l_mb = c as MonoBehaviour;
			if (l_mb == null)
				return;
			if (stopCoroutines)
				StopCoroutines(l_mb, co => true);
			if (l_mb.m_EnableCalled)
			{
				l_mb.m_EnableCalled = false;
				SendMessage(l_mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour l_mb = b as MonoBehaviour;
			if (l_mb == null || b.m_GameObject == null || !IsLive(b.m_GameObject))
				return;
			if (b.enabled)
				Activate(l_mb);
			else
				Deactivate(l_mb, false);
		}

		// Messages -------------------------------------------------------------------------------------------------------
		static MethodInfo FindMessage(Type type, string name)
		{
			string l_key = type.AssemblyQualifiedName + ":" + name;
			if (s_Messages.TryGetValue(l_key, out MethodInfo l_method))
				return l_method;
			for (Type l_t = type; l_t != null && l_t != typeof(MonoBehaviour); l_t = l_t.BaseType)
			{
				l_method = l_t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (l_method != null)
					break;
			}
			s_Messages[l_key] = l_method;
			return l_method;
		}

		internal static void SendMessageTo(ScriptableObject so, string name)
		{
			for (Type l_t = so.GetType(); l_t != null && l_t != typeof(ScriptableObject); l_t = l_t.BaseType)
			{
				MethodInfo l_method = l_t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (l_method != null)
				{
					Call(so, l_method, null);
					return;
				}
			}
		}

		internal static void SendMessage(MonoBehaviour b, string name)
		{
			MethodInfo l_method = FindMessage(b.GetType(), name);
			if (l_method == null)
				return;
			object l_result = Call(b, l_method, null);
			if (l_result is IEnumerator l_routine && !b.m_Destroyed)
				StartCoroutine(b, l_routine, null);
		}

		static object Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException l_e)
			{
				Debug.LogException(l_e.InnerException ?? l_e);
				return null;
			}
		}

		internal static object CallByName(MonoBehaviour b, string methodName, object value)
		{
			for (Type l_t = b.GetType(); l_t != null; l_t = l_t.BaseType)
			{
				foreach (MethodInfo l_m in l_t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (l_m.Name != methodName)
						continue;
					int l_count = l_m.GetParameters().Length;
					if (l_count == 0)
						return Call(b, l_m, null);
					if (l_count == 1)
						return Call(b, l_m, new[] { value });
				}
			}
			return null;
		}

		// Coroutines -----------------------------------------------------------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.m_GameObject == null || !IsLive(owner.m_GameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			// Not ready for the player loop until its first step has yielded (the game starts some from worker threads).
			Coroutine l_c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName, m_WaitFrame = int.MaxValue };
			l_c.m_Stack.Push(routine);
			s_Coroutines.Add(l_c);
			Advance(l_c);
			return l_c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine l_c in s_Coroutines)
				if (l_c.m_Owner == (object)owner && !l_c.m_Done && match(l_c))
					l_c.m_Done = true;
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0)
				{
					c.m_Done = true;
					break;
				}
				IEnumerator l_top = c.m_Stack.Peek();
				bool l_moved;
				try
				{
					l_moved = l_top.MoveNext();
				}
				catch (Exception l_e)
				{
					Debug.LogException(l_e);
					c.m_Done = true;
					break;
				}
				if (c.m_Done)
					break;
				if (!l_moved)
				{
					c.m_Stack.Pop();
					continue;
				}
				object l_current = l_top.Current;
				if (l_current is IEnumerator l_nested)
				{
					c.m_Stack.Push(l_nested);
					continue;
				}
				c.m_Wait = l_current;
				c.m_WaitFrame = Time.frameCount;
				if (l_current is WaitForSeconds l_wait)
					c.m_WaitUntil = Time.time + l_wait.m_Seconds;
				return;
			}
			s_Coroutines.Remove(c);
		}

		enum Phase { Fixed, Update, EndOfFrame }

		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine l_c in s_Coroutines.ToArray())
			{
				if (l_c.m_Done || l_c.m_Owner.m_Destroyed)
				{
					l_c.m_Done = true;
					s_Coroutines.Remove(l_c);
					continue;
				}
				if (IsReady(l_c, phase))
					Advance(l_c);
			}
		}

		static bool IsReady(Coroutine c, Phase phase)
		{
			object l_wait = c.m_Wait;
			if (l_wait is WaitForEndOfFrame)
				return phase == Phase.EndOfFrame;
			if (l_wait is WaitForFixedUpdate)
				return phase == Phase.Fixed;
			if (phase != Phase.Update)
				return false;
			if (l_wait is Coroutine l_other)
				return l_other.m_Done;
			if (l_wait is AsyncOperation l_op)
				return l_op.isDone;
			if (Time.frameCount <= c.m_WaitFrame)
				return false;
			if (l_wait is WaitForSeconds)
				return Time.time >= c.m_WaitUntil;
			return true;
		}

		// Destruction -----------------------------------------------------------------------------------------------------
		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj.m_DestroyPending)
				return;
			obj.m_DestroyPending = true;
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunPendingDestroys()
		{
			foreach (KeyValuePair<Object, float> l_entry in s_PendingDestroy.ToArray())
			{
				if (l_entry.Value > Time.time && !l_entry.Key.m_Destroyed)
					continue;
				s_PendingDestroy.Remove(l_entry);
				DestroyNow(l_entry.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			if (obj is GameObject l_go)
			{
				if (IsLive(l_go))
					ActivationChanged(l_go, false);
				List<Component> l_all = new List<Component>();
				CollectAll(l_go, l_all);
				foreach (Component l_c in l_all)
					DestroyComponentNow(l_c, false);
				Transform l_t = l_go.m_Transform;
				if (l_t.m_Parent != null)
					l_t.m_Parent.m_Children.Remove(l_t);
				else
					l_go.m_Scene?.roots.Remove(l_go);
				MarkDestroyed(l_go);
				return;
			}
			// Destroying a Transform here destroys its whole GameObject, unlike Unity, which
			// refuses with an error that a Transform component cannot be destroyed.
			if (obj is Transform)
			{
				DestroyNow(((Transform)obj).gameObject);
				return;
			}
			if (obj is Component l_comp)
			{
				DestroyComponentNow(l_comp, true);
				l_comp.m_GameObject?.m_Components.Remove(l_comp);
				return;
			}
			// Any other Object, such as a ScriptableObject, is only marked destroyed and gets no
			// OnDestroy message here, unlike in Unity, which sends it one.
			obj.m_Destroyed = true;
		}

		static void CollectAll(GameObject go, List<Component> result)
		{
			result.AddRange(go.m_Components);
			foreach (Transform l_child in go.m_Transform.m_Children)
				CollectAll(l_child.gameObject, result);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component l_c in go.m_Components)
				l_c.m_Destroyed = true;
			foreach (Transform l_child in go.m_Transform.m_Children)
				MarkDestroyed(l_child.gameObject);
		}

		static void DestroyComponentNow(Component c, bool disable)
		{
			if (c.m_Destroyed)
				return;
			MonoBehaviour l_mb = c as MonoBehaviour;
			if (l_mb != null)
			{
				Deactivate(l_mb, true);
				if (l_mb.m_Awoken)
					SendMessage(l_mb, "OnDestroy");
				s_Behaviours.Remove(l_mb);
			}
			c.m_Destroyed = true;
		}

		internal static void DestroyScene(SceneData scene)
		{
			foreach (GameObject l_root in scene.roots.ToArray())
				DestroyNow(l_root);
			scene.roots.Clear();
			scene.isLoaded = false;
			s_Scenes.Remove(scene);
			if (s_ActiveScene == scene)
				s_ActiveScene = s_Scenes.Count > 0 ? s_Scenes[0] : null;
		}

		// Instantiate -----------------------------------------------------------------------------------------------------
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject l_source = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<Object, Object> l_map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (l_source == null)
			{
				Object l_copy = (Object)Activator.CreateInstance(original.GetType(), true);
				l_map[original] = l_copy;
				CopyFields(original, l_copy, l_map, 0);
				l_copy.name = original.name + "(Clone)";
				return l_copy;
			}
			GameObject l_clone = CloneTree(l_source, l_map);
			foreach (KeyValuePair<Object, Object> l_pair in l_map)
				if (l_pair.Key is Component)
					CopyFields(l_pair.Key, l_pair.Value, l_map, 0);
			l_clone.name = l_source.name + "(Clone)";
			Transform l_t = l_clone.m_Transform;
			if (parent != null)
			{
				Vector3 l_pos = l_source.m_Transform.position;
				Quaternion l_rot = l_source.m_Transform.rotation;
				l_t.m_Parent = parent;
				parent.m_Children.Add(l_t);
				if (worldPositionStays && position == null)
				{
					l_t.position = l_pos;
					l_t.rotation = l_rot;
				}
			}
			else
			{
				l_clone.m_Scene = SceneForNewObjects();
				l_clone.m_Scene.roots.Add(l_clone);
			}
			if (position != null)
			{
				l_t.position = position.Value;
				l_t.rotation = rotation.Value;
			}
			if (IsLive(l_clone))
				ActivationChanged(l_clone, true);
			return l_map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject l_go = new GameObject(source.name, (SceneData)null);
			l_go.m_ActiveSelf = source.m_ActiveSelf;
			l_go.tag = source.tag;
			l_go.layer = source.layer;
			map[source] = l_go;
			if (source.m_Transform is RectTransform)
				ReplaceTransform(l_go);
			map[source.m_Transform] = l_go.m_Transform;
			foreach (Component l_c in source.m_Components)
			{
				if (l_c is Transform || l_c.m_Destroyed)
					continue;
				Component l_copy = (Component)Activator.CreateInstance(l_c.GetType(), true);
				Attach(l_go, l_copy);
				map[l_c] = l_copy;
			}
			foreach (Transform l_child in source.m_Transform.m_Children)
			{
				GameObject l_childCopy = CloneTree(l_child.gameObject, map);
				l_childCopy.m_Transform.m_Parent = l_go.m_Transform;
				l_go.m_Transform.m_Children.Add(l_childCopy.m_Transform);
			}
			return l_go;
		}

		// Copies what the engine would serialize: public and [SerializeField] fields of serializable types, not
		// [NonSerialized] ones (for the engine's own components, all their state). [Serializable] classes are copied
		// (up to 10 levels deep), events get no listeners, references to objects inside the cloned hierarchy point at
		// their copies. Fields of other types keep the value the clone's constructor gave them.
		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type l_t = source.GetType(); l_t != null && l_t != typeof(Object) && l_t != typeof(object); l_t = l_t.BaseType)
			{
				foreach (FieldInfo l_f in l_t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (l_f.IsInitOnly || l_f.IsDefined(typeof(NonSerializedAttribute), false) || l_t == typeof(Component) || l_t == typeof(MonoBehaviour))
						continue;
					bool l_engineState = l_t.Assembly == typeof(Engine).Assembly;
					if (!l_engineState && ((!l_f.IsPublic && !l_f.IsDefined(typeof(SerializeField), true)) || !IsSerializable(l_f.FieldType)))
						continue;
					l_f.SetValue(target, Remap(l_f.GetValue(source), map, depth));
				}
			}
		}

		static bool IsSerializable(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			// Nested collections, such as a List of Lists or an array of arrays, count as
			// serializable here and are copied, unlike Unity, which does not serialize them.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(type.GetGenericArguments()[0]);
			// Every value type passes here, including structs without [Serializable], so
			// Instantiate copies such fields; Unity would not serialize them and the clone would
			// keep its default.
			if (type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type);
		}

		static object Remap(object value, Dictionary<Object, Object> map, int depth)
		{
			// Structs come back as they are, so an Object reference held in a struct field still
			// points into the original hierarchy; Unity would point it at the copy.
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			// A new empty event is made, unlike Unity, where a cloned UnityEvent keeps its
			// persistent listeners (those saved with the object), though not ones added at runtime
			// with AddListener.
			if (value is Events.UnityEventBase)
				return Activator.CreateInstance(value.GetType(), true);
			if (value is Object l_o)
				return map.TryGetValue(l_o, out Object l_copy) ? l_copy : l_o;
			if (value is Array l_array)
			{
				Array l_new = (Array)l_array.Clone();
				for (int l_i = 0; l_i < l_new.Length; l_i++)
					l_new.SetValue(Remap(l_array.GetValue(l_i), map, depth), l_i);
				return l_new;
			}
			Type l_type = value.GetType();
			if (l_type.IsGenericType && l_type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l_new = (IList)Activator.CreateInstance(l_type);
				foreach (object l_item in (IList)value)
					l_new.Add(Remap(l_item, map, depth));
				return l_new;
			}
			if (!IsSerializable(l_type) || depth >= 10)
				return value;
			object l_clone = l_type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(l_type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(l_type);
			CopyFields(value, l_clone, map, depth + 1);
			return l_clone;
		}

		// The player loop -------------------------------------------------------------------------------------------------
		internal static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			while (s_FromOtherThreads.TryDequeue(out Action l_done))
			{
				try
				{
					l_done();
				}
				catch (Exception l_e)
				{
					Debug.LogException(l_e);
				}
			}
			foreach (Action l_action in s_FrameStartActions.ToArray())
			{
				s_FrameStartActions.Remove(l_action);
				l_action();
			}
			RunPendingDestroys();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				Time.s_InFixedTimeStep = true;
				CallStarts();
				CallAll("FixedUpdate");
				RunCoroutines(Phase.Fixed);
				Time.s_InFixedTimeStep = false;
			}
			CallStarts();
			CallAll("Update");
			RunCoroutines(Phase.Update);
			CallAll("LateUpdate");
			RunCoroutines(Phase.EndOfFrame);
			RunPendingDestroys();
		}

		static void CallStarts()
		{
			foreach (MonoBehaviour l_mb in s_Behaviours.ToArray())
			{
				if (l_mb.m_Destroyed || l_mb.m_Started || !l_mb.m_EnableCalled)
					continue;
				l_mb.m_Started = true;
				SendMessage(l_mb, "Start");
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour l_mb in s_Behaviours.ToArray())
				if (!l_mb.m_Destroyed && l_mb.m_EnableCalled && l_mb.m_Started)
					SendMessage(l_mb, message);
		}
	}
}
