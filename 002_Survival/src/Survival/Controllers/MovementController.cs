using System;
using Survival.Signals;
using Zenject;
using Index = Survival.Islands.Data.Index;

namespace Survival.Controllers
{
    /// <summary>
    /// Knows whether the player stands on an island or on the raft, from PlayerOnIsland.
    /// </summary>
    public class MovementController : IInitializable, IDisposable
    {
        private readonly PlayerOnIsland _playerOnIsland;
        private bool _onIsland;

        public MovementController(PlayerOnIsland playerOnIsland)
        {
            _playerOnIsland = playerOnIsland;
        }

        public void Initialize() => _playerOnIsland.Listen(OnPlayerOnIsland);

        public void Dispose() => _playerOnIsland.Unlisten(OnPlayerOnIsland);

        public bool IsOnIsland() => _onIsland;

        private void OnPlayerOnIsland(bool onIsland, Index index) => _onIsland = onIsland;
    }
}
