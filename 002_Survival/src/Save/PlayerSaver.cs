using System;
using Construct.Controllers;
using Containers.Controllers;
using Survival.Controllers;
using Zenject;

namespace Save
{
    /// <summary>
    /// Loads the player's inventories and then the raft when the level starts, and writes the
    /// inventories back into the player's save when it ends (the raft saves itself on each change).
    /// </summary>
    public class PlayerSaver : IInitializable, IDisposable
    {
        private readonly ContainersFactory _containers;
        private readonly PlayerManager _player;
        private readonly Builder _builder;

        public PlayerSaver(ContainersFactory containers, PlayerManager player, Builder builder)
        {
            _containers = containers;
            _player = player;
            _builder = builder;
        }

        public void Initialize()
        {
            _containers.Load(_player.GetPlayerJson());
            _builder.Load();
        }

        public void Dispose()
        {
            _containers.Save(_player.GetPlayerJson());
            _player.Save();
        }
    }
}
