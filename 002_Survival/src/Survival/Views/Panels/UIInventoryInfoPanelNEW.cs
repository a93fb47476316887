/*
 * Shows the player side of the inventory: name, a health slider with a "health/max" label, an
 * equipment column and a belt column of drag cells, and the backpack and naming buttons.
 * SetEquipment and SetBelt bind the storages, Listen attaches callbacks and Refresh redraws both
 * columns. Hint components are added to individual cells on request and then filled by the Zenject
 * container.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using Survival.Views.HintStatus;
using Survival.Widgets;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.UI.Button;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIInventoryInfoPanelNEW : AbstractPanel
    {
        [SerializeField] private Text _playerName;
        [SerializeField] private Slider _health;
        [SerializeField] private Text _healthAmount;
        [SerializeField] private UISimpleButton _backpack;

        [SerializeField] private UISimpleButton _change;
        [SerializeField] private UISimpleButton _nameButton;
        [SerializeField] private Text _nameText;
        [SerializeField] private UIDragContainerDisplay _itemsRight;
        [SerializeField] private UIDragContainerDisplay _itemsLeft;
        [SerializeField] private UIDragContainerDisplay _belt;

        [SerializeField] private UITouchpad _rotateTouchpad;
        [SerializeField] private UIDragItemCell _playerDrop;

        [Inject] private DiContainer _di;

        public void SetEquipment(IStorage equipment)
        {
            _itemsRight.Initialize(equipment);
        }

        public void SetBelt(IStorage storage)
        {
            _itemsLeft.Initialize(storage, storage.Length - 1);
            // The player-drop cell is appended after initialization, so it joins the left column
            // as an extra cell.
            _itemsLeft.AddCell(_playerDrop);
        }


        public void Listen(
            Action<int, IStorage> onCell,
            Action<int, IStorage> onDrag,
            Action<int, IStorage> onBeltClick,
            Action<int, IStorage> onBeltDrag,
            Action onBackpack,
            Action onNameText,
            Action onNameButton,
            UIDragItem dragItem)
        {
            _itemsRight.Listen(onCell, onDrag, dragItem);
            // The left column reports through the belt click and drag callbacks, and both columns
            // share the same drag item.
            _itemsLeft.Listen(onBeltClick, onBeltDrag, dragItem);
            _backpack.Listen(onBackpack);

            // The name button raises onNameText, while the change button raises onNameButton.
            _nameButton.Listen(onNameText);
            _change.Listen(onNameButton); 

            // Making the backpack button's parent the last sibling draws it above the other
            // children in the UI.
            _backpack.transform.parent.transform.SetAsLastSibling();
        }

        public override void Unlisten()
        {
            // Runs the base teardown, then releases the three buttons.
            base.Unlisten();
            _backpack.Unlisten();
            _nameButton.Unlisten();
            _change.Unlisten();
        }

        public void Set(string playerName, int health, int maxHealth)
        {
            _playerName.text = playerName;
            // The maximum is set before the value because a Slider clamps its value to its range,
            // so the new health must not be clamped to the old maximum.
            _health.maxValue = maxHealth;
            _health.value = health;
            _healthAmount.text = $"{health}/{maxHealth}";
        }

        public void Refresh()
        {
            _itemsRight.Refresh();
            _itemsLeft.Refresh();
        }

        public void SetHintOnRight(int index, string uid)
        {
            // Each call adds a new hint, with no check for one already on the cell. It sits 70
            // units to the left and points left, mirroring the left column.
            var hint = _itemsRight.Cells[index].gameObject.AddComponent<HintStatusComponent>();
            hint.Set(uid, _itemsRight.Cells[index].transform, new Vector3(-70f, 0f, 0f),
                HintStatusManager.HintDirection.Left);
            // Components added at runtime are not injected automatically, so Inject fills the
            // hint's fields.
            _di.Inject(hint);
        }

        public void SetHintOnLeft(int index, string uid)
        {
            // Cells that already have a hint are skipped, so repeating the call for the same index
            // adds nothing.
            if (_itemsLeft.Cells[index].GetComponent<HintStatusComponent>() != null) return;
            var hint = _itemsLeft.Cells[index].gameObject.AddComponent<HintStatusComponent>();
            hint.Set(uid, _itemsLeft.Cells[index].transform, new Vector3(70f, 0f, 0f),
                HintStatusManager.HintDirection.Right);
            _di.Inject(hint);
        }

        public void SetSpriteRightColumn(int index, string sprite)
        {
            _itemsRight.Cells[index].SetBackground(sprite);
        }

        public void SetSpriteLeftColumn(int index, string sprite)
        {
            _itemsLeft.Cells[index].SetBackground(sprite);
        }

        private void Awake()
        {
            // Writes a fixed literal into the name text when the panel wakes.
            _nameText.text = "背包";
        }

        private void Start()
        {
        }

        public UITouchpad GetTouch()
        {
            return _rotateTouchpad;
        }
    }
}
