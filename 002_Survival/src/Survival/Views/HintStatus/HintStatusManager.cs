/*
 * Routes hint requests to one shared HintStatusView and keeps their close callbacks until the view
 * hides. Show either closes the hint when the same uid is tapped while it is visible, or points
 * the view at the new uid. Close hides the view and then runs each pending callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Views.HintStatus
{
    public class HintStatusManager
    {
        public enum HintDirection{
            Under,
            Above,
            Left,
            Right
        }

        private HintStatusView _view;
        private string _previous = null;
        
        private List<Action> _onClose = new List<Action>();

        public HintStatusManager(HintStatusView view)
        {
            _view = view;
        }

        public void Show(Vector2 point, string uid, HintDirection direction, HintStatusView.HintType type, Action onClose = null)
        {
            // Callbacks are added on every Show and run once on the next close, then removed.
            if(onClose != null)
                _onClose.Add(onClose);
            
            if(_view == null || _view.gameObject == null) return;
            
            // A second tap on the same uid while the hint is open closes it, and the callback just
            // added above also runs in that Close.
            if(_view.gameObject.activeSelf && _previous == uid) // click from another component
            {
                Close();
                return;
            }
            
            _previous = uid;
            _view.Show(null);
            _view.Show(point, uid, direction, Close, type);
        }

        public void Close()
        {
            if (_view != null && _view.gameObject != null && _view.gameObject.activeSelf)
            {
                _view.gameObject.SetActive(false);
                // Copying and clearing before invoking means a callback that calls Show again adds
                // to a fresh list rather than the one being run.
                var actions = _onClose.ToArray();
                _onClose.Clear();
                for (int i = 0; i < actions.Length; i++)
                {
                    var action = actions[i];
                    action?.Invoke();
                }
            }
        }
    }
}
