/*
 * Places this object's RectTransform on one edge of a parent rect according to an orientation;
 * ticking the refresh flag in the Inspector reruns the placement once, because Update clears the
 * flag before calling Show.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class Arrow : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _parent;

        [SerializeField]
        private Orientation _orientation;

        [SerializeField]
        private bool _refresh;
        
        void Update()
        {
            if(!_refresh) return;
            _refresh = false;
            Show();
        }

        public void Show()
        {
            if(_parent==null) return;
            // With Right, dir.x is -1, so a parent 200 wide puts the arrow 100 units right of the
            // parent's pivot (its right edge when the pivot is centred); Left, Up and Down give
            // the left, top and bottom edges, and any other value gives 0 on both axes.
            var dir = new Vector3(_orientation==Orientation.Right?-1:(_orientation==Orientation.Left?1:0),
                _orientation==Orientation.Up?-1:(_orientation==Orientation.Down?1:0),0);
            GetComponent<RectTransform>().position = _parent.position - new Vector3(_parent.sizeDelta.x*.5f*dir.x, _parent.sizeDelta.y*.5f*dir.y, 0);
        }
    }
}
