/*
 * View for the anchor swim popup. It fills in the header and description, the food and water cost
 * lines, the trip timer and the OK button's background. It also wires the close and OK buttons to
 * the manager's actions. Start moves it under the scene's UIHudController.
 */
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using JetBrains.Annotations;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GlobalMap.MapView.PopWindows {
    public class AnchorSwimWindow : AbstractWindowPrefab {
        [SerializeField] private Text _description;
        [SerializeField] private Text _label;
        [SerializeField] private Text _time;
        [SerializeField] private Text _water;
        [SerializeField] private Text _food;
        [SerializeField] private GameObject _timeObjects;
        [SerializeField] private GameObject _costsObject;
        [SerializeField] private Image _buttonBack;
        [CanBeNull]
        [SerializeField] private UISimpleButton _close;
        [CanBeNull] 
        [SerializeField] private UISelectorButton _ok;
        private int _timerId;
        private void Start() {
            // Assigning transform.parent keeps the world position, the same as SetParent with
            // worldPositionStays.
            transform.parent = FindObjectOfType<Acme.Gui.UIHudController>().transform;
        }
        public virtual void Listen(System.Action onClose, System.Action onOk) {
            if (_close != null) {
                _close.Listen(onClose);
                ListenClose(onClose);
            }

            if (_ok != null) {
                _ok.Listen(onOk);
            }
        }
        public override void Unlisten() {
            if (_close != null) {
                _close.Unlisten();
            }

            if (_ok != null) {
                _ok.Unlisten();
            }
        }
        public void SetCost(int food, int water, int playerFood, int playerWater) {
            // Each line reads the player's amount over the required amount, with the required part
            // small and gray. The player's amount turns red when short, so water 5 with 3 held
            // shows a red 3 followed by /5.
            if (water > playerWater) {
                _water.text = $"<color=#ff0000>{playerWater}</color><size=18><color=#bdbdbd>/{water}</color></size>";
            }
            else {
                _water.text = $"{playerWater}<size=18><color=#bdbdbd>/{water}</color></size>";
            }
            
            if (food > playerFood) {
                _food.text = $"<color=#ff0000>{playerFood}</color><size=18><color=#bdbdbd>/{food}</color></size>";
            }
            else {
                _food.text = $"{playerFood}<size=18><color=#bdbdbd>/{food}</color></size>";
            }

            // The cost block is hidden only when both requirements are zero.
            _costsObject.SetActive(food != 0 || water != 0);

            // Gray when either need exceeds the player's amount, the same test the manager uses to
            // refuse the swim; otherwise green.
            if (food > playerFood || water > playerWater) {
                _buttonBack.sprite = UIAtlases.GetSprite("GrayInactive2");
            }
            else {
                _buttonBack.sprite = UIAtlases.GetSprite("GreenButton");
            }
        }
        public void SetTime(int second) {
            if (second <= 0) {
                _timeObjects.Deactivate();
                return;
            }
            
            _timeObjects.Activate();

            // Formats as hours, minutes and seconds with hours uncapped: 3725 gives 01:02:05.
            int hourse = second / 3600;
            int min = (second % 3600) / 60;
            int sec = second % 60;
            _time.text = string.Format("{0:d2}:{1:d2}:{2:d2}", hourse, min, sec);
        }
        public void SetDescriptions(string textHeader, string textLabel) {
            _description.text = textHeader.ToUpper();
            _label.text = textLabel;
        }
        public void SetFlashButton(bool flash) {
            // Unity's overloaded == makes this true once the component is destroyed, so a late
            // quest signal returns here instead of throwing.
            if (this == null || gameObject == null || _ok == null) {
                return;
            }

            _ok.ShowSelect(flash);
        }
    }
}
