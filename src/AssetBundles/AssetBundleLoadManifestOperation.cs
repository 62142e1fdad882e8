/*
 * Loads the manifest like any asset, then publishes it as AssetBundleManager's manifest object
 * once the request finishes.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
	{
		public AssetBundleLoadManifestOperation (string bundleName, string assetName, Type type)
            : base (bundleName, assetName, type)
        {
		}

		public override bool Update ()
		{
			base.Update ();

			// Returning true keeps the operation polled; false reports it finished.
			if (m_Request != null && m_Request.isDone)
			{
                AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
				return false;
			}
			else
				return true;
		}
	}
}
