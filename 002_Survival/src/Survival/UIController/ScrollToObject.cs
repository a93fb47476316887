/*
 * Scrolls a grid inside a scroll view so a given item index comes into view. CalculateRect
 * derives, from the grid's cell size plus spacing, how many rows fit in the view and in the
 * content and how many items fit per row; MoveToObject starts a coroutine that turns the index
 * into a target scrollbar value, and Update eases the scrollbar toward it at _speed per second
 * until it arrives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.UIController
{
    public class ScrollToObject : MonoBehaviour
    {
        [Range(1, 10)] [SerializeField] private float _speed;
        [SerializeField] private Scrollbar _scrollbar;
        [SerializeField] private RectTransform _rectView;
        [SerializeField] private RectTransform _rectContent;
        [SerializeField] private GridLayoutGroup _grid;
        private Image _selected;
        private float _linesInViewRect;
        private float _countElementInLine;
        private float _linesCount;
        private float _linesHalf;
        private int _position;        
        private float _scrollposition;
        private bool _move;
        private float _oldScrollPosition;
        
        private void Start()
        {
            CalculateRect();
        }

        private void CalculateRect()
        {
            if(_grid == null)
            {
                var _parent = gameObject;
                var path = string.Empty;
                
                do
                {
                    path = _parent.name + "." + path;
                    _parent = _parent.transform.parent.gameObject;
                }
                while( _parent.transform.parent != null);
                
                Debug.LogErrorFormat("[{0}] on {1} GridLayoutGroup is null", GetType(), path);
                return;
            }
            
            // Row pitch and column pitch include spacing, so the counts below are fractional
            // floats.
            var _lineHeight = _grid.cellSize + _grid.spacing;
            _linesInViewRect = _rectView.rect.height / _lineHeight.y;
            _linesCount = _rectContent.rect.height / _lineHeight.y;
            _countElementInLine = _rectView.rect.width / _lineHeight.x;
        }
        
        public void MoveToObject(int position)
        {
           _position = position;
           StartCoroutine(Move());
        }
        
        IEnumerator Move()
        {
            // Waits one frame before measuring the rects and reading the scrollbar.
            yield return 0;
            
            _oldScrollPosition = _scrollbar.value;
            CalculateRect();
            // Example: 400-high view, 2000-high content, 100 row pitch and 5 per row give 4 view
            // rows and 20 rows; position 25 gives row 5, ratio 0.25, delta 0.1, adjusted ratio 0.2
            // and target 0.8.
            var element = Mathf.Round(_position / _countElementInLine);
            var delta = _linesInViewRect / (_linesCount * 2);
            
            float ratio = element / _linesCount;
            ratio = ratio <= 0.5f ? ratio - delta * (0.5f - ratio) * 2 : ratio + delta * (ratio - 0.5f) * 2;
            // Ratios are pushed away from the middle by up to delta, then clamped to 0..1 and
            // inverted as 1 minus the ratio.
            var scrollPosition = (1 - Mathf.Clamp(ratio, 0, 1));
            _scrollposition = scrollPosition;
            _move = true;
        }
        
        private void Update()
        {
            if(_move)
            {
                // MoveTowards lands exactly on the target, so this equality ends the motion.
                if(_oldScrollPosition == _scrollposition)
                {
                    _move = false;
                    return;
                }
               
                _scrollbar.value = Mathf.MoveTowards(_scrollbar.value, _scrollposition,_speed * Time.deltaTime);
                _oldScrollPosition = _scrollbar.value;
            }
        }
        
        private void SelectElement(int position)
        {
            if (_selected != null)
            {
                _selected.color = Color.white;
            }

            Transform select = _rectContent.GetChild(position - 1);
            _selected = select.GetComponent<Image>();
            _selected.color = Color.blue;
        }
    }
}
