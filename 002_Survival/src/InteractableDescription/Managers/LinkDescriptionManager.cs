/*
 * Handles link descriptions by reading a dotted name prefix and routing to one of three actions.
 * It either opens a matching station, fills a link popup with localized item text, or opens
 * crafting on the HUD. Show does nothing while the game is paused. The pause state is tracked
 * through the Pause signal that is subscribed in the constructor.
 */
using System;
using Acme.Gui.Signals;
using Acme.Helpers;
using Acme.Localization.Controllers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using Quests;
using Survival.Components;
using Survival.Signals;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;
namespace InteractableDescription.Managers
{
    public class LinkDescriptionManager : BaseDescriptionManager
    {
        private readonly LocalizationManager _localization;
        private readonly HudControlsManager _hudControlsManager;
        private readonly OpenStation _openStation;
        /// <summary>
        /// Set by OnPause whenever the Pause signal fires; while it is true, Show returns
        /// immediately.
        /// </summary>
        private bool _isPause;
        
        public LinkDescriptionManager(LocalizationManager localization, HudControlsManager controlsTransition,OpenStation openStation,Pause pause)
        {
            _localization = localization;
            _hudControlsManager = controlsTransition;
            _openStation = openStation;
            pause.Listen(OnPause);
        }

        public override ObjectDescriptionType Type => ObjectDescriptionType.Link;
        public override DescriptionType TypeDescription => DescriptionType.Link;

        public override void Show(BaseObjectDescription obj, BaseDescription description)
        {
            if (_isPause)
            {
                return;
            }
            // Splits the object name on dots; the first non-empty segment names what the link
            // shows, e.g. "Item.Axe" gives "Item" and the item "Axe". An empty name or one made
            // only of dots throws IndexOutOfRange.
            var data = obj.Name.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
            // Unknown prefixes fall through with no effect. "Station" and "Item" read data[1], so
            // a name holding only that prefix throws, whereas a bare "Craft" is accepted.
            switch (data[0])
            {
                case "Station":
                    ShowStationReciept(data[1]);
                    break;
                case "Item":
                    ShowItemDescription(data[1], obj, description);
                    break;
                case "Craft":
                    ShowItemInCraft(data);
                    break;
            }
        }
    
        /// <summary>
        /// Scans the active UIStationComponent objects in the scene and fires OpenStation for the
        /// first one whose Station equals the key. If none matches, nothing happens.
        /// </summary>
        private void ShowStationReciept(string data)
        {
            var stations = UnityEngine.Object.FindObjectsOfType<UIStationComponent>();
            foreach (var item in stations)
            {
                if (item.Station.Equals(data))
                {
                    _openStation.Fire(item);
                    return;
                }
            }
        }
    
        /// <summary>
        /// Looks up the "Name" and "Description" entries for the key and fills the LinkDescription
        /// view anchored at the object's transform. The object then gets the view's transform and
        /// its Draw method. The cast throws if the view is not a LinkDescription.
        /// </summary>
        private void ShowItemDescription(string key, BaseObjectDescription obj, BaseDescription description)
        {
            var title = _localization.Get(key, "Name");
            var text = _localization.Get(key, "Description");
            ((LinkDescription)description).Init(title, text,obj.transform);
            obj.Init(description.transform, description.Draw);
        }

        /// <summary>
        /// Before the tutorial is done, or for a bare "Craft", crafting opens with an empty cell
        /// name. For example, "Craft.Rope" after the tutorial passes "Rope".
        /// </summary>
        private void ShowItemInCraft(string[] data)
        {
            var cellName = string.Empty;
            if (EventQuestStarter.TutorialDone && data.Length!=1) 
            {
                cellName =  data[1];
            }
            _hudControlsManager.OnCrafting(cellName);
        }

        private void OnPause(bool onPause)
        {
            _isPause = onPause;
        }
    }
}
