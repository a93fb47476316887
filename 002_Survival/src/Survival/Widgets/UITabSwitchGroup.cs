/*
 * Tab row in which each button, once Listen has run, marks its own tab selected and then passes
 * the tab's type to the listener. Tabs can also be selected from code, shown or hidden one by one,
 * or hidden together with the group.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Row of tabs, each named by a type; tapping a tab selects it and reports its type.
    /// </summary>
    public class UITabSwitchGroup : MonoBehaviour
    {
        [Serializable]
        public class Tab
        {
            public string Type;
            public UISimpleButton Button;
            public GameObject Selected;
        }

        [SerializeField] private Tab[] _tabs = new Tab[0];

        public void Listen(Action<string> onSwitch)
        {
            foreach (var tab in _tabs)
            {
                // Copied when Listen runs, so the closure reports the type the tab had at that
                // moment.
                var type = tab.Type;
                tab.Button.Listen(() =>
                {
                    // The selection is drawn before the listener runs, so the listener finds the
                    // new tab already marked.
                    SetSwitch(type);
                    onSwitch(type);
                });
            }
        }

        public void Unlisten()
        {
            foreach (var tab in _tabs)
            {
                tab.Button.Unlisten();
            }
        }

        public void SetSwitch(string type)
        {
            foreach (var tab in _tabs)
            {
                if (tab.Selected != null)
                {
                    // A type that no tab has clears every mark, and tabs that share a type are all
                    // marked.
                    tab.Selected.SetActive(tab.Type == type);
                }
            }
        }

        public void HideSwitches()
        {
            gameObject.SetActive(false);
        }

        public void SetSwitchVisible(string type, bool active)
        {
            // Reactivates the whole group, undoing HideSwitches, before showing or hiding the
            // matching buttons.
            gameObject.SetActive(true);
            foreach (var tab in _tabs)
            {
                if (tab.Type == type)
                {
                    tab.Button.gameObject.SetActive(active);
                }
            }
        }
    }
}
