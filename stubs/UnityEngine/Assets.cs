// Stand-in for the Unity engine's asset classes and loading (TextAsset, TextMesh, Resources, serialization callbacks, timeline assets), written for this project. Resources finds what StandIn.RegisterResource registered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }

    public class TextAsset : Object
    {
        [SerializeField]
        private byte[] m_Bytes = new byte[0];

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text) => m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);

        // Stand-in only: a binary asset.
        public TextAsset(byte[] bytes) => m_Bytes = bytes ?? new byte[0];

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes => m_Bytes;

        public override string ToString() => text;
    }

    public sealed class TextMesh : Component
    {
        [SerializeField]
        private string m_Text = string.Empty;

        public string text { get => m_Text; set => m_Text = value ?? string.Empty; }

        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public static class Resources
    {
        private static IEnumerable<KeyValuePair<string, Object>> Live => StandIn.Resources.Where(p => p.Value != null);

        private static Object Convert(Object asset, Type type)
        {
            if (asset == null || type == null || type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        private static Object Find(string path, Type type)
        {
            string key = StandIn.Normalize(path);
            Object asset;
            // A path given with its extension matches here if it was registered that way, whereas
            // Unity's Resources.Load expects paths without an extension.
            if (StandIn.Resources.TryGetValue(key, out asset))
            {
                Object converted = Convert(asset, type);
                if (converted != null)
                {
                    return converted;
                }
            }
            // Registered with an extension, asked for without one, as asset paths are.
            foreach (KeyValuePair<string, Object> p in Live)
            {
                int dot = p.Key.LastIndexOf('.');
                if (dot > p.Key.LastIndexOf('/') && string.Equals(p.Key.Substring(0, dot), key, StringComparison.OrdinalIgnoreCase))
                {
                    Object converted = Convert(p.Value, type);
                    if (converted != null)
                    {
                        return converted;
                    }
                }
            }
            return null;
        }

        public static Object Load(string path) => Find(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance) => Find(path, systemTypeInstance);

        public static T Load<T>(string path) where T : Object
        {
            return (T)Find(path, typeof(T));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unlike Unity, where this unloads unused assets over later frames, nothing is
            // unloaded here and the returned operation is already done.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}

namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        [SerializeField]
        private double m_Duration;

        public virtual double duration => m_Duration;

        // Stand-in only: assets carry no clips, so their length is set directly.
        public void SetDuration(double seconds) => m_Duration = seconds;
    }
}

namespace UnityEngine.Timeline
{
    public class TimelineAsset : Playables.PlayableAsset
    {
    }
}
