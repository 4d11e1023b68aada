/*
 * Downloads textures by URL through DownloadAndCache and hands each caller the result by callback.
 * The singleton maps each URL to one entry, and the first request starts that entry's download.
 * Later requests queue until it finishes or get the stored texture at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExternalTextureCache
{
    public delegate void OnTextureLoaded(Texture t);
    /// <summary>
    /// Callbacks queue until the download finishes, after which the stored texture is served
    /// directly.
    /// </summary>
    private class CachedTexture
    {
        private bool _isDone;
        private Texture2D _texture;
        private readonly List<OnTextureLoaded> _callbacks = new List<OnTextureLoaded>();

        public CachedTexture(string url, OnTextureLoaded onLoaded)
        {
            _callbacks.Add(onLoaded);
            Debug.Log("Loading external texture: " + url);
            DownloadAndCache.Instance.Add(url, www =>
            {
                if (www.error != null)
                {
                    Debug.LogWarning("Can't load WWW texture: " + www.url);
                }
                else
                {
                    Debug.Log("Texture loaded: " + www.url);
                    _texture = www.texture;
                }

                // A failed download delivers no texture (null), as later callers get it too.
                foreach (OnTextureLoaded callback in _callbacks)
                {
                    callback(_texture);
                }
                _callbacks.Clear();
                // Callbacks added from now on run at once with the stored texture.
                _isDone = true;
            });
        }

        public void GetTexture(OnTextureLoaded onLoaded)
        {
            if (_isDone)
            {
                onLoaded(_texture);
            }
            else
            {
                _callbacks.Add(onLoaded);
            }
        }
    }

    private static ExternalTextureCache _instance = null;
    private readonly Dictionary<string, CachedTexture> _map = new Dictionary<string, CachedTexture>();

    public static ExternalTextureCache Instance
    {
        get { return _instance ?? (_instance = new ExternalTextureCache()); }
    }

    public void GetTexture(string url, OnTextureLoaded onLoaded)
    {
        if (!_map.ContainsKey(url))
        {
            // The first caller's callback is queued inside the new entry.
            _map.Add(url, new CachedTexture(url, onLoaded));
        }
        else
        {
            _map[url].GetTexture(onLoaded);
        }
    }

    public void ReleaseTextures()
    {
        // Pending downloads still run their queued callbacks, because each closure holds its own
        // entry.
        _map.Clear();
    }
}
