/*
 * Shared base for shop cell views. MainSet fills the common name, ribbon, width and description
 * from a Data object and stores the blocking-timer key. It then hands the same Data to the
 * subclass's Set for content specific to that cell type. While a timer key is set, the buy button
 * is hidden behind a blocking panel that shows the remaining time, and Update re-checks this every
 * frame through the injected BlockingTimers. Listen and Unlisten pass a click callback and uid on
 * to the button.
 */
using System;
using System.Collections.Generic;
using DefaultNamespace.ModernShop.Other;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop {
    
    /// <summary>
    /// Базовый класс для ячеек  <c>ModernShop</c>
    /// </summary>
    public abstract class ModernShopBaseCellView : MonoBehaviour {
        
        [SerializeField]
        protected Text _name;
        [SerializeField]
        protected UISimpleButton _button;
        [SerializeField]
        protected Text _price;
        [SerializeField]
        protected ModernShopRibbon _ribbon;
        [SerializeField]
        protected Text _description;
        [SerializeField]
        protected GameObject _videoImage;
        [SerializeField, Header("Блокирующий кнопку таймер")]
        protected GameObject _blockingButton;
        [SerializeField]
        protected Text _timerText;
        /// <summary>
        /// Timer key copied from Data in MainSet. When it is null or empty, the button is never
        /// blocked.
        /// </summary>
        private string _blockingTimer;

        [Inject] 
        private BlockingTimers _blockingTimers;

        /// <summary>
        /// Метод задающий данные для ячеек <c>ModernShop</c>
        /// </summary>
        /// <param name="data">Дата необходимая для инициализации</param>
        protected abstract void Set(Data data);

        /// <summary>
        /// Common fields are applied before the abstract Set, so the subclass works on a cell whose
        /// shared visuals are already filled. Returns this cell, so the call can be chained.
        /// </summary>
        public ModernShopBaseCellView MainSet(Data data) {
            SetName(data.Name);
            SetRibbon(data.TypeRibbon);
            SetWidth(data.Width);
            SetDescription(data.Description);
            // The key must be stored before the first SetBlockingButton call, because that method
            // tests this field and not only its argument.
            _blockingTimer = data.BlockingTimer;
            SetBlockingButton(_blockingTimer);
            Set(data);
            return this;
        }

        private void Start() {
            
            // Only exact full-text matches are replaced, and any other name stays as set. Start
            // runs once, so a name set by a later MainSet is not rewritten here.
            if(_name.text == "131 DOUBLOON +6免费")
                _name.text = "131个金币";
            if(_name.text == "3倍")
                _name.text = "3个金币";
            if(_name.text == "50个倍数")
                _name.text = "50个金币";
            if(_name.text == "275个双倍+25免费")
                _name.text = "275个金币";
            if(_name.text == "1563双倍+313免费")
                _name.text = "1563个金币";
            if(_name.text == "3250倍的倍数+750免费")
                _name.text = "3250个金币";
            if(_name.text == "NOMAD的工具包")
                _name.text = "牧民的工具包";
            
            
        }

        public void Listen(Action<string> onClick, string uid) {
            if (_button != null) {
                _button.Listen(onClick, uid);
            }
        }

        public void Unlisten() {
            if (_button != null) {
                _button.Unlisten();
            }
        }

        private void SetRibbon(TypeRibbon type) {
            if (_ribbon != null) {
                _ribbon.Set(type);
            }
        }

        private void SetName(string text) {
            if (_name != null) {
                _name.text = text;
            }
        }

        /// <summary>
        /// Only the width changes, and the current height in sizeDelta is kept. This needs a
        /// RectTransform on the same object.
        /// </summary>
        private void SetWidth(float width) {
            var rect = GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
        }
        
        private void SetPrice(string price, bool forVideo) {
            if (_price == null) {
                return;
            }
            
            _price.gameObject.SetActive(!forVideo);
            if (_videoImage != null) {
                _videoImage.SetActive(forVideo);
            }
            _price.text = price;
        }

        private void SetDescription(string description) {
            if (_description != null) {
                _description.text = description;
            }
        }

        /// <summary>
        /// Polling every frame keeps the timer text and the button visibility in step with the
        /// remaining time.
        /// </summary>
        private void Update() {
            SetBlockingButton(_blockingTimer);
        }
        private void SetBlockingButton(string blockingTimer) {
            // If the prefab lacks the blocking panel or the timer text, timer handling is skipped
            // and the button stays as the prefab has it.
            if(_blockingButton == null || _timerText == null)
                return;

            if (string.IsNullOrEmpty(_blockingTimer)) {
                _button.gameObject.SetActive(true);
                _blockingButton.SetActive(false);
                return;
            }

            // A remaining time of zero shows the button and hides the panel. Any other value, e.g.
            // 42, hides the button, shows the panel and writes "42".
            int time = _blockingTimers.RemainingTime(blockingTimer);
                _blockingButton.SetActive(time != 0);
                _button.gameObject.SetActive(time == 0);
                _timerText.text = time.ToString();
        }
        /// <summary>
        /// Дата необходимая для инициализации ячеек
        /// </summary>
        public class Data {
            public TypeRibbon TypeRibbon;
            public string Name;
            public string Description;
            public List<Item> Items;
            public List<int> Quantity;
            public string Price;
            public bool ForVideo;
            public string Icon;
            public bool IsCraft;
            public float Width;
            public bool IsAlwaysOpen;
            public string ButtonName;
            public bool Enabled;
            public string BlockingTimer;

            public Data() {
                TypeRibbon = TypeRibbon.None;
                Items = new List<Item>();
                // Quantity starts with one zero while Items is empty. Subclasses read Quantity by
                // item index, so whoever fills Data must keep Quantity at least as long as Items.
                Quantity = new List<int>{0};
            }
        }
    }
}
