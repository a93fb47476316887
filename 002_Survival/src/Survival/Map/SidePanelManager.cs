/*
 * Controls the side panel. It keeps only the social buttons whose Id appears in the localized
 * "Social.Networks" value, logs an analytics event on each click and opens that button's URL.
 */
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Localization.Interfaces;
using Other;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Survival.Map {
    public class SidePanelManager : IPanel {
        private readonly SidePanel _view;
        private readonly AnalyticsManager _analytics;

        [Inject]
        public SidePanelManager(
            SidePanel view,
            SocialButtonSettings settings,
            AnalyticsManager analytics,
            ILocalization localization) {
            _view = view;
            _analytics = analytics;

            var socials = localization.Get("Social.Networks");
            // Filtering happens once, here, with the language active at construction.
            _view.Construct(settings.SocialButtons
                .Where(button => socials.Contains(button.Id))
                .ToList());
        }

        public string Uid => "SidePanel";

        public void Attach(Transform parent) {
            _view.Attach(parent);
        }

        public void Detach() {
            _view.Detach();
        }

        public void Listen() {
            _view.Listen(OnSocial);
        }

        public void Unlisten() {
            _view.Unlisten();
        }

        public void AllowBack() {
            _view.SetBack(true);
        }

        public void DisallowBack() {
            _view.SetBack(false);
        }

        private void OnSocial(SocialButton.Settings settings) {
            // The analytics argument is named "url" but holds the button Id; the URL itself goes
            // only to OpenURL.
            var arguments = new Dictionary<string, object> {{"url", settings.Id}};
            _analytics.Event("social.click", arguments);

            Application.OpenURL(settings.Url);
        }

        /// <summary>
        /// true moves the panel to the first sibling position, so it draws behind its siblings;
        /// false moves it to the last, so it draws on top.
        /// </summary>
        public void SetSubling(bool atFirst) {
            if (atFirst) {
                _view.transform.SetAsFirstSibling();
            } else {
                _view.transform.SetAsLastSibling();
            }
        }
    }
}
