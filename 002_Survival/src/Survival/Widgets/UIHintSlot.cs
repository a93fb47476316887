using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// Hint showing an item and how many of it there are.
    /// </summary>
    public class UIHintSlot : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _count;

        public void Show(int count, string icon)
        {
            _icon.SetSprite(icon);
            _count.text = count.ToString();
            gameObject.SetActive(true);
        }
    }
}
