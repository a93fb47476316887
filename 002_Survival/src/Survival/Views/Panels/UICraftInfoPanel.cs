/*
 * Shows the details of a selected craft recipe: icon, caption, description and a row of resource
 * widgets with counts. Below them it shows a craft button, an inventory button or a level-lock
 * panel. A successful craft plays a created animation. While the animation runs, _isAnim stops
 * SetInfo from replacing the "+1" text, and when it ends the refresh callback given to Listen is
 * invoked. Awake pairs each resource widget with its description component, which SetInfo relies
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Other.UISupport;
using Survival.Widgets.Craft;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using Things.Models;
using Acme.Helpers;
using Things.Enums;
using InteractableDescription.Views;
using Acme.Localization.Controllers;
using InteractableInterface.StandartView;
using Survival.Widgets.UI.Button;

namespace Survival.Views.Panels {
    public class UICraftInfoPanel : AbstractPanel
    {
        /// <summary>
        /// Data for one resource slot. Sprite and Background are sprite names passed to the widget,
        /// and Name feeds the description. Require and Total are handed to the widget as the needed
        /// and held amounts.
        /// </summary>
        public class Icon
        {
            public string Sprite;
            public string Background;
            public string Name;
            public int Total;
            public int Require;
        }
        
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Text _caption;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private UICraftResource[] _resources;
        [SerializeField]
        private UICraftButton _craftButton;
        [SerializeField]
        private InteractableComponent _interactable;

        [SerializeField]
        private GameObject _levelPanel;
        [SerializeField]
        private Text _level;
        
        [SerializeField]
        private Animator _createdAnim;
        [SerializeField]
        private Text _created;

        [SerializeField]
        private Text _toolExistLabel;

        [SerializeField]
        private UISimpleButton _inventoryButton;
        
        [Inject]
        private Items _db;
        [Inject]
        private LocalizationManager _localization;
        [Inject]
        private DiContainer _container;

        /// <summary>
        /// Filled once in Awake. SetInfo looks widgets up here, so every widget it sets must
        /// already have been in _resources when Awake ran.
        /// </summary>
        protected Dictionary<UICraftResource, ItemObjectFindDescription> _descriptions = new Dictionary<UICraftResource, ItemObjectFindDescription>();
        
        private System.Func<bool> _onCraft;
        private System.Action _onRefresh;
        private System.Action _onCraftStart;
        
        /// <summary>
        /// Set only while WaitForEndOfAnim is waiting; Unlisten also clears it.
        /// </summary>
        private bool _isAnim;
        
        private void Awake()
        {
            foreach (var resource in _resources)
            {
                _descriptions[resource] = resource.gameObject.GetComponent<ItemObjectFindDescription>();
            }
        }

        public void Listen(System.Action onCraftStart, System.Func<bool> onCraft, System.Action onInventory, System.Action onRefresh)
        {
            _onCraftStart = onCraftStart;
            _onCraft = onCraft;
            _craftButton.Listen(_onCraftStart, OnCraft);
            _inventoryButton.Listen(onInventory);
            _onRefresh = onRefresh;
        }

        public override void Unlisten()
        {
            _craftButton.Unlisten();
            _inventoryButton.Unlisten();
            _onCraft = null;
            // The refresh callback runs once more on unlisten and is then dropped.
            _onRefresh.Invoke();
            _onRefresh = null;
            _isAnim = false;
        }

        public void SetLabel(bool cond)
        {
            _toolExistLabel.gameObject.SetActive(cond);
        }
        
        private void OnCraft()
        {
            // Presses are ignored while the button's own animation is playing, and a false result
            // from the craft callback skips the created animation.
            if (_craftButton.Playing)
            {
                return;
            }
            if (!_onCraft())
            {
                return;
            }
            _createdAnim.SetTrigger("Action");
            // StartCoroutine fails on an inactive object, so the wait and its refresh are skipped
            // when the panel is hidden.
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(WaitForEndOfAnim());
            }
        }

        private IEnumerator WaitForEndOfAnim()
        {
            _isAnim = true;
            // The wait length is the duration of layer 0's current state at the moment the
            // coroutine starts.
            yield return new WaitForSeconds(_createdAnim.GetCurrentAnimatorStateInfo(0).length);
            _isAnim = false;
            _onRefresh();
        }

        public void SetLevel(int level)
        {
            _craftButton.Deactivate();
            GameObjectHelpers.Activate(_levelPanel);
            _inventoryButton.Deactivate();

            // The localized Crafting/Level string serves as a format template, with the level as
            // its first argument.
            _level.text = string.Format(_localization.Get("Crafting", "Level", false), level);
        }

        public void SetInventoryButton()
        {
            _craftButton.Deactivate();
            GameObjectHelpers.Deactivate(_levelPanel);
            _inventoryButton.Activate();
        }

        public void SetCraft(bool active)
        {
            // The button's final state follows active, and the interactable component is enabled
            // only when crafting is possible.
            _craftButton.Activate();
            GameObjectHelpers.Deactivate(_levelPanel);
            _inventoryButton.Deactivate();
            if (active)
            {
                _craftButton.Activate();
            }
            else
            {
                _craftButton.Deactivate();
            }
            _interactable.enabled = active;
        }
        
        public void SetInfo(string header, string description, string icon, Icon[] resources)
        {
            if (!_isAnim)
            {
                // A header of "Axe" gives "+1 Axe". This is skipped during the animation, so the
                // text keeps naming the item just crafted.
                SetCreated("+1 " + header);
            }

            _caption.text = header;
            _description.text = description;

            UISupport.SetSprite(_icon, icon);

            // i counts only non-null widgets, so the resources are packed: with widgets [A, null,
            // B], A gets resources[0] and B gets resources[1]. resources must be at least as long
            // as the number of non-null widgets, and a null element shows an empty slot.
            var i = 0;
            for (int j = 0; j < _resources.Length; j++)
            {
                if (_resources[j] == null)
                {
                    // A missing widget slot has nothing to show.
                    continue;
                }
                else
                {
                    var res = resources[i];
                    if (res != null)
                    {
                        _resources[j].Set(res.Sprite, res.Background, res.Require, res.Total);
                        _descriptions[_resources[j]].SetItem(res.Name, res.Sprite);
                    }
                    else
                    {
                        _resources[j].ShowEmpty();
                        _descriptions[_resources[j]].SetItem(null);
                    }
                    i++;
                }
            }
        }

        public void SetCreated(string text)
        {
            _created.text = text;
        }
        
        public void Deselect()
        {
            // Only the visuals are reset; each description keeps its last item.
            _icon.enabled = false;
            _caption.text = string.Empty;
            _description.text = string.Empty;

            foreach (var item in _resources)
            {
                item.ShowEmpty();
            }
        }
    }
}
