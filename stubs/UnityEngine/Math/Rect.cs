// Stand-in for the Unity engine's Rect, Bounds, Ray, LayerMask and AnimationCurve (real maths), written for this project.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        [SerializeField]
        private float m_XMin;
        [SerializeField]
        private float m_YMin;
        [SerializeField]
        private float m_Width;
        [SerializeField]
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);
        public float x { get => m_XMin; set => m_XMin = value; }
        public float y { get => m_YMin; set => m_YMin = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public Vector2 position { get => new Vector2(m_XMin, m_YMin); set => (m_XMin, m_YMin) = (value.x, value.y); }
        public Vector2 size { get => new Vector2(m_Width, m_Height); set => (m_Width, m_Height) = (value.x, value.y); }
        public Vector2 center => new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f);
        public Vector2 min => new Vector2(xMin, yMin);
        public Vector2 max => new Vector2(xMax, yMax);
        /// <summary>
        /// These four return the smaller or larger edge, so a negative width or height still gives
        /// xMin &lt;= xMax. In Unity, xMin and yMin are the stored x and y, and xMax and yMax are x
        /// + width and y + height. Example: x = 10 and width = -4 give xMin 6 and xMax 10 here, but
        /// 10 and 6 in Unity. Contains and Overlaps read these values, so they can report a point
        /// inside such a rectangle here where Unity reports none.
        /// </summary>
        public float xMin => Mathf.Min(m_XMin, m_XMin + m_Width);
        public float yMin => Mathf.Min(m_YMin, m_YMin + m_Height);
        public float xMax => Mathf.Max(m_XMin, m_XMin + m_Width);
        public float yMax => Mathf.Max(m_YMin, m_YMin + m_Height);

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        public bool Contains(Vector3 point) => Contains((Vector2)point);
        public bool Overlaps(Rect other) => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;

        public static bool operator ==(Rect a, Rect b) => a.Equals(b);
        public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
        public bool Equals(Rect o) => m_XMin.Equals(o.m_XMin) && m_YMin.Equals(o.m_YMin) && m_Width.Equals(o.m_Width) && m_Height.Equals(o.m_Height);
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(m_XMin, m_YMin, m_Width, m_Height);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }

    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Extents * 2f; set => m_Extents = value * 0.5f; }
        public Vector3 extents { get => m_Extents; set => m_Extents = value; }
        public Vector3 min => m_Center - m_Extents;
        public Vector3 max => m_Center + m_Extents;

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public void Expand(float amount) => m_Extents += Vector3.one * (amount * 0.5f);
        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        public Vector3 ClosestPoint(Vector3 point) => Vector3.Max(min, Vector3.Min(max, point));
        public bool Contains(Vector3 point) => ClosestPoint(point) == point;

        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        public static bool operator ==(Bounds a, Bounds b) => a.m_Center == b.m_Center && a.m_Extents == b.m_Extents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);
        public bool Equals(Bounds other) => m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents);
        public override bool Equals(object other) => other is Bounds b && Equals(b);
        public override int GetHashCode() => HashCode.Combine(m_Center, m_Extents);
        public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extents;
    }

    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }

        public Vector3 GetPoint(float distance) => origin + _direction * distance;
        public override string ToString() => "Origin: " + origin + ", Dir: " + _direction;
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField]
        private int m_Mask;

        // The project's layers that its code names by number hold their places, as its tag manager lists them:
        // enemies 10 and the raft's floor 18 (a commando walking over it ignores both), stations 19 and
        // high structures 25 (Builder).
        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, "Enemy", null, null, null, null, null, null, null, "Foundation", "Station", null, null, null, null, null, "HighStructure", null, null, null, null, null, null };

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        // A name not yet known takes the next free user layer (8..31), as a project's tag manager would list it.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (_names)
            {
                int index = Array.IndexOf(_names, layerName);
                // Unity's NameToLayer returns -1 for a name the project does not define. Here an
                // unknown name is written into the shared table and keeps its number for the rest
                // of the process. The method returns -1 only for a null or empty name, or once
                // slots 8..31 have no null left.
                if (index < 0)
                {
                    index = Array.IndexOf(_names, null, 8);
                    if (index >= 0)
                    {
                        _names[index] = layerName;
                    }
                }
                return index;
            }
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? _names[layer] ?? string.Empty : string.Empty;

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                // Because NameToLayer assigns a layer to an unknown name, every such name sets a
                // bit in the mask here, whereas Unity leaves the bits of undefined names unset.
                int layer = NameToLayer(n);
                mask |= layer >= 0 ? 1 << layer : 0;
            }
            return mask;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent = 0f, float outTangent = 0f)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // Evaluated as a cubic Hermite curve through its keys, held constant outside them.
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys.AddRange(keys);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys { get => m_Keys.ToArray(); set => m_Keys = new List<Keyframe>(value); }
        public int length => m_Keys.Count;

        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (int i = 1; i < m_Keys.Count; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                float dt = b.time - a.time;
                if (time <= b.time)
                {
                    if (dt <= 0f)
                    {
                        return b.value;
                    }
                    float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                    return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                        + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
                }
            }
            return m_Keys[m_Keys.Count - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }
    }
}
