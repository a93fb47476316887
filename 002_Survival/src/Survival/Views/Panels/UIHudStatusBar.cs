/*
 * Drives the in-game HUD strip: status bars, the restore buttons and their "+N" labels, the
 * experience fill and level, the currency and rating texts, the processes counter and a shop
 * marker. A controller pushes a PlayerStatus through Refresh, which acts only on every fifth call.
 * On that call it sets the health-bonus button, each status bar matched by Uid, the restore
 * labels, the rating and the shop marker. Button callbacks are attached through Listen and
 * ListenButtonProcesses and released by Unlisten. ListenButtonProcesses attaches only once per
 * instance, and in sandbox mode Awake hides the whole status group.
 */
using System;
using System.Linq;
using Acme.Gui.Abstractions;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Other;
using DG.Tweening;
using Survival.Models;
using Save;
using Survival.Scales.Interfaces;
using Survival.Views.HintStatus;
using Survival.Views.UIPanels;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIHudStatusBar : AbstractPanel
    {
        [SerializeField] private Image _expirience;
        [SerializeField] private Text _level;
        [SerializeField] private UIExpiriencePanel _expiriencePanel;

        /// <summary>
        /// Status widgets are looked up by Uid with SingleOrDefault, so each Uid may appear at most
        /// once in this array; a duplicate Uid makes the lookup throw.
        /// </summary>
        [SerializeField] private UIStatus[] _uiStatus;

        [SerializeField] private UISimpleButton _restoreHunger;
        [SerializeField] private UISimpleButton _restoreThirst;
        [SerializeField] private UISimpleButton _restoreHealth;
        /// <summary>
        /// Index 0 receives the money-bank callback and index 1 the other bank callback, so the
        /// array needs at least two entries.
        /// </summary>
        [SerializeField] private UISimpleButton[] _banks;
        [SerializeField] private Text _processesText;
        [SerializeField] private Text _dublons;
        [SerializeField] private Text _ratingValue;
        [SerializeField] private UISimpleButton _processesButton;
        [SerializeField] RedMarkerShop _redMarkedShop;

        [SerializeField] private GameObject _processes;
        [SerializeField] private GameObject _statuses;

        private Coroutine _routine;
        private bool _onListen;
        private float _prevSize;
        /// <summary>
        /// Holds the last value passed to Refresh, which SetStatus forwards to every status widget
        /// it updates.
        /// </summary>
        private bool _isPlayerScreen;

        /// <summary>
        /// Text children of the three restore buttons, found on the first SetRegenerateValue call
        /// and then reused.
        /// </summary>
        private Text _valueRestoreHunger;
        private Text _valueRestoreThirst;
        private Text _valueRestoreHealth;

        private void Awake()
        {
            // Sandbox mode hides the status group and skips showing the Thirst and Hunger widgets.
            if (SaveGameManager.SandboxEnabled)
            {
                _statuses.SetActive(false);
                return;
            }

            _statuses.SetActive(true);
            ShowStatus("Thirst");
            ShowStatus("Hunger");
        }

        public void ListenButtonProcesses(Action onShowProcesses, Action onBank, Action onBankMoney)
        {
            // The flag is set after the first call and nothing in this class clears it, so later
            // calls, even with new callbacks, do nothing.
            if (_onListen) return;

            _processesButton.Listen(onShowProcesses);
            _banks[0].Listen(onBankMoney);
            _banks[1].Listen(onBank);
            _onListen = true;
        }

        /// <summary>
        /// Counts Refresh calls to throttle updates.
        /// </summary>
        private int _refreshPause;

        public void Refresh(PlayerStatus status, int rating, bool isPause, bool isPlayerScreen)
        {
            // Calls one to four only increment the counter; the fifth resets it to zero and falls
            // through, so the HUD updates on one call in five.
            _refreshPause++;
            if (_refreshPause < 5) return;
            _refreshPause = 0;

            _isPlayerScreen = isPlayerScreen;
            ShowHealthBonus(isPause, status.Health.Value, status.Health.Maximum, status.Health.Regenerate);
            SetStatus(status.Health);
            SetStatus(status.Thirst);
            SetStatus(status.Hunger);
            SetRegenerateValue(status);
            SetRating(rating);

            ShowShopRedMark(RedMarkerForModernShopManager.ScoreMarked);
        }

        public Text Tex;

        public void Update()
        {
            // Writes a fixed literal to Tex on every frame.
            Tex.text = "商店";
        }


        private void ShowShopRedMark(int marked)
        {
            _redMarkedShop.Show(marked);
        }


        private void SetRegenerateValue(PlayerStatus status)
        {
            if (_valueRestoreThirst == null)
            {
                // The parameterless GetComponentInChildren finds only active Text components,
                // whereas the health lookup below passes true and also finds inactive ones.
                _valueRestoreThirst = _restoreThirst.GetComponentInChildren<Text>();
            }

            _valueRestoreThirst.text = "+" + status.Thirst.Regenerate;


            if (_valueRestoreHunger == null)
            {
                _valueRestoreHunger = _restoreHunger.GetComponentInChildren<Text>();
            }

            _valueRestoreHunger.text = "+" + status.Hunger.Regenerate;

            // The health button can be deactivated by ShowHealthBonus, and the lookup here
            // includes inactive children.
            if (_valueRestoreHealth == null) _valueRestoreHealth = _restoreHealth.GetComponentInChildren<Text>(true);
            _valueRestoreHealth.text = "+" + status.Health.Regenerate;
        }

        public void ShowHealthBonus(bool isPause, int value, int max, int amountHealthBonus)
        {
            // This is float division: 60 of 100 gives 0.6, below 0.75, so the button shows when a
            // bonus exists and the game is not paused, while 80 of 100 hides it. A max of 0 gives
            // infinity or NaN instead of throwing, and both hide the button.
            var bonusPercent = (float) value;
            bonusPercent /= max;
            _restoreHealth.gameObject.SetActive(bonusPercent < 0.75f && amountHealthBonus > 0 && isPause == false);
        }

        private void SetStatus(IStatus status)
        {
            // A status with no matching widget is skipped.
            var uiComponent = _uiStatus.SingleOrDefault(f => f.Uid == status.Uid);
            if (uiComponent != null) uiComponent.SetValue(status.Value, status.Maximum, _isPlayerScreen);
        }

        private void SetRating(int rating)
        {
            _ratingValue.text = rating.ToString();
        }


        /// <summary>
        /// Each lambda passes its own restore type and button, so a single handler can serve all
        /// three buttons.
        /// </summary>
        public void Listen(Action<RestoringType, UISimpleButton> onButton)
        {
            _restoreHunger.Listen(() => onButton(RestoringType.Hunger, _restoreHunger));
            _restoreThirst.Listen(() => onButton(RestoringType.Thirst, _restoreThirst));
            _restoreHealth.Listen(() => onButton(RestoringType.Health, _restoreHealth));

            _expiriencePanel.Listen();
        }

        public override void Unlisten()
        {
            _restoreHunger.Unlisten();
            _restoreThirst.Unlisten();
            _restoreHealth.Unlisten();

            // Stops the stored coroutine only when one was started and the game object still
            // exists.
            if (_routine != null && gameObject != null)
                StopCoroutine(_routine);

            _expiriencePanel.Unlisten();
        }

        public void HungerRestoringActive(bool active)
        {
            // The check uses activeInHierarchy, which is false while a parent is inactive, so
            // SetActive can still run even if the button itself is already active.
            if (_restoreHunger.gameObject.activeInHierarchy != active) _restoreHunger.gameObject.SetActive(active);
        }

        public void ThirstRestoringActive(bool active)
        {
            if (_restoreThirst.gameObject.activeInHierarchy != active) _restoreThirst.gameObject.SetActive(active);
        }

        public void HealthRestoringActive(bool active)
        {
            if (_restoreHealth.gameObject.activeInHierarchy != active) _restoreHealth.gameObject.SetActive(active);
        }

        public void ThirstRestoringLocked()
        {
            if (_restoreThirst == null) return;
            var parrent = _restoreThirst.transform.parent;
            if (parrent == null)
            {
                Debug.LogErrorFormat("[{0}] ThirstRestoringLocked| parrent == null", GetType());
                return;
            }

            // DOKill(true) first completes any running tween on the parent, so shakes do not pile
            // up; then it shakes the parent for 2 seconds with strength 10.
            parrent.DOKill(true);
            parrent.DOShakePosition(2f, 10f);
        }

        public void HungerRestoringLocked()
        {
            // Runs the same kill-and-shake as ThirstRestoringLocked, but without its null checks.
            _restoreHunger.transform.parent.DOKill(true);
            _restoreHunger.transform.parent.DOShakePosition(2f, 10f);
        }


        public void ShowExpirience(string amount)
        {
            _expiriencePanel.Show(amount);
        }

        public void SetLevel(int level)
        {
            _level.text = level.ToString();
        }

        public void SetProgress(float value)
        {
            // Unity clamps an Image's fillAmount to the range 0 to 1.
            _expirience.fillAmount = value;
        }

        public void SetProcesses(int current, int max)
        {
            if (_processesText == null) return;
            // The counter is shown as current/max, so 2 and 5 display "2/5"; the method does
            // nothing if no text is assigned.
            _processesText.text = current + "/" + max;
        }

        public void SetDublons(int count)
        {
            _dublons.text = count.ToString();
        }

        public void ShowStatus(string uid)
        {
            var uiComponent = _uiStatus.SingleOrDefault(f => f.Uid == uid);

            // An unknown uid is ignored, and HideStatus behaves the same way.
            if (uiComponent == null) return;

            uiComponent.Show();
        }

        public void HideStatus(string uid)
        {
            var uiComponent = _uiStatus.SingleOrDefault(f => f.Uid == uid);
            if (uiComponent == null) return;
            uiComponent.Hide();
        }
    }
}
