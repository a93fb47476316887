/*
 * Water/food shortage popup view. Each setter fills the localized description and button label,
 * and returns the name of the station the button should open.
 */
using Survival.Views.UIView;
using UnityEngine;
using Acme.Localization.Components;

namespace Survival.Islands.View.Windows.View
{
    public class NeedWaterFoodWindow : UIPopupWindow1Button
    {
        [SerializeField] private TextLocalization _description;       
        [SerializeField] private TextLocalization _button;

        /// <summary>
        /// The button label is that station's own "Name" entry.
        /// </summary>
        public string SetNeedWater()
        {
            string addressWindow = "RainCatcher";
            _description.Set("IslandWindow.Cost", "Water");
            _button.Set(addressWindow, "Name");
            return addressWindow;
        }
        
        /// <summary>
        /// The button label comes from the "Net" entry in the "IslandWindow.Cost" table, not from
        /// the station's own entry.
        /// </summary>
        public string SetNeedFood()
        {
            string addressWindow = "FishNet";
            _description.Set("IslandWindow.Cost", "Food");
            _button.Set("IslandWindow.Cost", "Net");
            return addressWindow;
        }
    }
}
