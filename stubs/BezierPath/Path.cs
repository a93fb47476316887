// Stands in for the bezier path helper (Helpers.Bezier.Path): a chain of cubic segments in 2D.
using System.Collections.Generic;
using UnityEngine;

namespace Helpers.Bezier
{
    [System.Serializable]
    public class Path
    {
        /// <summary>Anchor, control, control, anchor, control, control, anchor, ...</summary>
        [SerializeField] private List<Vector2> _points = new List<Vector2>();

        public Path(Vector2 centre)
        {
            _points.Add(centre + Vector2.left);
            _points.Add(centre + (Vector2.left + Vector2.up) * 0.5f);
            _points.Add(centre + (Vector2.right + Vector2.down) * 0.5f);
            _points.Add(centre + Vector2.right);
        }

        public int NumSegments => (_points.Count - 1) / 3;

        public Vector2 this[int i] => _points[i];

        /// <summary>Appends a segment ending at anchor, its controls mirroring the last one.</summary>
        public void AddSegment(Vector2 anchor)
        {
            var last = _points[_points.Count - 1];
            _points.Add(last * 2 - _points[_points.Count - 2]);
            _points.Add((_points[_points.Count - 1] + anchor) * 0.5f);
            _points.Add(anchor);
        }

        /// <summary>
        /// Points along the path about spacing apart, from its start to its end; resolution sets
        /// how finely each segment is sampled.
        /// </summary>
        public List<Vector2> CalculateEvenlySpacedPoints(float spacing, float resolution = 1)
        {
            var result = new List<Vector2> {_points[0]};
            var previous = _points[0];
            var sinceLast = 0f;
            for (int s = 0; s < NumSegments; s++)
            {
                var p0 = _points[s * 3];
                var p1 = _points[s * 3 + 1];
                var p2 = _points[s * 3 + 2];
                var p3 = _points[s * 3 + 3];
                var length = Vector2.Distance(p0, p1) + Vector2.Distance(p1, p2) + Vector2.Distance(p2, p3);
                var divisions = Mathf.CeilToInt(length * resolution * 10);
                for (int d = 1; d <= divisions; d++)
                {
                    var point = Cubic(p0, p1, p2, p3, d / (float) divisions);
                    sinceLast += Vector2.Distance(previous, point);
                    while (spacing > 0 && sinceLast >= spacing)
                    {
                        var over = sinceLast - spacing;
                        var placed = point + (previous - point).normalized * over;
                        result.Add(placed);
                        sinceLast = over;
                        previous = placed;
                    }

                    previous = point;
                }
            }

            return result;
        }

        private static Vector2 Cubic(Vector2 a, Vector2 b, Vector2 c, Vector2 d, float t)
        {
            var u = 1 - t;
            return u * u * u * a + 3 * u * u * t * b + 3 * u * t * t * c + t * t * t * d;
        }
    }
}
