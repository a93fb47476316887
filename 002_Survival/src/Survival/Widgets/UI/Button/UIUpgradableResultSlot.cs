using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Slot showing an item with its amount: an ingredient, a result, a prize or a trophy.
    /// </summary>
    public class UIUpgradableResultSlot : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Text _amount;
        [SerializeField] private Color _enough = Color.white;
        [SerializeField] private Color _notEnough = Color.red;

        public Item Item { get; private set; }

        /// <summary>
        /// A count of 0 hides the amount. With current at 0 or above the amount reads
        /// "current/count", red while current is below count (ingredients). background puts the
        /// item's own background under it.
        /// </summary>
        public void Set(Item item, int count, bool background = false, int current = -1)
        {
            Item = item;
            _icon.SetSprite(item.Icon);
            if (background)
            {
                _background.SetSprite(item.BackgroundIcon);
            }

            if (_amount == null)
            {
                return;
            }

            if (current >= 0)
            {
                _amount.text = current + "/" + count;
                _amount.color = current < count ? _notEnough : _enough;
                _amount.gameObject.SetActive(true);
                return;
            }

            _amount.text = count.ToString();
            _amount.color = _enough;
            _amount.gameObject.SetActive(count > 0);
        }
    }
}
