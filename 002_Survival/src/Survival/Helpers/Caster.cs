/*
 * Finds a component of type T on whatever the main camera sees through the screen centre, using
 * physics casts limited by distance and layer mask. The centre point is computed once, when the
 * Caster is constructed.
 */
using UnityEngine;

namespace Survival.Helpers {
    public class Caster {
        private readonly Camera _camera;
        private Vector3 _screenCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);

        public Caster() {
            _camera = Camera.main;
        }

        public T SphereCast<T>(float distance, LayerMask mask) where T : Object {
            var ray = _camera.ScreenPointToRay(_screenCenter);

            // A thin ray over the full distance is tried first. Only if it misses does a sphere of
            // radius 0.5 sweep half that distance, so nearby objects slightly off centre still
            // count.
            if (Physics.Raycast(ray, out var hit, distance, mask) || Physics.SphereCast(ray, 0.5f, out hit, 
                    distance * 0.5f, mask)) {
                return hit.collider.GetComponent<T>();
            }

            return default;
        }

        public T Cast<T>(float distance, LayerMask mask) where T : Object {
            if (Physics.Raycast(_camera.ScreenPointToRay(_screenCenter), out var hit, distance, mask)) {
                return hit.collider.GetComponent<T>();
            }

            return default;
        }
    }
}
