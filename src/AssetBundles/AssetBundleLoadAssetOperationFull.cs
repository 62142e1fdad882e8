/*
 * Defers an asynchronous asset load until the named bundle appears in
 * AssetBundleManager.LoadedAssetBundles, a static dictionary that other code fills. A caller polls
 * Update: it returns true while the bundle is missing, starts LoadAssetAsync on the first call
 * that finds it, and returns false from then on. IsDone and GetAsset report on the started
 * request.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssetBundles
{
    /// <summary>
    /// Loads one asset from a bundle once AssetBundleManager holds that bundle.
    /// </summary>
    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        protected string m_AssetBundleName;
        protected string m_AssetName;
        protected System.Type m_Type;
        /// <summary>
        /// Stays null until the bundle is found, and that null means "not started" to Update,
        /// GetAsset and IsDone alike.
        /// </summary>
        protected AssetBundleRequest m_Request = null;

        public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, System.Type type)
        {
            m_AssetBundleName = bundleName;
            m_AssetName = assetName;
            m_Type = type;
        }

        public override T GetAsset<T>()
        {
            // Gives null while the request is missing or unfinished, and also when the loaded
            // asset is not a T, since the as cast fails quietly.
            if (m_Request != null && m_Request.isDone)
                return m_Request.asset as T;
            else
                return null;
        }

        // True while the bundle is not loaded yet; once it is, the asset request starts.
        public override bool Update()
        {
            // Once a request exists, Update keeps returning false whether or not it has finished,
            // so LoadAssetAsync is called at most once per operation.
            if (m_Request != null)
                return false;

            LoadedAssetBundle bundle;
            if (!AssetBundleManager.LoadedAssetBundles.TryGetValue(m_AssetBundleName, out bundle))
                return true;

            m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
            return false;
        }

        public override bool IsDone()
        {
            return m_Request != null && m_Request.isDone;
        }
    }

    public class AssetBundleManager
    {
        public static AssetBundleManifest AssetBundleManifestObject { get; set; }

        /// <summary>
        /// The key must match the bundle name given to the constructor exactly, because Update
        /// looks the bundle up with TryGetValue.
        /// </summary>
        public static Dictionary<string, LoadedAssetBundle> LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
    }
}
