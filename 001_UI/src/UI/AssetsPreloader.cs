/*
 * Starts loading the named asset bundle asynchronously on start, through the injected bundle
 * manager; an empty name skips loading.
 */
using Core;
using Core.Attributes;
using Resources.ResourcesManagement;

namespace UI
{
	public class AssetsPreloader : CoreBehaviour
	{
		public string AssetBundleName;

		[CoreInject] private AssetBundleManager _assetBundleManager;

		private void OnStart()
		{
			if(!string.IsNullOrEmpty(AssetBundleName))
				StartCoroutine(_assetBundleManager.GetAssetBundleAsync(AssetBundleName));
		}
	}
}
