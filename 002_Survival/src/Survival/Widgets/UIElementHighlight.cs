using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// Element drawn in its highlight colour when its action applies, else in its default one.
    /// </summary>
    public class UIElementHighlight : MonoBehaviour
    {
        [SerializeField] private Graphic _graphic;
        [SerializeField] private Color _highlight = Color.white;
        [SerializeField] private Color _default = Color.gray;

        public void SetHighlight()
        {
            Set(_highlight);
        }

        public void SetDefault()
        {
            Set(_default);
        }

        private void Set(Color color)
        {
            var graphic = _graphic != null ? _graphic : GetComponent<Graphic>();
            if (graphic != null)
            {
                graphic.color = color;
            }
        }
    }
}
