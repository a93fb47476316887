/*
 * Scene test component that parses a JSON array of ads from a TextAsset and shows the first ad's
 * image on a SpriteRenderer. Start hands the asset text to OnLoadJson, which wraps it for
 * JsonUtility. LoadImage then downloads the image through the file cache, and OnLoad decodes it
 * and passes the texture to the stored callback.
 */
using System;
using Acme.FilesCache;
using JetBrains.Annotations;
using UnityEngine;

namespace Acme.NativeAdvertising
{
    public class NativeAdvertisingTest : MonoBehaviour
    {
        [SerializeField] private TextAsset _jsonExample;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        private Action<string> _callback;
        private Action<Texture2D> callback;

        public void Start()
        {
            GetNative(OnLoadJson);
        }

        public void GetNative(Action<string> callback)
        {
            _callback = callback;
            _callback(_jsonExample.text);
        }

        private void OnLoadJson([CanBeNull] string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            // The raw text is expected to be a JSON array; wrapping it as an object with key List
            // lets JsonUtility fill NativeAdvertiseDataList. The array needs at least one item for
            // List[0].
            var result = JsonUtility.FromJson<NativeAdvertiseDataList>("{ \"List\": " + value + "}");
            // A zero pivot places the sprite's origin at its bottom-left corner.
            LoadImage(result.List[0].Image, texture => { _spriteRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2()); });
        }

        private void LoadImage([NotNull] string url, Action<Texture2D> onComplete)
        {
            // Only one callback is kept, so a second LoadImage before the first finishes sends
            // both decoded images to the newer callback.
            callback = onComplete;
            var loader = new FileLoader(new FileItem {Url = url, Version = 0, Lifetime = 3600}) {Callback = OnLoad};
            StartCoroutine(loader.Load());
        }

        private void OnLoad(byte[] data)
        {
            if (callback == null) return;
            var texture = new Texture2D(1, 1);

            // Bytes that fail to decode are dropped without calling back.
            if (texture.LoadImage(data))
                callback(texture);
        }
    }
}
