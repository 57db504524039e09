// Stand-in for the asset-bundle download: the bundles come from a server that can't be had, so an
// asset is read from Resources/<bundle>/<asset> instead.
using System;
using System.Collections;
using UnityEngine;

public class assetLoader : MonoBehaviour
{
    public static assetLoader instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public IEnumerator load<T>(string bundle, string asset, Action<T> callBack) where T : UnityEngine.Object
    {
        yield return null;
        callBack(Resources.Load<T>(bundle + "/" + asset));
    }
}
