using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.ModernShop.Other
{
    /// <summary>
    /// Red mark on the shop button with the number of marked offers; hidden at 0.
    /// </summary>
    public class RedMarkerShop : MonoBehaviour
    {
        [SerializeField] private Text _count;

        public void Show(int marked)
        {
            gameObject.SetActive(marked > 0);
            if (_count != null)
                _count.text = marked.ToString();
        }
    }
}
