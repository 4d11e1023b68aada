using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads URLs in coroutines and keeps each finished download for later requests.
/// </summary>
public class DownloadAndCache : MonoBehaviour
{
    private static DownloadAndCache _instance;

    private readonly Dictionary<string, WWW> _cache = new Dictionary<string, WWW>();

    /// <summary>
    /// Created on a new GameObject on first use.
    /// </summary>
    public static DownloadAndCache Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("DownloadAndCache").AddComponent<DownloadAndCache>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Calls back with the finished WWW, at once when the URL was already downloaded. Failed
    /// downloads are not kept, so they are tried again.
    /// </summary>
    public void Add(string url, Action<WWW> onComplete)
    {
        WWW cached;
        if (_cache.TryGetValue(url, out cached))
        {
            onComplete(cached);
            return;
        }
        StartCoroutine(Download(url, onComplete));
    }

    private IEnumerator Download(string url, Action<WWW> onComplete)
    {
        var www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            _cache[url] = www;
        }
        onComplete(www);
    }
}
