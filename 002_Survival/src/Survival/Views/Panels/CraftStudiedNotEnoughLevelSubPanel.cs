/*
 * Fills the sub-panel shown when a recipe needs an unlock, with a description, a cost and an
 * unlock button. It can also be switched to a "construction required" form that keeps only the
 * description.
 */
using Containers.Controllers;
using Save;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using System;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class CraftStudiedNotEnoughLevelSubPanel : MonoBehaviour
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _description;
        [SerializeField] private Text _cost;

        [SerializeField] private UISimpleButton _unlockButton;

        public void Listen(Action onUnlock)
        {
            _unlockButton.Listen(onUnlock);
        }

        public void Unlisten()
        {
            _unlockButton.Unlisten();
        }

        public void Set(string text, int cost)
        {
            _description.text = text;
            _cost.text = cost.ToString();
        }

        /// <summary>
        /// Hides the header and the unlock button. Nothing here turns them back on, and Set does
        /// not restore them either.
        /// </summary>
        public void SetConstructionRequired(string text)
        {
            _description.text = text;
            _header.gameObject.SetActive(false);
            _unlockButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs every frame and swaps the description to a fixed replacement only when it exactly
        /// equals one fixed literal. Any other text is left alone.
        /// </summary>
        private void Update()
        {
            if (_description.text == "需要 Alembic立方体")
            {
                _description.text = "需要蒸馏箱";
            }
        }
    }
}
