/*
 * Holds a loaded asset with its name and lower-cased bundle name, and asks the AssetBundleManager
 * to unload it once disposed, either explicitly or from the finalizer. The _disposed flag makes
 * the disposal body run once, and subclasses hook in through BeforeDispose and AfterDispose.
 */
using Core.DI;
using Resources.ResourcesManagement;
using UnityEngine;

namespace Resources
{
    /// <summary>
    /// Smart asset holder which unloads asset after unused disposal.
    /// </summary>
    public class SmartAsset<T> : System.IDisposable where T : Object
    {
        public T Value { get; private set; }
        public string AssetName { get; private set; }
        public string AssetBundleName { get; private set; }

        private bool _disposed;

        public SmartAsset(T value, string assetName, string assetBundleName)
        {
            Value = value;
            AssetName = assetName;
            // Stored lower-cased, so "Shop_Products" becomes "shop_products". A null bundle name
            // throws here.
            AssetBundleName = assetBundleName.ToLower();
        }

        ~SmartAsset()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                BeforeDispose();
                
                // The unload runs before Value is cleared, so the manager still receives the
                // holder with its asset.
                God.PrayFor<AssetBundleManager>().UnloadAssetFromBundle(this);
                Value = null;
                _disposed = true;
                
                AfterDispose();
            }
        }

        protected virtual void BeforeDispose()
        {

        }

        protected virtual void AfterDispose()
        {

        }
    }
}
