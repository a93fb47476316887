/*
 * Zenject calls Initialize, which fires this window's own open signal so it shows when the scene
 * starts. Listen attaches the map and side panel to the view and starts both. Unlisten stops them
 * before the base class. The exit window is reached only through its open signal, which is handed
 * to the view.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Windows;
using Zenject;

namespace Survival.Map
{
    /// <summary>
    /// The lobby map window, opened when the scene starts: it holds the location markers and the
    /// side panel; Escape asks before leaving the game.
    /// </summary>
    public class MapManager : AbstractWindowManager, IRootWindow, IInitializable
    {
        private readonly MapView _view;
        private readonly IMap _map;
        private readonly SidePanelManager _sidePanel;
        private readonly OpenSignal<MapManager> _open;
        private readonly OpenSignal<ExitFromGameManager> _exit;

        public MapManager(MapView view, IMap map, SidePanelManager sidePanel, WindowsController windows) : base(view)
        {
            _view = view;
            _map = map;
            _sidePanel = sidePanel;
            _open = windows.Window<MapManager>();
            _exit = windows.Window<ExitFromGameManager>();
        }

        public void Initialize()
        {
            _open.Fire();
        }

        public override void Listen()
        {
            _view.Attach(_map);
            _view.Attach(_sidePanel);
            _map.Listen();
            _sidePanel.Listen();
            // The view gets the exit signal's Fire as its callback, so the exit window opens
            // through the windows controller and not directly.
            _view.Listen(_exit.Fire);
        }

        public override void Unlisten()
        {
            _map.Unlisten();
            _sidePanel.Unlisten();
            base.Unlisten();
        }
    }
}
