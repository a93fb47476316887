/*
 * Side panel that creates one social button per settings entry inside a container and hands their
 * clicks to a single callback.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Map {
    public class SidePanel : AbstractPanel {
        private readonly List<SocialButton> _socials = new List<SocialButton>();

        [SerializeField]
        private SocialButton _prefab;

        [SerializeField]
        private Transform _container;

        /// <summary>
        /// Each call appends new buttons, so calling it twice duplicates them.
        /// </summary>
        public void Construct(List<SocialButton.Settings> list) {
            foreach (var settings in list) {
                var data = Object.Instantiate(_prefab, _container, false);
                data.Set(settings);
                _socials.Add(data);
            }
        }

        /// <summary>
        /// Only buttons already created by Construct get the callback.
        /// </summary>
        public void Listen(Action<SocialButton.Settings> onSocial) {
            foreach (var social in _socials) {
                social.Listen(onSocial);
            }
        }

        public override void Unlisten() {
            foreach (var social in _socials) {
                social.Unlisten();
            }
        }

        public void SetBack(bool value) { }
    }
}
