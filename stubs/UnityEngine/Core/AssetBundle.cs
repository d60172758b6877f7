// Stands in for the Unity engine (UnityEngine.AssetBundleModule): AssetBundle. The game's bundles hold art and sound,
// which are not shipped, so every bundle loads as a blank bundle whose assets are blank placeholders of the asked
// type, named as asked (one per name and type). The asynchronous forms finish at the start of the next frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

		AssetBundle() { }

		public static AssetBundle LoadFromFile(string path)
		{
			return new AssetBundle { name = Path.GetFileName(path) };
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest l_request = new AssetBundleCreateRequest();
			Engine.s_FrameStartActions.Add(() => l_request.Finish(LoadFromFile(path)));
			return l_request;
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object LoadAsset(string name, Type type)
		{
			string l_key = type.FullName + "|" + name;
			if (!m_Assets.TryGetValue(l_key, out Object l_asset) || !l_asset)
			{
				l_asset = Resources.Placeholder(type, Path.GetFileNameWithoutExtension(name));
				m_Assets[l_key] = l_asset;
			}
			return l_asset;
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			AssetBundleRequest l_request = new AssetBundleRequest();
			Engine.s_FrameStartActions.Add(() => l_request.Finish(LoadAsset(name, typeof(T))));
			return l_request;
		}

		// The placeholders of type T made so far; the bundle's contents are otherwise unknown.
		public T[] LoadAllAssets<T>() where T : Object
		{
			List<T> l_list = new List<T>();
			foreach (Object l_asset in m_Assets.Values)
				if (l_asset is T l_t)
					l_list.Add(l_t);
			return l_list.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object l_asset in m_Assets.Values)
					Engine.DestroyNow(l_asset);
			m_Assets.Clear();
			Engine.DestroyNow(this);
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; private set; }

		internal void Finish(AssetBundle bundle)
		{
			assetBundle = bundle;
			Finish();
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; private set; }

		internal void Finish(Object asset)
		{
			this.asset = asset;
			Finish();
		}
	}
}
