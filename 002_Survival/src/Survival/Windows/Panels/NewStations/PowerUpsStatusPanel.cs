/*
 * Extends the level/bonus panel with the same icon on both sides, a set of video markers, and
 * optional before/after texts. This Initialize overload has a different parameter list from the
 * base one, so callers pick which one runs by the arguments they pass.
 */
using Acme.Helpers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations
{
    public class PowerUpsStatusPanel : PowerUpsNetPanel
    {
        [SerializeField] private Image _imageBefore;
        [SerializeField] private Image _imageAfter;
        [SerializeField] private Text _textBefore;
        [SerializeField] private Text _textAfter;
        
        [SerializeField] private Image[] _forVideo;

        public void Initialize(
            string icon,
            bool forVideo,
            string textBefore = "",
            string textAfter = ""
        )
        {
            _imageBefore.SetSprite(icon);
            _imageAfter.SetSprite(icon);

	        // Each marker image is shown or hidden according to forVideo. Both text widths are set
	        // to 28 when forVideo is true and 100 otherwise, keeping their heights. If `_forVideo`
	        // is empty, the widths are left unchanged.
	        foreach (var image in _forVideo)
	        {
		        image.gameObject.SetActive(forVideo);
		        RectTransform rect = _textBefore.GetComponent<RectTransform>();
		        rect.sizeDelta = forVideo ? new Vector2(28,rect.sizeDelta.y) : new Vector2(100,rect.sizeDelta.y);
		        rect = _textAfter.GetComponent<RectTransform>();
		        rect.sizeDelta = forVideo ? new Vector2(28,rect.sizeDelta.y) : new Vector2(100,rect.sizeDelta.y);
	        }

            // Only textBefore decides visibility. When it is empty, both texts are hidden, even if
            // textAfter is not empty.
            if (textBefore.Equals(string.Empty))
            {
                _textBefore.Deactivate();
                _textAfter.Deactivate();
            }
            else
            {
                _textBefore.Activate();
                _textAfter.Activate();
                _textBefore.text = textBefore;
                _textAfter.text = textAfter;
            }

        }
    }
}
