/*
 * Shows a single on-screen text message that fades in and out in response to signals. Awake
 * subscribes to show, hide and timed-hide signals, language changes and level unload, and Dispose,
 * run on level unload, hides the message and drops those subscriptions. The localization domain
 * and arguments of the last shown message are kept, so a language change can re-render the same
 * message in the new language. Fades run on the canvas group's alpha, and the visible flag only
 * turns true when a fade-in completes.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using DG.Tweening;
using Other.UISupport;
using Survival.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.TextMessage
{
    public class UITextMessage : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Text _text;

        [Inject] private TextMessageSignals _signals;
        [Inject] private LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        [Inject] private LocalizationSignal.OnLanguageChanged _languageChanged;
        [Inject] private LocalizationManager _localizationManager;

        /// <summary>
        /// Set true only when the fade-in tween completes, and set false as soon as a hide starts.
        /// </summary>
        private bool _visible;
        private bool _awaitHide;
        private Tweener _hide;
        private Tweener _show;

        /// <summary>
        /// Localization key and arguments of the message on screen. OnLanguage reads them to
        /// rebuild the text.
        /// </summary>
        private string _domain;
        private object[] _values;
        private float _savedAlpha;

        private Queue<System.Func<bool>> _showQueue = new Queue<Func<bool>>();
        private Queue<System.Func<bool>> _hideQueue = new Queue<Func<bool>>();

        private void Awake()
        {
            _languageChanged.Listen(OnLanguage);
            _unloadLevel.Listen(Dispose);

            _signals.Show.Listen(OnShow);
            _signals.Hide.Listen(OnHide);
            _signals.TimeHide.Listen(OnTimeHide);
        }

        private void Dispose()
        {
            Hide();

            _languageChanged.Unlisten(OnLanguage);

            _signals.Show.Unlisten(OnShow);
            _signals.Hide.Unlisten(OnHide);
            _signals.TimeHide.Unlisten(OnTimeHide);
            _unloadLevel.Unlisten(Dispose);
        }

        /// <summary>
        /// Moves the message to the start of its parent's children and starts it fully transparent.
        /// </summary>
        private void Start()
        {
            transform.SetAsFirstSibling();
            _canvasGroup.alpha = 0;
        }

        /// <summary>
        /// Every frame, swaps the text to a fixed replacement only when it exactly equals one fixed
        /// literal.
        /// </summary>
        public void Update()
        {
            if (_text.text == "去Panau岛。单击其标记，然后点击“开始”按钮")
            {
                _text.text = $"去帕诺岛。单击其标记，然后点击“开始”按钮";
            }
        }

        private void OnLanguage()
        {
            if (string.IsNullOrEmpty(_domain))
            {
                return;
            }

            // timer can change language after unload level
            if (_text == null)
            {
                return;
            }

            _text.text = _localizationManager.GetText(_domain, _values);
        }

        private void OnShow(string obj, object[] values)
        {
            Show(obj, values);
        }

        /// <summary>
        /// Ignores the request (returns false) while a message is already visible or still fading
        /// in, so a newer message does not replace one on screen.
        /// </summary>
        private bool Show(string obj, object[] values)
        {
            if (_visible || _show != null && _show.IsActive())
            {
                return false;
            }

            _domain = obj;
            _values = values;
            _text.text = _localizationManager.GetText(obj, values);
            Show();
            return true;
        }

        private void Show()
        {
            // Kills any running tween on the canvas group, such as a fade-out, before fading in
            // over 0.5 s.
            _canvasGroup.DOKill();
            _show = _canvasGroup
                .DoAlpha(1, 0.5f)
                .OnComplete(() => { _visible = true; });
        }

        private void OnHide()
        {
            Hide();
        }

        private bool Hide()
        {
            // Proceeds only if the message is visible or fading in, and no fade-out is already
            // running. Because && binds tighter than ||, an active hide tween always blocks.
            if (!_visible && !(_show != null && _show.IsActive()) || _hide != null && _hide.IsActive())
            {
                return false;
            }

            _canvasGroup.DOKill();
            _hide = _canvasGroup
                .DoAlpha(0, 0.5f);
            // Cleared right away rather than on completion, so a Show can start during the
            // fade-out. Its DOKill then cancels that fade-out.
            _visible = false;
            return true;
        }

        /// <summary>
        /// Blanks the message for the given seconds and then puts back the alpha it had when this
        /// was called.
        /// </summary>
        private void OnTimeHide(float time)
        {
            _savedAlpha = _canvasGroup.alpha;
            _canvasGroup.alpha = 0;
            DOVirtual.DelayedCall(time, () => _canvasGroup.alpha = _savedAlpha);
        }
    }
}
