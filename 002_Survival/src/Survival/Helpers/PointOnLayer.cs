/*
 * Finds ground points by casting a ray straight down against a layer. The overloads accept a layer
 * name or mask, and x/z coordinates or a full starting point. RandomInCircle repeatedly picks
 * random spots in a ring around a centre until a downward cast hits, and returns the centre if
 * none does.
 */
using System;
using Debug = UnityEngine.Debug;
using UnityEngine;

namespace Survival.Helpers {
    public static class PointOnLayer {
        public static Vector3? Get(float x, float z, int maxHeight, string layer) {
            return Get(new Vector3(x, maxHeight, z), layer);
        }

        public static Vector3? Get(float x, float z, int maxHeight, int layer) {
            return Get(new Vector3(x, maxHeight, z), layer);
        }

        public static Vector3? Get(Vector3 point, string layer) {
            var layerMask = LayerMask.GetMask(layer);
            return Get(point, layerMask);
        }

        public static Vector3? Get(Vector3 point, int layerMask) {
            // A mask of 0 means the layer name was not found, so no ray is cast.
            if (layerMask == 0) {
                Debug.LogError($"Can't find layer = '{LayerMask.LayerToName(layerMask)}'");
                return null;
            }

            // The ray length is twice the start height: starting at y = 100, it can find surfaces
            // from 100 down to -100.
            if (Physics.Raycast(point, Vector3.down, out var hit, point.y * 2, layerMask)) {
                return hit.point;
            }

            return null;
        }

        public static Vector3 RandomInCircle(int layerMask,
            Vector3 centr, float radius,
            float ignoreRadius = 0, int tryCount = 10,
            int maxHeight = 100) {
            // The generator is reseeded from the real time on every call, so successive calls do
            // not repeat the same points.
            UnityEngine.Random.InitState(Time.realtimeSinceStartup.GetHashCode());
            var i = 0;
            string debug = String.Empty;

            // Because the test is i <= tryCount, the default of 10 gives 11 attempts.
            while (i <= tryCount) {
                var v = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(ignoreRadius, radius);
                // The centre is rounded to whole numbers before the offset is added. For example,
                // centre (10.6, 5, -3.2) with maxHeight 100 casts from (v.x + 11, 105, v.y - 3).
                var point = Get(v.x + Convert.ToInt32(centr.x), v.y + Convert.ToInt32(centr.z),
                    maxHeight + Convert.ToInt32(centr.y),
                    layerMask);
                i++;
                debug += $"\n{v}";

                if (point.HasValue) {
                    return point.Value;
                }
            }

            Debug.LogErrorFormat("Can't generate point around {0} for {1} attempts. Return centr.{2}",
                centr.ToString(), tryCount, debug);
            // When every attempt misses, the unrounded centre is returned, not null.
            return centr;
        }

        public static Vector3 RandomInCircle(string layer,
            Vector3 centr, float radius,
            float ignoreRadius = 0, int tryCount = 10,
            int maxHeight = 100) {
            return RandomInCircle(LayerMask.GetMask(layer), centr, radius, ignoreRadius, tryCount, maxHeight);
        }
    }
}
