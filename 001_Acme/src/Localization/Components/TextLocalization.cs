/*
 * Holds a localization id and key for a label and pushes the translated text to one registered
 * listener on enable, on start, on Set and whenever the language changes. Zenject calls Construct,
 * which subscribes to the language-changed and level-unload signals once. Dispose, run on unload
 * or destroy, removes both subscriptions. Sibling components register through Listen to receive
 * the text and display it.
 */
using System;
using Acme.Localization.Interfaces;
using UnityEngine;
using Zenject;
using Acme.Localization.Signals;
using Acme.Localization.Controllers;
using UnityEngine.UI;

namespace Acme.Localization.Components
{
    public sealed class TextLocalization : MonoBehaviour
    {
        /// <summary>
        /// Each frame, swaps three exact label texts for fixed replacements and leaves any other
        /// text alone. Labels without a Text are left alone.
        /// </summary>
        public void Update()
        {
            if (base.gameObject.GetComponent<Text>() == null)
            {
                return;
            }

            if (base.gameObject.GetComponent<Text>().text == "自由")
            {
                
                base.gameObject.GetComponent<Text>().text = "免费";
                
            }
            if (base.gameObject.GetComponent<Text>().text == "采取")
            {

                base.gameObject.GetComponent<Text>().text = "领取";

            }
            if (base.gameObject.GetComponent<Text>().text == "DOUBLOONS免费")
            {

                base.gameObject.GetComponent<Text>().text = "免费金币";

            }

        }

        /// <summary>
        /// Checked only for being non-empty by IsOk; lookups use _id.
        /// </summary>
        [SerializeField] private string _key;
        /// <summary>
        /// The id passed to GetById, set in the inspector or by Set.
        /// </summary>
        [SerializeField] private string _id;
        /// <summary>
        /// Only one listener is kept, so a later Listen replaces an earlier one.
        /// </summary>
        private Action<string> _listener;
        private ILocalizationInternal _localization;
        private LoadLevelManager.Signals.UnloadLevel _onUnload;
        /// <summary>
        /// True between Construct and Dispose; it guards against subscribing twice and against
        /// disposing when nothing was subscribed.
        /// </summary>
        private bool _initialized;
        [Inject]
        public void Construct(ILocalizationInternal localization, LoadLevelManager.Signals.UnloadLevel onUnload)
        {
            // If injection runs again, it returns here so the signals are not subscribed a second
            // time.
            if (_initialized)
            {
                return;
            }

            _onUnload = onUnload;
            _localization = localization;
            _onUnload.Listen(Dispose);
            localization.OnLanguageChanged.Listen(OnLanguageChanged);
            _initialized = true;

        }

        /// <summary>
        /// Returns obj's name followed by the names of this component's ancestors, not obj's,
        /// nearest first. For example, 'Label' under 'Panel' under 'Canvas' gives
        /// 'Label.Panel.Canvas'.
        /// </summary>
        private string GetGameObjectPath(GameObject obj)
        {
            var path = string.Empty;
            path += obj.name;

            for (var parent = base.transform.parent; parent != null; parent = parent.parent)
            {
                path = path + "." + parent.name;
            }

            return path;
        }

        private void OnLanguageChanged()
        {
            // Does nothing until a listener is registered, the service is injected and both the id
            // and the key are non-empty.
            if (_listener != null && _localization != null && this.IsOk)
            {
                _listener(_localization.GetById(_id));
            }
        }

        private void OnEnable()
        {
            OnLanguageChanged();
        }

        private void Start()
        {
            // Start runs after every sibling's Awake and OnEnable, so it reaches a listener that
            // registered after this component's OnEnable.
            OnLanguageChanged();
        }

        private void OnDestroy()
        {
            // Dispose needs the signals injected by Construct, so it runs only while subscribed.
            if (_initialized)
            {
                Dispose();
            }
        }

        private bool IsOk
        {
            get { return !string.IsNullOrEmpty(_id) && !string.IsNullOrEmpty(_key); }
        }

        public void Dispose()
        {
            _localization.OnLanguageChanged.Unlisten(OnLanguageChanged);
            _onUnload.Unlisten(Dispose);
            // Clearing the flag stops OnDestroy from unsubscribing a second time after an unload,
            // and lets a later Construct subscribe again.
            _initialized = false;
        }

        /// <summary>
        /// Позволяет получать оповещения об обновлении значения.
        /// </summary>
        /// <param name="listener">Действие при обновлении значения.</param>
        public void Listen(Action<string> listener)
        {
            _listener = listener;
        }

        /// <summary>
        /// Отменяет подписку на обновление значения.
        /// </summary>
        public void Unlisten()
        {
            _listener = null;
        }

        /// <summary>
        /// Устанавливает значение локализации из домена по определенному ключу.
        /// </summary>
        /// <param name="domain">Домен.</param>
        /// <param name="key">Ключ.</param>
        public void Set(string domain, string key)
        {
            _key = key;
            // Needs the injected service; the id is whatever the service maps this domain and key
            // to.
            _id = _localization.Id(domain, key);
            // Refreshes immediately so the listener gets the new text without waiting for a
            // language change.
            OnLanguageChanged();
        }
    }
}
