using System;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Joys;
using Construct.Replace.Signals;
using Observer;
using Observer.Interfaces;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Views.UIView;
using UnityEngine;
using static Survival.Windows.CraftingStudiedManager;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The raft's main screen, the root of the scene's window stack (opened at start by its
    /// CodePoint): shows the status bar and the controls panel on the HUD, feeds its sticks to the player's input
    /// and opens the backpack, crafting, map and settings from its buttons; another window hides
    /// it and closing that window brings it back.
    /// </summary>
    public class HudControlsManager : IWindowManager, IRootWindow
    {
        /// <summary>The HUD buttons a PressButton signal names.</summary>
        public enum TypeButtons
        {
            Action,
            Backpack,
            Crafting,
            Map,
            Home,
            Replace,
            Settings
        }

        /// <summary>The station whose recipes the player crafts by hand.</summary>
        private const string HandCrafting = "Raft";

        private readonly UIHudControlsPanel _view;
        private readonly UIHudStatusBar _statusBar;
        private readonly HudPanelView _hud;
        private readonly JoysPlayer _joys;
        private readonly ScreenStateChange _screenState;
        private readonly Transitions _transitions;
        private readonly PressButton _pressButton;
        private readonly ReplaceSignals _replace;
        private readonly ScreenMessage _screenMessage;
        private readonly PlayerPositionManager _position;
        private readonly IObserverLite<Position> _positionState;
        private bool _tutorial;

        public HudControlsManager(UIHudControlsPanel view, UIHudStatusBar statusBar, HudPanelView hud, JoysPlayerSettings joys, ScreenStateChange screenState,
            PlayerManager player, Transitions transitions, PressButton pressButton, ReplaceSignals replace,
            ScreenMessage screenMessage, PlayerPositionManager position, ObserverManager observerManager)
        {
            _screenMessage = screenMessage;
            _position = position;
            _positionState = observerManager.GetObserver<Position>("PlayerPosition");
            _pressButton = pressButton;
            _replace = replace;
            _view = view;
            _statusBar = statusBar;
            _hud = hud;
            _joys = joys.Joys;
            _screenState = screenState;
            _transitions = transitions;
            // The HUD's move and look hints are shown on the first launch only.
            _tutorial = player.IsNewPlayer;
        }

        public void Show()
        {
            // The status bar comes back here from any window that lent it for its top slot.
            _statusBar.Attach(_hud.transform);
            _view.Attach(_hud.transform);
            Listen();
            _screenState.Fire(ScreenState.Viewport);
        }

        public void Listen()
        {
            _view.Listen(_joys, _transitions.Settings.Fire, () => _transitions.Backpack.Fire(string.Empty), () => OnCrafting(string.Empty),
                OnMap, _transitions.Exit.Fire, index => _pressButton.Fire(TypeButtons.Action), OnReplace,
                _view.ShowDublonDescription, _tutorial);
            _tutorial = false;
            _screenState.Listen(_view.OnScreenStateChange);
            _screenMessage.Listen(_view.ShowItemGet);
            _positionState.Update += ShowButtons;
            ShowButtons(_position.State);
        }

        /// <summary>On an island the map button shows home and nothing of the raft can be moved.</summary>
        private void ShowButtons(Position state)
        {
            var onIsland = state == Position.Island;
            _view.ShowButtons(true, onIsland, !onIsland);
        }

        public void Hide(Action onComplete)
        {
            Unlisten();
            _view.Detach();
            onComplete?.Invoke();
        }

        public void Unlisten()
        {
            _screenState.Unlisten(_view.OnScreenStateChange);
            _screenMessage.Unlisten(_view.ShowItemGet);
            _positionState.Update -= ShowButtons;
            _view.Unlisten();
        }

        /// <summary>The map button opens the map; on an island it is the way home.</summary>
        private void OnMap()
        {
            if (_position.State == Position.Island)
            {
                _transitions.BackToRaft.Fire();
                return;
            }

            _transitions.Map.Fire();
        }

        /// <summary>The replace button starts moving a placed piece.</summary>
        private void OnReplace()
        {
            _replace.InitReplace.Fire();
            _pressButton.Fire(TypeButtons.Replace);
        }

        /// <summary>Opens crafting with the recipe chosen (none for an empty uid).</summary>
        public void OnCrafting(string recipe)
        {
            _transitions.Crafting.Fire(new CraftOpenValue(HandCrafting, recipe));
        }

        /// <summary>Opens crafting on the construction the player still needs.</summary>
        public void CraftOpen(string recipe)
        {
            OnCrafting(recipe);
        }

        public void HideMapButtonFlash()
        {
            _view.SelectMapButton(false);
        }

        public class Transitions
        {
            public readonly OpenSignal<CraftingStudiedManager, CraftOpenValue> Crafting;
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<MapComplexManager> Map;
            public readonly OpenSignal<PauseManager> Settings;
            public readonly OpenSignal<BackToRaftManager> BackToRaft;
            public readonly OpenSignal<ExitFromGameManager> Exit;

            public Transitions(WindowsController window)
            {
                Crafting = window.Window<CraftingStudiedManager, CraftOpenValue>();
                Backpack = window.Window<BackpackManager, string>();
                Map = window.Window<MapComplexManager>();
                Settings = window.Window<PauseManager>();
                BackToRaft = window.Window<BackToRaftManager>();
                Exit = window.Window<ExitFromGameManager>();
            }
        }
    }
}
