/*
 * Intersects the ray through the screen center with a horizontal plane at a snapped floor or
 * ceiling height.
 */
using UnityEngine;

namespace Construct.Model
{
    public class HorizontalPlane
    {
        private readonly Coordinates _coordinates;
        private readonly Camera _camera;

        public HorizontalPlane(Coordinates coordinates)
        {
            _coordinates = coordinates;
            _camera = Camera.main;
        }

        public bool Cast(Vector3 position, Quaternion rotation, out Vector3 hit)
        {
            // A pitch of 180 or more means the view tilts upward, which puts the plane at the
            // ceiling. b and c give the normal Cross(forward, right) = (0, 1, 0).
            Vector3 a = rotation.eulerAngles.x >= 180 ? _coordinates.Ceil(position) : _coordinates.Floor(position);
            Vector3 b = a + Vector3.forward;
            Vector3 c = a + Vector3.right;
            Ray ray = _camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
            Vector3 normalized = Vector3.Normalize(Vector3.Cross(b - a, c - a));
            if (Raycast(normalized, -Vector3.Dot(normalized, a), ray,
                out float enter))
            {
                hit = ray.GetPoint(enter);
                return true;
            }

            hit = new Vector3();
            return false;
        }

        private bool Raycast(Vector3 normal, float distance, Ray ray, out float enter)
        {
            float dotDirectAndNormal = Vector3.Dot(ray.direction, normal);
            // Solves n·p + distance = 0 along the ray. With plane height 2, origin y 5 and
            // direction y -0.5, enter = -3 / -0.5 = 6. Parallel rays and hits behind the origin
            // return false.
            float originDistance = -Vector3.Dot(ray.origin, normal) - distance;
            if (Mathf.Approximately(dotDirectAndNormal, 0.0f))
            {
                enter = 0.0f;
                return false;
            }

            enter = originDistance / dotDirectAndNormal;
            return enter > 0.0f;
        }
    }
}
