// Stands in for the Unity engine (UnityEngine.CoreModule): Resources, loading from the shipped Resources folder
// (EngineHost.ResourcesFolder). Text files (.txt, .xml, .json, .bytes, ...) load as TextAsset; art, sound and
// prefabs, which are not shipped, load as blank placeholders of the asked type, one per path. The table of loaded
// assets is locked: finalizers (the game's SmartAsset) unload assets from their own thread.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static void Unload() { lock (s_Loaded) s_Loaded.Clear(); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string l_key = systemTypeInstance.FullName + "|" + path;
			lock (s_Loaded)
			{
				if (s_Loaded.TryGetValue(l_key, out Object l_cached) && l_cached)
					return l_cached;
				Object l_asset = LoadNew(path, systemTypeInstance);
				if (l_asset != null)
					s_Loaded[l_key] = l_asset;
				return l_asset;
			}
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> l_list = new List<T>();
			string l_dir = Path.Combine(EngineHost.ResourcesFolder, path);
			if (!Directory.Exists(l_dir))
				return l_list.ToArray();
			foreach (string l_file in Directory.GetFiles(l_dir, "*", SearchOption.AllDirectories))
			{
				string l_rel = Path.GetRelativePath(EngineHost.ResourcesFolder, l_file);
				string l_assetPath = Path.ChangeExtension(l_rel, null).Replace(Path.DirectorySeparatorChar, '/');
				if (Load(l_assetPath, typeof(T)) is T l_asset && !l_list.Contains(l_asset))
					l_list.Add(l_asset);
			}
			return l_list.ToArray();
		}

		static Object LoadNew(string path, Type type)
		{
			string l_file = FindFile(path);
			string l_name = Path.GetFileName(path);
			if (l_file != null && Array.IndexOf(s_TextExtensions, Path.GetExtension(l_file).ToLowerInvariant()) >= 0)
			{
				if (!type.IsAssignableFrom(typeof(TextAsset)))
					return null;
				return new TextAsset(File.ReadAllBytes(l_file)) { name = l_name };
			}
			if (type == typeof(Object) || type == typeof(TextAsset) || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
				return null;
			return Placeholder(type, l_name);
		}

		// The asset is dropped; a later Load gives a new one.
		public static void UnloadAsset(Object assetToUnload)
		{
			lock (s_Loaded)
				foreach (KeyValuePair<string, Object> l_entry in new List<KeyValuePair<string, Object>>(s_Loaded))
					if (l_entry.Value == assetToUnload)
						s_Loaded.Remove(l_entry.Key);
		}

		internal static Object Placeholder(Type type, string name)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject l_go = new GameObject(name, (SceneData)null);
				if (type == typeof(GameObject))
					return l_go;
				return l_go.AddComponent(type);
			}
			Object l_asset = (Object)Activator.CreateInstance(type, true);
			l_asset.name = name;
			return l_asset;
		}

		// The file at "path" plus any extension, matched without regard to case.
		static string FindFile(string path)
		{
			string l_full = Path.Combine(EngineHost.ResourcesFolder, path.Replace('/', Path.DirectorySeparatorChar));
			string l_dir = Path.GetDirectoryName(l_full);
			string l_name = Path.GetFileName(l_full);
			if (!Directory.Exists(l_dir))
				return null;
			foreach (string l_file in Directory.GetFiles(l_dir))
				if (string.Equals(Path.GetFileNameWithoutExtension(l_file), l_name, StringComparison.OrdinalIgnoreCase))
					return l_file;
			return null;
		}
	}
}
