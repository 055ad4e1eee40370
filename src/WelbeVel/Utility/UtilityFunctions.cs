using UnityEngine;

namespace WelbeVel.Utility
{
	public static class UtilityFunctions
	{
		/// <summary>
		/// Loads the asset at path from Resources. With a sub-asset name, it picks the asset of that
		/// name (its last path part) among those stored at path, as sprites cut from one texture.
		/// </summary>
		public static T GetAsset<T>(string path, string subAssetName) where T : Object
		{
			if (string.IsNullOrEmpty(subAssetName))
				return Resources.Load<T>(path);

			string assetName = subAssetName.Substring(subAssetName.LastIndexOf('/') + 1);
			T[] assets = Resources.LoadAll<T>(path);
			for (int i = 0; i < assets.Length; i++)
			{
				if (assets[i].name == assetName)
					return assets[i];
			}

			return assets.Length > 0 ? assets[0] : Resources.Load<T>(path);
		}

		/// <summary>
		/// Puts the rect at its parent's origin, unrotated and unscaled.
		/// </summary>
		public static void ResetLocalRectTransform(this RectTransform rect)
		{
			rect.localPosition = Vector3.zero;
			rect.localRotation = Quaternion.identity;
			rect.localScale = Vector3.one;
		}

		/// <summary>
		/// Puts go and all its children on layer, except those already on exceptLayer.
		/// </summary>
		public static void SetLayerRecursively(GameObject go, int layer, int exceptLayer = -1)
		{
			if (go.layer != exceptLayer)
				go.layer = layer;

			foreach (Transform child in go.transform)
				SetLayerRecursively(child.gameObject, layer, exceptLayer);
		}
	}
}
