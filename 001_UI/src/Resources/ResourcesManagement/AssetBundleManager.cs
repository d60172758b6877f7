using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Core.Attributes;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Resources.ResourcesManagement
{
	/// <summary>
	/// Loads the game's asset bundles (files named as the bundle, in lower case, under the streaming assets folder) once
	/// and keeps them loaded; hands their assets out in SmartAsset holders. Each asset counts its holders: when the last
	/// holder is disposed the asset is unloaded (prefabs, which cannot be unloaded one by one, stay with their bundle).
	/// </summary>
	[CoreRegister]
	public class AssetBundleManager
	{
		private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
		private readonly HashSet<string> _bundlesLoading = new HashSet<string>();
		private readonly Dictionary<Object, int> _holders = new Dictionary<Object, int>();

		/// <summary>
		/// Loads the bundle unless it is loaded already (or waits while another caller loads it), then passes it to
		/// onLoaded.
		/// </summary>
		public IEnumerator GetAssetBundleAsync(string assetBundleName, Action<AssetBundle> onLoaded = null)
		{
			string l_name = assetBundleName.ToLower();
			while (_bundlesLoading.Contains(l_name))
			{
				yield return null;
			}

			AssetBundle l_bundle;
			if (!_bundles.TryGetValue(l_name, out l_bundle))
			{
				_bundlesLoading.Add(l_name);
				AssetBundleCreateRequest l_request = AssetBundle.LoadFromFileAsync(GetBundlePath(l_name));
				yield return l_request;
				l_bundle = l_request.assetBundle;
				_bundles[l_name] = l_bundle;
				_bundlesLoading.Remove(l_name);
			}

			onLoaded?.Invoke(l_bundle);
		}

		/// <summary>
		/// Gives the asset at once, loading its bundle first if nobody has.
		/// </summary>
		public SmartAsset<T> GetAssetFromBundle<T>(string assetBundleName, string assetName) where T : Object
		{
			string l_name = assetBundleName.ToLower();
			AssetBundle l_bundle;
			if (!_bundles.TryGetValue(l_name, out l_bundle))
			{
				l_bundle = AssetBundle.LoadFromFile(GetBundlePath(l_name));
				_bundles[l_name] = l_bundle;
			}

			return Hold(l_bundle.LoadAsset<T>(assetName), assetName, assetBundleName);
		}

		public IEnumerator GetAssetFromBundleAsync<T>(string assetBundleName, string assetName, Action<SmartAsset<T>> onLoaded) where T : Object
		{
			AssetBundle l_bundle = null;
			yield return GetAssetBundleAsync(assetBundleName, b => l_bundle = b);

			AssetBundleRequest l_request = l_bundle.LoadAssetAsync<T>(assetName);
			yield return l_request;

			onLoaded?.Invoke(Hold((T)l_request.asset, assetName, assetBundleName));
		}

		public IEnumerator GetAllAssetsFromBundleAsync<T>(string assetBundleName, Action<List<SmartAsset<T>>> onLoaded) where T : Object
		{
			AssetBundle l_bundle = null;
			yield return GetAssetBundleAsync(assetBundleName, b => l_bundle = b);

			T[] l_assets = l_bundle.LoadAllAssets<T>();
			var l_holders = new List<SmartAsset<T>>(l_assets.Length);
			foreach (T l_asset in l_assets)
			{
				l_holders.Add(Hold(l_asset, l_asset.name, assetBundleName));
			}

			onLoaded?.Invoke(l_holders);
		}

		/// <summary>
		/// Called by a disposed SmartAsset; the asset is unloaded when no holder is left.
		/// </summary>
		public void UnloadAssetFromBundle<T>(SmartAsset<T> smartAsset) where T : Object
		{
			T l_asset = smartAsset.Value;
			int l_count;
			if (l_asset == null || !_holders.TryGetValue(l_asset, out l_count))
			{
				return;
			}

			if (l_count > 1)
			{
				_holders[l_asset] = l_count - 1;
				return;
			}

			_holders.Remove(l_asset);
			if (!(l_asset is GameObject) && !(l_asset is Component))
			{
				UnityEngine.Resources.UnloadAsset(l_asset);
			}
		}

		private SmartAsset<T> Hold<T>(T asset, string assetName, string assetBundleName) where T : Object
		{
			if (asset != null)
			{
				int l_count;
				_holders.TryGetValue(asset, out l_count);
				_holders[asset] = l_count + 1;
			}
			return new SmartAsset<T>(asset, assetName, assetBundleName);
		}

		private static string GetBundlePath(string assetBundleName)
		{
			return Path.Combine(Application.streamingAssetsPath, assetBundleName);
		}
	}
}
