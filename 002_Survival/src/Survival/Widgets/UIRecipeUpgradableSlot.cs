using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// Recipe entry of a station: locked until unlocked, with a premium mark on premium recipes;
    /// a premium recipe stays locked for players without the subscription.
    /// </summary>
    public class UIRecipeUpgradableSlot : UIRecipeSlot
    {
        [SerializeField] private GameObject _lock;
        [SerializeField] private GameObject _premium;
        [SerializeField] private Image _background;

        public void Set(string title, string icon, bool unlocked, bool premium, bool premiumPlayer, Item result)
        {
            Set(title, icon);
            SetActive(_lock, !unlocked || premium && !premiumPlayer);
            SetActive(_premium, premium);
            if (result != null)
            {
                _background.SetSprite(result.BackgroundIcon);
            }
        }
    }
}
