/*
 * Moves the object endlessly around the _points loop with DOTween. Each move's completion starts
 * the next one, wrapping back to the first point.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other {
    public class SharkFun : MonoBehaviour {
        [SerializeField]
        private Transform[] _points;

        private int _currentPoint = -1;

        private void Start() {
            MoveShark();
        }

        private void MoveShark() {
            _currentPoint++;
            if (_currentPoint >= _points.Length) {
                _currentPoint = 0;
            }

            float distanceBetweenPoints = (_points[_currentPoint].position - transform.position).magnitude;

            transform.DOLookAt(_points[_currentPoint].position, .8f);
            // Duration is distance / 35, a steady 35 units per second, so 70 units take 2 seconds.
            transform.DOMove(_points[_currentPoint].position, distanceBetweenPoints / 35).SetEase(Ease.Linear).OnComplete(MoveShark);
        }
    }
}
