using UnityEngine;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Button with a selection frame that draws the eye to it.
    /// </summary>
    public class UISelectorButton : UISimpleButton
    {
        [SerializeField] private GameObject _select;

        public void ShowSelect(bool select)
        {
            if (_select != null)
            {
                _select.SetActive(select);
            }
        }
    }
}
