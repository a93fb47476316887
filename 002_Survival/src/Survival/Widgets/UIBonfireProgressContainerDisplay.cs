/*
 * Drives the slot rows of a station screen from its owner's calls. SetSlot stores each slot's
 * condition and toggles its parts, and those stored conditions decide which locked slot shows the
 * video offer. Listen wires the buttons once, capturing each slot's index. Buy clicks pass through
 * OnBuy, which picks the first-buy or buy listener at click time, while collect and speed-up
 * clicks call their listeners directly. RefreshBuy runs after every condition or buy-cost change,
 * so the video and price labels always match the current state.
 */
using System;
using Acme.Utils;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// The timed slots of a station. A slot's condition is 0 locked, 1 free, 2 cooking, 3 done.
    /// A locked slot offers its buy button: with first buy on, the first locked slot opens for a
    /// video (first-buy listener) and the others for dublons (buy listener).
    /// </summary>
    public class UIBonfireProgressContainerDisplay : MonoBehaviour
    {
        /// <summary>
        /// These are the scene references for one slot. Buy, Collect, SpeedUp, Icon, Count, Timer
        /// and SpeedUpCost are used without null checks, so they must be assigned; the objects and
        /// texts passed through SetActive or checked below may be left empty.
        /// </summary>
        [Serializable]
        public class Slot
        {
            public GameObject Root;
            public GameObject Locked;
            public GameObject Free;
            public GameObject Cooking;
            public GameObject Done;
            public Image Icon;
            public Text Count;
            public Text Timer;
            public UISimpleButton Buy;
            public Text BuyCost;
            public GameObject BuyDublon;
            public GameObject BuyVideo;
            public UISimpleButton SpeedUp;
            public Text SpeedUpCost;
            public GameObject SpeedUpDublon;
            public UISimpleButton Collect;
            public Text CollectText;
            public GameObject Blink;
            public GameObject Hint;
            public Text HintText;
            public Image HintIcon;
            /// <summary>
            /// Condition is set only by SetSlot and starts at 0, so a slot never passed to SetSlot
            /// counts as locked when the video slot is chosen.
            /// </summary>
            [NonSerialized] public int Condition;
        }

        [SerializeField] private Slot[] _slots = new Slot[0];

        private Action<int> _onBuy;
        private Action<int> _onFirstBuy;
        private bool _firstBuy;

        public void Listen(Action<int> onBuy, Action<int> onCollect, Action<int> onSpeedUp, Action<int> onFirstBuy)
        {
            _onBuy = onBuy;
            _onFirstBuy = onFirstBuy;
            for (var i = 0; i < _slots.Length; i++)
            {
                // Copy of i for the lambdas; capturing the loop variable itself would give every
                // button the value it has after the loop.
                var index = i;
                // Buy goes through OnBuy, so the choice between video and dublons is made when
                // clicked, from the conditions at that moment.
                _slots[i].Buy.Listen(() => OnBuy(index));
                _slots[i].Collect.Listen(() => onCollect(index));
                _slots[i].SpeedUp.Listen(() => onSpeedUp(index));
            }
        }

        public void Unlisten()
        {
            _onBuy = null;
            _onFirstBuy = null;
            foreach (var slot in _slots)
            {
                slot.Buy.Unlisten();
                slot.Collect.Unlisten();
                slot.SpeedUp.Unlisten();
            }
        }

        /// <summary>Prices are shown with the dublon icon (else the station's own currency).</summary>
        public void SetDublonIcon(bool show)
        {
            foreach (var slot in _slots)
            {
                SetActive(slot.BuyDublon, show);
                SetActive(slot.SpeedUpDublon, show);
            }
        }

        /// <summary>
        /// Shows what a collect gave (e.g. "+3" and the item's icon) over the slot.
        /// </summary>
        public void ShowHint(int index, string text, string icon)
        {
            var slot = _slots[index];
            if (slot.HintText != null)
            {
                slot.HintText.text = text;
            }

            slot.HintIcon.SetSprite(icon);
            // Turning the hint off and then on re-activates it on every call, even when it was
            // already showing.
            SetActive(slot.Hint, false);
            SetActive(slot.Hint, true);
        }

        /// <summary>Seconds left of the slot's cooking.</summary>
        public void SetTimer(int index, int seconds)
        {
            _slots[index].Timer.text = TimeUtil.GetHMSFromSecons(seconds);
        }

        public void ResetItem(int index)
        {
            var slot = _slots[index];
            // Empties the slot's picture and count; the collect button's text is left as it was.
            slot.Icon.sprite = null;
            slot.Icon.gameObject.SetActive(false);
            slot.Count.text = string.Empty;
        }

        public void SetItem(int index, Item item, int count, string buttonText)
        {
            var slot = _slots[index];
            slot.Icon.SetSprite(item.Icon);
            slot.Icon.gameObject.SetActive(true);
            // A single item shows no number: count 1 gives empty text, count 4 gives "4".
            slot.Count.text = count > 1 ? count.ToString() : string.Empty;
            if (slot.CollectText != null)
            {
                slot.CollectText.text = buttonText;
            }
        }

        public void SetSlot(int index, int condition)
        {
            var slot = _slots[index];
            slot.Condition = condition;
            // Each condition object is on only for its own value, so a value outside 0 to 3 hides
            // them all.
            SetActive(slot.Locked, condition == 0);
            SetActive(slot.Free, condition == 1);
            SetActive(slot.Cooking, condition == 2);
            SetActive(slot.Done, condition == 3);
            // Buy shows for 0, speed-up and timer for 2, and collect for 3; a free slot (1) shows
            // none of these buttons.
            slot.Buy.gameObject.SetActive(condition == 0);
            slot.SpeedUp.gameObject.SetActive(condition == 2);
            slot.Collect.gameObject.SetActive(condition == 3);
            SetActive(slot.Timer != null ? slot.Timer.gameObject : null, condition == 2);
            // Re-run because changing a condition can change which locked slot comes first.
            RefreshBuy();
        }

        /// <summary>
        /// All slots share one buy price, and firstBuy decides whether the first locked slot offers
        /// a video instead.
        /// </summary>
        public void SetCostBuyCells(int cost, bool firstBuy)
        {
            _firstBuy = firstBuy;
            foreach (var slot in _slots)
            {
                if (slot.BuyCost != null)
                {
                    slot.BuyCost.text = cost.ToString();
                }
            }

            RefreshBuy();
        }

        public void SetCostSpeedUp(int index, int cost)
        {
            _slots[index].SpeedUpCost.text = cost.ToString();
        }

        public void SetBlink(int index, bool blink)
        {
            SetActive(_slots[index].Blink, blink);
        }

        public void Activate(int index, bool active)
        {
            SetActive(_slots[index].Root, active);
        }

        private void OnBuy(int index)
        {
            // For example, with first buy on and conditions [3, 0, 0], slot 1 goes to the
            // first-buy listener and slot 2 to the buy listener; with first buy off, every buy
            // goes to the buy listener.
            if (index == FirstVideoSlot())
            {
                _onFirstBuy?.Invoke(index);
            }
            else
            {
                _onBuy?.Invoke(index);
            }
        }

        /// <summary>The locked slot opened by a video, or -1.</summary>
        private int FirstVideoSlot()
        {
            // FindIndex returns -1 when no slot is locked, and -1 matches no slot index.
            return _firstBuy ? Array.FindIndex(_slots, slot => slot.Condition == 0) : -1;
        }

        private void RefreshBuy()
        {
            var video = FirstVideoSlot();
            for (var i = 0; i < _slots.Length; i++)
            {
                // The video slot shows the video mark and hides its price; every other slot shows
                // its price label, which is seen only while its buy button is shown for condition
                // 0.
                SetActive(_slots[i].BuyVideo, i == video);
                SetActive(_slots[i].BuyCost != null ? _slots[i].BuyCost.gameObject : null, i != video);
            }
        }

        private static void SetActive(GameObject target, bool active)
        {
            if (target != null)
            {
                target.SetActive(active);
            }
        }
    }
}
