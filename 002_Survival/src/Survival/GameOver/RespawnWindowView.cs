/*
 * Displays the respawn window with the player's dublon count, priced respawn buttons, a matching
 * panel per option, and a bank button. Listen wires every respawn button to one callback with its
 * array index, so the chosen option arrives as an index. BlockedButton shakes the buttons of a
 * cost type and DisableButton disables their component. Show and Hide time their steps with
 * DOTween delayed calls.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class RespawnWindowView : AbstractWindowPrefab
    {
#pragma warning disable 649
        [SerializeField] private Text _dublonPlayer;
        [SerializeField] private ButtonWithCost[] _respawnButtons;
        [SerializeField] private RespawnPanelView[] _respawnPanels;
        [SerializeField] private UISimpleButton _bank;
        [SerializeField] private UIDublonView _dublonView;
#pragma warning restore 649

        public void SetPlayerDublon(int count)
        {
            _dublonPlayer.text = count.ToString();
        }

        public override void Show(Action listen)
        {
            gameObject.SetActive(true);
            // The listener is invoked 0.5 s after activation, and the dublon view is shown 0.1 s
            // later.
            DG.Tweening.DOVirtual.DelayedCall(0.5f, listen.Invoke);
            DG.Tweening.DOVirtual.DelayedCall(0.6f, _dublonView.Show);
        }

        public override void Hide(Action onComplete)
        {
            // The window stays visible for 0.9 s before deactivating and calling onComplete.
            DG.Tweening.DOVirtual.DelayedCall(0.9f, () =>
            {
                gameObject.SetActive(false);
                onComplete();
            });
        }

        public void Listen(Action<int> onButtons, Action onBank)
        {
            for (var index = 0; index < _respawnButtons.Length; index++)
            {
                _respawnButtons[index].Listen(onButtons, index);
            }

            _bank.Listen(onBank);
        }

        /// <summary>
        /// Swaps only the x of the two panels' local positions; each keeps its own y and z.
        /// </summary>
        public void SwapPanelsPosition(int index, int index2)
        {
            var x = _respawnPanels[index].transform.localPosition.x;
            _respawnPanels[index].transform.localPosition = new Vector3(_respawnPanels[index2].transform.localPosition.x,
                _respawnPanels[index].transform.localPosition.y 
                , _respawnPanels[index].transform.localPosition.z);

            _respawnPanels[index2].transform.localPosition = new Vector3(x,
                _respawnPanels[index2].transform.localPosition.y,
                _respawnPanels[index2].transform.localPosition.z);
        }

        /// <summary>
        /// Passes the panel's food and water amounts and its hp and clearing texts to the panel at
        /// index.
        /// </summary>
        public void SetPanel(int index, int food, int water, string hp, string clearInventory, string clearChest)
        {
            _respawnPanels[index].Set(food, water, hp, clearInventory, clearChest);
        }

        public override void Unlisten()
        {
            foreach (var button in _respawnButtons)
            {
                button.Unlisten();
            }

            _bank.Unlisten();
        }

        public void BlockedButton(ButtonWithCost.CostType type)
        {
            foreach (var button in _respawnButtons)
            {
                // Compares each button's own GetType result, which returns a cost type, with the
                // requested type.
                if (button.GetType() == type)
                {
                    BlockedButton(button);
                }
            }
        }

        private void BlockedButton(ButtonWithCost button)
        {
            // Completes and kills running tweens first, so repeated shakes start from the button's
            // resting position.
            DG.Tweening.ShortcutExtensions.DOKill(button.transform, true);
            button.transform.DOShakePosition(0.5f, 5, 10, 90, false, true);
        }

        public void SetButton(int index, int cost)
        {
            _respawnButtons[index].SetType(cost);
        }
        
        public void DisableButton(ButtonWithCost.CostType type)
        {
            foreach (var button in _respawnButtons)
            {
                if (button.GetType() == type)
                {
                    // Disables only the ButtonWithCost component; the button's GameObject stays
                    // active.
                    button.enabled = false;
                }
            }
        }
    }
}
