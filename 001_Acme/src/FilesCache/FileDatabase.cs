/*
 * Keeps a persistent cache of downloaded files on disk, keyed by URL, with an index of FileItem
 * records stored as JSON in a single encrypted file. The index loads lazily the first time any
 * static member touches Self. Loading also runs Actualize, which drops entries whose files are
 * missing or whose lifetime has run out. Each public save or delete writes the index back through
 * the private Save(), and encrypted payloads pass through the byte transform in Secure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acme.Utils;
using UnityEngine;

namespace Acme.FilesCache {
    public class FileDatabase {
        [Serializable]
        private class FileContainer {
            public List<FileItem> List = new List<FileItem>();

            public FileItem Find(string url) {
                url = ClearUrl(url);
                return List.Find(delegate (FileItem x) { return x.Url == url; });
            }
        }
        
        private const string FileDatabaseKey = "FileDatabase#Data";
        
        /// <summary>
        /// Describes the index file itself; Save() does nothing until Load has set it.
        /// </summary>
        private static FileItem _database;
        private static FileDatabase _instance;

        private FileContainer _container;

        private static FileContainer Container {
            get {
                return Self._container;
            }
        }

        private static FileDatabase Self {
            get {
                if (_instance != null) {
                    return _instance;
                }

                // _instance is assigned before Load runs, so the Container accesses inside
                // Actualize reach this same object instead of building another.
                _instance = new FileDatabase();
                _instance.Load();

                return _instance;
            }
        }

        public static void Save(string url, int version, byte[] data, bool encrypted = false) {
            Save(new FileItem() {
                Url = ClearUrl(url),
                Version = version,
                File = UniqueName(),
                Encrypted = encrypted
            }, data);
            
            Save();
        }

        private static string UniqueName() {
            var name = StringRandom.Filename(32, 8);
            while (File.Exists(Path.Combine(FileItem.Home, name))) {
                name = StringRandom.Filename(32, 8);
            }

            return name;
        }

        /// <summary>
        /// Writes the data to disk, records it in the index, and logs any exception instead of
        /// throwing it.
        /// </summary>
        public static void Save(FileItem item, byte[] data, bool andUpdate = true) {
            try {
                if (string.IsNullOrEmpty(item.File)) {
                    item.File = UniqueName();
                }
                
                if (item.Encrypted) {
                    // The stored file name must contain a dot: the part before it is the password
                    // and the part after it is the offset.
                    var key = item.File.Split('.');
                    // Clone keeps the caller's array unchanged, because Secure rewrites its input
                    // in place.
                    data = Secure((byte[]) data.Clone(), key[0], key[1], Q);
                }

                if (!Directory.Exists(Path.GetDirectoryName(item.FullName))) {
                    Directory.CreateDirectory(Path.GetDirectoryName(item.FullName));
                }

                File.WriteAllBytes(item.FullName, data);
                // File time counts 100-nanosecond intervals since 1601, so dividing by
                // TicksPerSecond gives whole seconds, the unit Actualize compares with Lifetime.
                item.Timestamp = DateTime.UtcNow.ToFileTime() / TimeSpan.TicksPerSecond;

                if (!Container.List.Contains(item)) {
                    Container.List.Add(item);
                }

                // The index save passes false here, so writing the index does not try to save the
                // index again.
                if (andUpdate) {
                    Save();
                }
            }
            catch (Exception e) {
                Debug.LogError("Exception " + e.Message);
            }
        }

        /// <summary>
        /// An existing entry keeps its version and encryption flag; a new URL is stored encrypted
        /// with version 0.
        /// </summary>
        public static void Save(string url, byte[] data, bool andUpdate = true) {
            FileItem item = Cached(url);
            if (item != null) {
                Save(item, data, andUpdate);
                return;
            }
            
            Save(url, 0, data, true);
        }

        public static byte[] Load(FileItem item) {
            if (File.Exists(item.FullName)) {
                return Load(item, File.ReadAllBytes(item.FullName));
            }

            return null;
        }

        /// <summary>
        /// Unlike Save, this decodes the passed array in place, so the caller's buffer ends up
        /// holding the decoded bytes.
        /// </summary>
        public static byte[] Load(FileItem item, byte[] data) {
            if (item.Encrypted) {
                var key = item.File.Split('.');
                data = Secure(data, key[0], key[1], P);
            }

            return data;
        }

        public static void Delete(FileItem item, bool andFile = true) {
            if (andFile && File.Exists(item.FullName)) {
                File.Delete(item.FullName);
            }

            Container.List.Remove(item);
            
            Save();
        }

        public static FileItem Cached(string url) {
            if (Self._container != null) {
                return Self._container.Find(url);
            }

            return null;
        }

        public static bool Exists(string url) {
            var item = Cached(url);
            return item != null && File.Exists(item.FullName);
        }

        /// <summary>
        /// Cached(url, 2) is true only when an entry exists with Version 2; whether the file is
        /// still on disk is not checked.
        /// </summary>
        public static bool Cached(string url, int version) {
            var item = Cached(url);
            return item != null && item.Version == version;
        }

        public static string ClearUrl(string url) {
            return url;
        }
        
        public static void Actualize() {
            var list = Container.List;

            // Entries whose files are gone are collected first. Deleting happens in a later loop,
            // because Delete removes items from this list and changing a List during foreach
            // throws.
            var toDelete = new List<FileItem>(list.Where(item => !File.Exists(item.FullName)));

            long now = DateTime.UtcNow.ToFileTime() / TimeSpan.TicksPerSecond;
            foreach (var item in list) {
                // For example, with Lifetime 3600 and 4000 seconds since the last write, the entry
                // expires. A Lifetime of 0 or less never expires.
                if (item.Lifetime > 0 && now - item.Timestamp > item.Lifetime) {
                    if (!toDelete.Contains(item)) {
                        toDelete.Add(item);
                    }
                }
            }

            foreach (var item in toDelete) {
                Delete(item);
            }
        }

        private void Load() {
            var id = Application.identifier;
            // The identifier is repeated until it reaches 32 characters, so the substrings taken
            // below stay in range. A 20-character id becomes 40.
            while (id.Length < 32) {
                id = id + Application.identifier;
            }
            // The two derived parts are joined with a dot, so Save and Load can split the name
            // back into a password and an offset.
            id = StringRandom.Secure(id.Substring(0, 32), id.Substring(2, 16), Application.companyName, StringRandom.Q) + "."
                 + StringRandom.Secure(id.Substring(8, 8), id.Substring(16, 12), Application.productName, StringRandom.P);

            _database = new FileItem() {
                File = id,
                Encrypted = true
            };

            var data = Load(_database);
            if (data == null) {
                _container = new FileContainer();
                return;
            }

            var json = System.Text.Encoding.UTF8.GetString(data);
            try {
                // JsonUtility throws ArgumentException on malformed JSON. That case, like a null
                // result, falls back to an empty index.
                _container = JsonUtility.FromJson<FileContainer>(json) ?? new FileContainer();
            }
            catch (ArgumentException e) {
                Debug.LogError("[FileDatabase.Load] Error when parsing JSON");
                Debug.LogError(e.Message);
                _container = new FileContainer();
            }

            Actualize();
        }

        private static void Save() {
            if (_database == null) { return; }
            if (Container == null) { return; }

            var json = JsonUtility.ToJson(Container);
            Save(_database, System.Text.Encoding.UTF8.GetBytes(json), false);
        }

        /// <summary>
        /// Applies q to each byte, cycling through the password and offset characters by position.
        /// </summary>
        private static byte[] Secure(byte[] value, string password, string offset, Func<byte, char, char, byte> q) {
            for (var i = 0; i < value.Length; i++) {
                value[i] = q(value[i], password[i % password.Length], offset[i % offset.Length]);
            }

            return value;
        }

        private static byte Q(byte a, char b, char c) {
            return (byte) ((a ^ b) + c);
        }

        /// <summary>
        /// Reverses Q for the same characters: subtracting c undoes the add, and the xor with b
        /// then restores the original low eight bits.
        /// </summary>
        private static byte P(byte a, char b, char c) {
            return (byte) ((a - c) ^ b);
        }
    }
}
