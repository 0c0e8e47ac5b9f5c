/*
 * Fetches an asset bundle in two steps. QueueBundleDownload stores the asset name, bundle name and
 * version. The DownloadAsset coroutine then loads baseURL plus the bundle name through Unity's
 * versioned cache, loads that GameObject, and hands data to its callback with loader set, so the
 * callback can call InstantiateAsset.
 */
using System.Collections;
using UnityEngine;

public class AssetsData {
	public int type;
	public Vector3 pos;
	public int rotation;
	public bool isNew;
	public System.Action<AssetsData> callback;
	public LoadAssetFromBundle loader;
}

/// <summary>
/// Downloads one asset bundle from baseURL, loads the asset and hands it to the callback.
/// </summary>
public class LoadAssetFromBundle : MonoBehaviour {
	public string baseURL;
	string assetName;
	string bundleName;
	int version;
	GameObject asset;

	public void QueueBundleDownload(string asset, string bundle, int version) {
		assetName = asset;
		bundleName = bundle;
		this.version = version;
	}

	public IEnumerator DownloadAsset(AssetsData data) {
		WWW www = WWW.LoadFromCacheOrDownload(baseURL + bundleName, version);
		yield return www;
		// On a download error the callback is never called and data.loader stays unset.
		if (www.error != null) {
			Debug.LogError(www.error);
			yield break;
		}
		asset = www.assetBundle.LoadAsset<GameObject>(assetName);
		data.loader = this;
		data.callback(data);
	}

	public GameObject InstantiateAsset() {
		return (GameObject)Instantiate(asset);
	}
}
