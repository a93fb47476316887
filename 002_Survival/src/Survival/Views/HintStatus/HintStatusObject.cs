/*
 * Holds the hint box for one direction: it fills the header and body text and fits the box height
 * to the laid-out text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.HintStatus
{
    public class HintStatusObject : MonoBehaviour
    {
        [SerializeField] private RectTransform _box;
        [SerializeField] private Text _header, _text;
        [SerializeField] private RectTransform _textRect;

        public void SetTexts(string header, string text)
        {
            _header.text = header;
            _text.text = text;
        }

        public void Resize()
        {
            var size = _box.rect.size;
            // Width is kept and height becomes the text height minus its anchored y plus
            // offsetMin.x as padding, e.g. 80 - (-20) + 10 = 110.
            var height = _textRect.rect.height - _textRect.anchoredPosition.y;
            size = new Vector2(size.x,  height + _textRect.offsetMin.x);
            _box.sizeDelta = size;
        }

        public Animator GetAnimator()
        {
            return GetComponent<Animator>();
        }
    }
}
