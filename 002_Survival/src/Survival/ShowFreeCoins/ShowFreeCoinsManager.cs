/*
 * Manages the free-coins HUD panel and its button. The Set signal, carrying a count and a max, and
 * the Hide signal drive visibility; sandbox mode or a zero count hide it. The reward shown and
 * offered is the first reward amount of the goods whose uid contains "coins_video". Pressing the
 * button opens the video-for-coins window with a confirm action that calls
 * RegularIAPsManager.OnVideo.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.ShowFreeCoins
{
    public class ShowFreeCoinsManager : IHud
    {
        public class Transitions
        {
            public readonly OpenSignal<VideoForDublonsManager, ItemsPurchasePopupManager.Data> VideoForDublons;

            public Transitions(WindowsController window)
            {
                // Resolves the open signal for the video window once, when the transitions object
                // is built.
                VideoForDublons = window.Window<VideoForDublonsManager, ItemsPurchasePopupManager.Data>();
            }
        }

        /// <summary>
        /// Carries a count and a max; only the count is read here.
        /// </summary>
        public class Set : Signal<int, int, Set>
        {
        }

        public class Hide : Signal<Hide>
        {
        }

        private readonly ShowFreeCoinsPanel _panel;
        private readonly Transitions _transitions;
        private readonly Windows.Panels.RegularIAPsManager _regularIaPsManager;
        private readonly GoodsDataBase _goods;

        private Goods _coinGoods;

        public ShowFreeCoinsManager(ShowFreeCoinsPanel panel, Transitions transitions, Hide hide, Set set,
            Windows.Panels.RegularIAPsManager regularIaPsManager, GoodsDataBase goods)
        {
            _panel = panel;
            _transitions = transitions;
            _regularIaPsManager = regularIaPsManager;
            _goods = goods;

            set.Listen(OnSet);
            hide.Listen(OnHide);
        }

        public string Uid => "ShowFreeCoins";
        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();
            // The panel starts hidden each time it is attached.
            OnHide();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            _panel.Listen(OnButton);
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        private void OnButton()
        {
            var data = new Windows.ItemsPurchasePopupManager.Data {OnYes = () => _regularIaPsManager.OnVideo()};
            // Expects such goods to exist; if none matches, Find returns null and reading Reward
            // throws.
            var currentGoods = _goods.All.ToList().Find(x => x.Uid.Contains(nameof(Windows.Panels.RegularIAPsManager.EState.coins_video)));
            data.Value = currentGoods.Reward[0].Amount;
            _transitions.VideoForDublons.Fire(data);
        }

        private void OnSet(int count, int max)
        {
            // Sandbox mode or a zero count hides the panel and skips the reward lookup.
            if (Save.SaveGameManager.SandboxEnabled || count == 0)
            {
                OnHide();
                return;
            }
            
            // The goods lookup and reward text run only once, on the first non-hidden Set; later
            // reward changes are not picked up.
            if (_coinGoods == null)
            {
                _coinGoods = _goods.All.ToList().Find(x => x.Uid.Contains(nameof(Windows.Panels.RegularIAPsManager.EState.coins_video)));
                _panel.Set(_coinGoods.Reward[0].Amount);
            }
            
            _panel.Show(cond: false);
        }

        private void OnHide()
        {
            _panel.Show(cond: false);
        }
    }
}
