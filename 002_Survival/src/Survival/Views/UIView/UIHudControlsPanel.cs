/*
 * In-game HUD panel that connects the on-screen controls to the player and to game logic. Listen
 * takes the JoysPlayer axes and a set of callbacks: the move stick and look touchpad feed the four
 * axes, the side buttons open windows, and each action button reports its own index. Most other
 * public methods take state pushed in by the caller, such as the power bar, action icons, ammo,
 * blinking, the main action button, the doubloon timer, damage numbers and the map/home icons. An
 * optional tutorial path watches the first touches and reports steps through TutorialStepDone, and
 * LateUpdate turns Escape into the exit callback.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Helpers;
using Acme.Interfaces;
using Acme.Joys;
using DG.Tweening;
using Other.UISupport;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Signals;
using Survival.Views.PrimitiveView;
using Survival.Views.PrimitiveView.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.Windows;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using InteractableInterface;
using InteractableInterface.StandartView;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UIHudControlsPanel : AbstractPanel
    {
        [SerializeField] private GameObject _joystickLook;
        [SerializeField] private GameObject _joystickMove;
        [SerializeField] private UISimpleButton _settingsButton;
        [SerializeField] private UIAnimatorButton _backpackButton;
        [SerializeField] private UIAnimatorButton _craftingButton;
        /// <summary>
        /// Action buttons are addressed by array index throughout: onAction(i), SetAction, SetAmmo,
        /// SetBlink, IsActionPressed and PressActionButton all use the same index, and
        /// _interactables is kept in the same order.
        /// </summary>
        [SerializeField] private UIControlButton[] _actionButtons;
        [SerializeField] private UISimpleButton _replaceButton;
        [SerializeField] private UIProgressBarHideable _power;
        [SerializeField] private UITutorialView _tutorialView;
        [SerializeField] private UnityEngine.Transform _aim;
        /// <summary>
        /// Round progress bars that StartReload starts together; bars on inactive objects are
        /// skipped.
        /// </summary>
        [SerializeField] private UIRoundProgressBar[] _reloads;
        [Header("----- Dublon -----")]
        [SerializeField] private Text _dublonTime;
        [SerializeField] private UISimpleButton _buttonDubli;
        [SerializeField] private Animator _animDublonDescr;

        [SerializeField] private SplashView _itemAdd;

        [Header("Enemy damage")]
        [SerializeField] private Text _damageText;

        [SerializeField] private Animator _damageAnimator;

        [Header("Плывем к якорю")]
        [SerializeField] private AnchorSwimControl _anchorSwim;

        [Header("Кнопка карты/домой")]
        [SerializeField] private UIAnimatorButton _mapButton;

        [SerializeField] private Image _iconMap;
        [SerializeField] private Image _iconHome;
        [SerializeField] private Image _iconLock;
        
        [SerializeField] private GameObject _craftRedMark;

        private Action _onBackpack;
        /// <summary>
        /// Last screen state passed to OnScreenStateChange; it is compared against Gameplay only
        /// when it is set.
        /// </summary>
        private ScreenState _opened;
        /// <summary>
        /// True while OnLookDone is subscribed to TutorialStepDone. It keeps OnTouchLook from
        /// subscribing twice and keeps OnLookDone from unsubscribing when no subscription exists.
        /// </summary>
        private bool _listenStep;


        [Inject] private TutorialStepDone _stepDone;
        [Inject] private WindowsController _windows;
        [Inject] private TextMessageSignals _textMessageSignals;
        
        /// <summary>
        /// Both touchpads stay null until Listen resolves them from the joystick objects. Unlisten
        /// and the tutorial handlers use them without a check, so Listen has to run first.
        /// </summary>
        public UITouchpad LookTouchpad { get; private set; }
        public UIStick MoveTouchpad { get; private set; }
        /// <summary>
        /// Escape handler stored by Listen; LateUpdate skips it while it is null.
        /// </summary>
        private Action _exitGame;
        /// <summary>
        /// InteractableComponent of each action button, in the same order as _actionButtons.
        /// </summary>
        private InteractableComponent[] _interactables;

        /// <summary>
        /// Unity draws UI children in sibling order, so moving the aim last makes it render above
        /// the other HUD elements.
        /// </summary>
        private void Start()
        {
            _aim.SetAsLastSibling();
        }

        /// <summary>
        /// Caches each action button's InteractableComponent once, so SetInteractable does not
        /// repeat GetComponent on every call.
        /// </summary>
        private void Awake()
        {
            _interactables = new InteractableComponent[_actionButtons.Length];
            for (var i = 0; i < _actionButtons.Length; i++)
            {
                _interactables[i] = _actionButtons[i].GetComponent<InteractableComponent>();
            }
        }

        /// <summary>
        /// Only bars whose objects are active in the hierarchy start, so bars on hidden slots stay
        /// idle. A null array returns at once.
        /// </summary>
        public void StartReload(float delay)
        {
            if (_reloads == null)
            {
                return;
            }

            foreach (var reload in _reloads)
            {
                if (reload.gameObject.activeInHierarchy)
                {
                    reload.StartProgress(delay);
                }
            }
        }

        public void ShowSwimAnchor(bool show)
        {
            _anchorSwim.Show(show);
        }

        /// <summary>
        /// The move stick drives the player's sideways and straight axes, the look touchpad its
        /// yaw and pitch; the buttons open the windows; a tap on action button i runs onAction(i);
        /// Escape on the HUD alone runs exitGame.
        /// </summary>
        public void Listen(JoysPlayer joys, Action onSettings, Action onBackpack, Action onCrafting, Action onMap, Action exitGame,
            Action<int> onAction, Action onReplace, Action onDublon, bool tutorial)
        {
            // The stick and touchpad components are fetched again on every Listen call. They must
            // exist on those objects, or the Listen calls below fail on null.
            MoveTouchpad = _joystickMove.GetComponent<UIStick>();
            LookTouchpad = _joystickLook.GetComponent<UITouchpad>();
            // The stick's two outputs go to the sideways and straight axes and the touchpad's to
            // yaw and pitch. Each Set is passed as a method group, so the widget writes directly
            // into the JoysPlayer axes.
            MoveTouchpad.Listen(joys.Sideways.Set, joys.Straight.Set);
            LookTouchpad.Listen(joys.Yaw.Set, joys.Pitch.Set);

            _onBackpack = onBackpack;
            _exitGame = exitGame;
            _settingsButton.Listen(onSettings);
            _backpackButton.Listen(_onBackpack);
            _craftingButton.Listen(onCrafting);
            _mapButton.Listen(onMap);
            for (var i = 0; i < _actionButtons.Length; i++)
            {
                // Copying i into a local gives each lambda its own index. If the lambda captured
                // the shared loop variable instead, every button would report the final value:
                // with three buttons, all would call onAction(3).
                var index = i;
                _actionButtons[i].Listen(() => onAction(index));
            }

            _replaceButton.Listen(onReplace);
            _buttonDubli.Listen(onDublon);
            // The tutorial hooks attach only after both touchpads are resolved above, because
            // ListenTutorial subscribes to their OnTouch events.
            if (tutorial)
            {
                ListenTutorial();
            }
        }

        /// <summary>
        /// Stops any motion in progress on both touchpads first, then releases them through their
        /// IJoypad interface, and then releases each button.
        /// </summary>
        public override void Unlisten()
        {
            LookTouchpad.StopMove();
            MoveTouchpad.StopMove();
            UnlistenIJoypad(_joystickLook);
            UnlistenIJoypad(_joystickMove);
            for (var i = 0; i < _actionButtons.Length; i++)
            {
                _actionButtons[i].Unlisten();
            }

            _settingsButton.Unlisten();
            _mapButton.Unlisten();
            _backpackButton.Unlisten();
            _craftingButton.Unlisten();
            _replaceButton.Unlisten();
            _buttonDubli.Unlisten();
        }

        public void VisiblePhotoButton(bool show)
        {
        }

        /// <summary>
        /// When the object is missing or destroyed (Unity's bool check covers both), or has no
        /// IJoypad, this logs an error tagged with the panel type instead of throwing, so the rest
        /// of Unlisten still runs.
        /// </summary>
        private void UnlistenIJoypad(GameObject joystick)
        {
            if (!joystick)
            {
                UnityEngine.Debug.LogErrorFormat("[{0}] gameObject == null", GetType());
                return;
            }

            var joy = joystick.GetComponent<IJoypad>();
            if (joy == null)
            {
                UnityEngine.Debug.LogErrorFormat("[{0}] IJoypad == null in {1}", GetType(), joystick.name);
                return;
            }

            joy.Unlisten();
        }


        /// <summary>
        /// Subscribes to the first touch on each pad and then starts the tutorial view. Each
        /// handler below removes itself, so each one reacts to a single touch.
        /// </summary>
        private void ListenTutorial()
        {
            MoveTouchpad.OnTouch += OnTouchMove;
            LookTouchpad.OnTouch += OnTouchLook;
            _tutorialView.Listen();
            _tutorialView.StartTutorial();
        }

        /// <summary>
        /// The look step completes when TutorialStepDone reports "Look". The first look touch only
        /// starts listening for that report and does not fire it; _listenStep keeps the
        /// subscription single.
        /// </summary>
        private void OnTouchLook()
        {
            LookTouchpad.OnTouch -= OnTouchLook;
            if (!_listenStep)
            {
                _stepDone.Listen(OnLookDone);
                _listenStep = true;
            }
        }

        /// <summary>
        /// Other step names are ignored. On "Look" it unsubscribes and clears the flag, so a later
        /// ListenTutorial can go through the same sequence again.
        /// </summary>
        private void OnLookDone(string obj)
        {
            if (obj == "Look" && _listenStep)
            {
                _stepDone.Unlisten(OnLookDone);
                _listenStep = false;
            }
        }

        /// <summary>
        /// After the first move touch, a DOTween delayed call waits two seconds, stops the stick
        /// and fires "Move". The move step is fired by this panel, while the look step only
        /// listens.
        /// </summary>
        private void OnTouchMove()
        {
            MoveTouchpad.OnTouch -= OnTouchMove;
            DOVirtual.DelayedCall(2f, () =>
            {
                MoveTouchpad.StopMove();
                _stepDone.Fire("Move");
            });
        }

        /// <summary>
        /// Unity's null check also treats a destroyed button as missing; in that case nothing
        /// happens.
        /// </summary>
        public void SetDublonButton(bool active)
        {
            if (!_buttonDubli)
            {
                return;
            }

            _buttonDubli.gameObject.SetActive(active);
        }
        
        /// <summary>
        /// The amount is clamped to 0–1 before it reaches the bar. For example, 1.3 shows a full
        /// bar and -0.2 an empty one.
        /// </summary>
        public void SetPower(float amount)
        {
            _power.Set(Mathf.Clamp(amount, 0f, 1f));
        }

        /// <summary>
        /// icon is a sprite name resolved through UISupport.GetSprite. The use flag and durability
        /// go straight to the button, and durability defaults to 0.
        /// </summary>
        public void SetAction(int index, string icon, bool use = false, float durability = 0)
        {
            _actionButtons[index].SetSprite(UISupport.GetSprite(icon), use);
            _actionButtons[index].SetDurability(durability);
        }

        /// <summary>Whether action button index is held down now.</summary>
        public bool IsActionPressed(int index)
        {
            return _actionButtons[index].Pressed;
        }

        public int GetAmountActionButtons()
        {
            return _actionButtons.Length;
        }

        /// <summary>
        /// Every state change clears the damage text. Any state other than Gameplay also stops the
        /// move stick, and the null check covers calls that arrive before Listen has resolved it.
        /// </summary>
        public void OnScreenStateChange(ScreenState obj)
        {
            if (_damageText)
            {
                _damageText.text = string.Empty;
            }

            _opened = obj;
            if (_opened != ScreenState.Gameplay)
            {
                if (MoveTouchpad)
                {
                    MoveTouchpad.StopMove();
                }
            }
        }

        /// <summary>
        /// DOKill(true) completes any running tween on the button before the new 0.2 s shake
        /// (strength 1, 10 vibrations, 90 randomness, fading out) starts, so shakes do not stack. A
        /// null reference is logged instead of thrown.
        /// </summary>
        public void DublonClose()
        {
            try
            {
                _buttonDubli.transform.DOKill(true);
                _buttonDubli.transform.DOShakePosition(0.2f, 1f, 10, 90, false, true);
            }
            catch (NullReferenceException e)
            {
                Debug.LogError(e.Message);
            }
            
        }

        public void SetDublonTime(string time)
        {
            _dublonTime.text = time;
        }

        /// <summary>
        /// When no splash view is assigned, the call returns silently after the log line.
        /// </summary>
        public void ShowItemGet(ItemAdd item)
        {
            Debug.Log("Show item get");
            if (_itemAdd == null)
            {
                return;
            }
            _itemAdd.ShowItemGet(item);
        }

        public void ShowDublonDescription()
        {
            _animDublonDescr.SetTrigger("Show");
        }

        public void SetBlink(int index, bool cond)
        {
            _actionButtons[index].Blink(cond);
        }

        public void SetAmmo(int index, int amountAmmo)
        {
            _actionButtons[index].SetAmmo(amountAmmo);
        }

        /// <summary>
        /// Marks exactly one button as main and clears the rest. An index outside the array, such
        /// as -1, clears every button.
        /// </summary>
        public void ActivateActionButton(int index)
        {
            for (var i = 0; i < _actionButtons.Length; i++)
            {
                _actionButtons[i].SetButtonMain(i == index);
            }
        }

        /// <summary>
        /// Escape is acted on only on key release and only when the window controller reports
        /// exactly one open window. When another window is open on top, the key does nothing here.
        /// </summary>
        private void LateUpdate()
        {
            if (_windows != null && _windows.OpenWindows() == 1)
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    if (_exitGame != null)
                    {
                        _exitGame.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Entries that compare equal to null are skipped, including destroyed ones under Unity's
        /// comparison, so the remaining buttons still get the call.
        /// </summary>
        public void ShowActionButtons(bool cond)
        {
            for (int i = 0; i < _actionButtons.Length; i++)
            {
                if (_actionButtons[i] == null || _actionButtons[i].gameObject == null)
                {
                    continue;
                }

                _actionButtons[i].Show(cond);
            }
        }

        /// <summary>
        /// Only the backpack button is checked; if it is missing, none of the three buttons change.
        /// </summary>
        public void ShowAroundButtons(bool cond)
        {
            if (_backpackButton == null || _backpackButton.gameObject == null)
            {
                return;
            }
            _backpackButton.Show(cond);
            _craftingButton.Show(cond);
            _mapButton.Show(cond);
        }

        /// <summary>
        /// Simulates a tap. It sends a click to the button's InteractableComponent, then pointer
        /// down, then pointer up 0.1 s later through DOTween, passing null event data to each
        /// handler.
        /// </summary>
        public void PressActionButton(int index)
        {
            _actionButtons[index].GetComponent<InteractableComponent>().OnPointerClick(null);
            _actionButtons[index].OnPointerDown(null);
            DOVirtual.DelayedCall(0.1f, () =>
            {
                _actionButtons[index].OnPointerUp(null);
            });
        }

        /// <summary>
        /// Gives every action button the same uid through the components cached in Awake.
        /// </summary>
        public void SetInteractable(string uid)
        {
            foreach (var interactable in _interactables)
            {
                interactable.SetComponentUid(uid);
            }
        }

        #region Buttons

        /// <summary>
        /// Icons change only while the map button is active in the hierarchy. Home takes precedence
        /// over map, and the lock appears when neither is allowed: (true, false) shows the map
        /// icon, (false, false) the lock, and showHome true shows home whatever showMap is. The
        /// replace button follows showReplace in every case.
        /// </summary>
        public void ShowButtons(bool showMap, bool showHome, bool showReplace)
        {
            if (_mapButton.gameObject.activeInHierarchy)
            {
                _iconMap.gameObject.SetActive(showMap && !showHome);
                _iconHome.gameObject.SetActive(showHome);
                _iconLock.gameObject.SetActive(!showMap && !showHome);
            }

            _replaceButton.gameObject.SetActive(showReplace);
        }

        public void SelectMapButton(bool select)
        {
            _mapButton.ShowSelect(select);
        }
        public void SelectHomeButton(bool select)
        {
            _mapButton.ShowSelect(select);
        }

        public void SelectCraftButton(bool select)
        {
            _craftingButton.ShowSelect(select);
        }

        /// <summary>
        /// this == null uses Unity's overloaded comparison, which is true once the panel is
        /// destroyed, so a call that arrives after teardown returns quietly.
        /// </summary>
        public void ShowEnemyDamage(int amount)
        {
            if (this == null || gameObject == null || _damageText == null || _damageAnimator == null)
            {
                return;
            }

            _damageText.text = amount.ToString();
            _damageAnimator.SetTrigger("Damage");
        }

        #endregion

        public void ShowRedButtonForCraft(bool show)
        {
            _craftRedMark.SetActive(show);
        }
    }
}
