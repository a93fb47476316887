/*
 * Draws a path as a row of sprites. Paint puts a new SpriteRenderer object under Parrent at each
 * evenly spaced point of Path, and Clear destroys Parrent's children.
 */
using System.Collections.Generic;
using Helpers.Bezier;
using Other.SmallGames.PathGame;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other {
    public class PathBuilder : PathCreator {
        [Header("Paint settings")]
        public float Spacing = 0.1f;
        public float Size = 1f;
        public float Resolution = 1f;

        public Sprite Image;
        public Transform Parrent;

        public override void Paint() {
            List<Vector2> points = Path.CalculateEvenlySpacedPoints(Spacing, Resolution);

            foreach (Vector2 point in points) {
                GameObject obj = new GameObject("Point", typeof(SpriteRenderer));

                obj.transform.SetParent(Parrent);

                SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
                sr.sprite = Image;

                // Position is set in world space after parenting, so Parrent's transform doesn't
                // shift the points, while scale stays relative to Parrent.
                obj.transform.position = point;
                obj.transform.localScale = Vector3.one * Size;
            }
        }

        public override void Clear() {
            int count = Parrent.childCount;
            // Always takes child 0, because DestroyImmediate removes it at once and the next child
            // moves into index 0. The count is read before the loop starts.
            for (int i = 0; i < count; i++) {
                DestroyImmediate(Parrent.GetChild(0).gameObject);
            }
        }
    }
}
