using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.GlobalMap;
using Survival.Islands;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Going back to the raft from an island (the HUD's map button, home there): OK leaves the
    /// island for its anchor, clears the island's resources and content and makes the islands
    /// around the raft anew, so the next landing finds their scene resources. An interstitial is
    /// readied when it opens and may show on the way back (InterstitialController paces them).
    /// </summary>
    public class BackToRaftManager : AbstractWindowManager, IPopUp
    {
        private readonly UIBackToRaftPopup _view;
        private readonly OnBack _onBack;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly PlayerPositionManager _position;
        private readonly IslandManager _islandManager;
        private readonly InterstitialController _interstitial;
        private readonly GlobalMapManager _globalMap;

        public BackToRaftManager(UIBackToRaftPopup view, OnBack onBack,
            PlayerOnIsland playerOnIsland, PlayerPositionManager position, IslandManager islandManager,
            InterstitialController interstitial, GlobalMapManager globalMap)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _playerOnIsland = playerOnIsland;
            _position = position;
            _islandManager = islandManager;
            _interstitial = interstitial;
            _globalMap = globalMap;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, _onBack.Fire, OnOk);
            _interstitial.PreloadForIsland();
        }

        private void OnOk()
        {
            var island = _position.Island;
            _position.SetAnchor(_position.Anchor);
            _islandManager.Destroy();
            _globalMap.GenerateIslands();
            _playerOnIsland.Fire(false, island);
            _onBack.Fire();
            _interstitial.ShowOnReturnIsland();
        }
    }
}
