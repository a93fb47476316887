/*
 * Fetches the bytes behind a URL as a coroutine and uses FileDatabase as the local cache. A
 * constructor picks either the cached FileItem or a new one, depending on version. Load then
 * downloads, tries the network before falling back to the cached file, or drops the cache and
 * downloads. Each success sets Data and the done flag, then invokes Callback, so Callback must be
 * assigned before the coroutine reaches that point.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Acme.FilesCache {
    public class FileLoader {
        private bool _isDone;
        
        public Action<byte[]> Callback;
        public byte[] Data { get; private set; }

        private readonly FileItem _item;

        /// <summary>
        /// For example, with a cached Version 2, a request for 3 builds a fresh item with no File,
        /// which forces a download; a request for 2 or the default -1 reuses the cached item.
        /// </summary>
        public FileLoader(string url, int version = -1) {
            var item = FileDatabase.Cached(url);
            if (item == null || version > item.Version) {
                _item = new FileItem() {
                    Url = url,
                    Version = version,
                    Encrypted = false
                };
                return;
            }

            _item = item;
        }
        
        /// <summary>
        /// The caller's item wins only when nothing is cached or its Version is strictly higher.
        /// </summary>
        public FileLoader(FileItem item) {
            var cacheItem = FileDatabase.Cached(item.Url);
            if (cacheItem == null || item.Version > cacheItem.Version) {
                _item = item;
                return;
            }

            _item = cacheItem;
        }
        
        public IEnumerator Load() {
            if (_item == null) { yield break; }
            // Fresh items built by the constructors have no File, so they always take this path.
            if (string.IsNullOrEmpty(_item.File)) {
                D.Log("Load - 1");
                yield return Download();
            } else if (_item.Version > -1) {
                D.Log("Load - 2");
                yield return DownloadNewVersion(_item);
            } else {
                D.Log("Load - 3");
                FileDatabase.Delete(_item);
                yield return Download();
            }
        }

        private IEnumerator Download() {
            D.Log("Download - 0");
            using (var downloader = new WWW(_item.Url)) {
                // Yields to the engine until the request completes.
                while (!downloader.isDone) {
                    yield return downloader;
                }
                
                if (string.IsNullOrEmpty(downloader.error)) {
                    // A new version takes the place of the one cached before it.
                    var old = FileDatabase.Cached(_item.Url);
                    if (old != null && old != _item) FileDatabase.Delete(old);
                    FileDatabase.Save(_item, downloader.bytes);
                    Data = downloader.bytes;
                    _isDone = true;
                    if (Callback != null) {
                        Callback(Data);
                    }
                }
                else {
                    // On error nothing is set: IsDone stays false, Progress stays 0 and Callback
                    // is not called.
                    Debug.Log("Url:" + _item.Url + "\nError:" + downloader.error);
                }
            }
        }

        private IEnumerator DownloadNewVersion(FileItem item) {
            D.Log("DownloadNewVersion - 0");
            // When offline, the network is skipped and the cached file is read instead.
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                yield return Load(item);
                yield break;
            }

            using (var downloader = new WWW(item.Url)) {
                while (!downloader.isDone) {
                    yield return downloader;
                }
                
                if (string.IsNullOrEmpty(downloader.error)) {
                    FileDatabase.Save(item, downloader.bytes);
                    Data = downloader.bytes;
                    _isDone = true;
                    if (Callback != null) {
                        Callback(Data);
                    }
                }
                else {
                    // A failed network request falls back to the cached copy.
                    yield return Load(item);
                }
            }
        }

        private IEnumerator Load(FileItem item) {
            var path = item.FullName;
            
            if (File.Exists(path)) {
                using (var downloader = new WWW("file:///" + path)) {
                    while (!downloader.isDone) {
                        yield return downloader;
                    }
                    
                    if (string.IsNullOrEmpty(downloader.error)) {
                        Data = FileDatabase.Load(item, downloader.bytes);
                        _isDone = true;
                        if (Callback != null) {
                            Callback(Data);
                        }
                        yield break;
                    }
                    
                    D.Error("Url:", _item.Url, "\nError:", downloader.error);
                }

                FileDatabase.Delete(item);
                yield return Download();
            }
            else {
                FileDatabase.Delete(item, false);
                yield return Download();
            }
        }
        
        /// <summary>
        /// Reports only 0 or 1, with no partial progress while downloading.
        /// </summary>
        public float Progress {
            get {
                if (IsDone()) {
                    return 1f;
                }
                return 0f;
            }
        }
        
        public bool IsDone() {
            return _isDone;
        }
    }
}
