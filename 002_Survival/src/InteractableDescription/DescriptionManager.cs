/*
 * Routes a tapped object's click signal to the manager registered for its object type, and from
 * there to the pop-up view of the kind that manager fills. Open pop-ups close on the hide signal.
 * Both lists are injected, and each lookup takes the first match, so a duplicate type leaves later
 * entries unused. The two listeners stay attached until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InteractableDescription.Abstracts;
using InteractableDescription.Signals;
using InteractableDescription.Test;
using InteractableDescription.Views;

namespace InteractableDescription
{
    /// <summary>
    /// Pairs each manager (by the object type it handles) with the pop-up view it fills, and shows
    /// one pop-up at a time.
    /// </summary>
    public class DescriptionManager : IDisposable
    {
        private readonly List<BaseDescriptionManager> _managers;
        private readonly List<BaseDescription> _descriptions;
        private readonly DescriptionClick _click;
        private readonly DescriptionHide _hide;

        public DescriptionManager(List<BaseDescriptionManager> managers, List<BaseDescription> descriptions,
            DescriptionClick click, DescriptionHide hide)
        {
            _managers = managers;
            _descriptions = descriptions;
            _click = click;
            _hide = hide;
            // Every view starts inactive, so no pop-up shows before the first tap.
            foreach (var description in _descriptions)
                description.gameObject.SetActive(false);

            _click.Listen(OnClick);
            _hide.Listen(OnHide);
        }

        public void Dispose()
        {
            _click.Unlisten(OnClick);
            _hide.Unlisten(OnHide);
        }

        private void OnClick(BaseObjectDescription obj)
        {
            var manager = _managers.FirstOrDefault(x => x.Type == obj.Type);
            // An object type with no manager, or a manager with no matching view, is ignored
            // silently.
            if (manager == null)
                return;

            var description = _descriptions.FirstOrDefault(x => x.Type == manager.TypeDescription);
            if (description == null)
                return;

            // A link pop-up opens over its description; any other pop-up replaces the open ones.
            if (obj.Type != Enums.ObjectDescriptionType.Link)
                OnHide();
            manager.Show(obj, description);
        }

        private void OnHide()
        {
            foreach (var description in _descriptions)
            {
                // Only active views are hidden, so closed ones are left untouched.
                if (description.gameObject.activeSelf)
                    description.Hide();
            }
        }
    }
}
