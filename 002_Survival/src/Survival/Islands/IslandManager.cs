using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival.Ai.Enemy;
using Survival.GlobalMap;
using Survival.Islands.Data;
using Survival.Islands.Data.Enemies;
using Survival.Islands.ResOnIsland;
using Survival.Islands.View;
using Survival.Islands.View.Windows.Managers;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using Index = Survival.Islands.Data.Index;

namespace Survival.Islands
{
    /// <summary>
    /// A trip to an island: checks the island's requirements, offers the pre-trip popup, then runs
    /// the fade, the travel timer and the landing with the island's resources and enemies.
    /// </summary>
    public class IslandManager
    {
        private readonly IslandCheckConditions _conditions;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly SwimToIslandWindowManager _swimToIsland;
        private readonly OpenSignal<SwimToIslandWindowManager> _openSwimToIsland;
        private readonly SwimIslandWindow _swimWindow;
        private readonly Shading _shading;
        private readonly AvailablePlacesManager _places;
        private readonly PlayerPositionManager _position;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly SpawningResOnIslandManager _resources;
        private readonly IslandRewardManager _reward;
        private readonly EnemiesOnIslands _enemies;
        private readonly EnemyFabric _enemyFabric;

        private IslandModel _model;

        public IslandManager(IslandCheckConditions conditions, IslandsGenerator islandsGenerator,
            SwimToIslandWindowManager swimToIsland, WindowsController windows, SwimIslandWindow swimWindow,
            Shading shading, AvailablePlacesManager places, PlayerPositionManager position,
            PlayerOnIsland playerOnIsland, SpawningResOnIslandManager resources, IslandRewardManager reward,
            EnemiesOnIslands enemies, EnemyFabric enemyFabric)
        {
            _enemies = enemies;
            _enemyFabric = enemyFabric;
            _conditions = conditions;
            _islandsGenerator = islandsGenerator;
            _swimToIsland = swimToIsland;
            _openSwimToIsland = windows.Window<SwimToIslandWindowManager>();
            _swimWindow = swimWindow;
            _shading = shading;
            _places = places;
            _position = position;
            _playerOnIsland = playerOnIsland;
            _resources = resources;
            _reward = reward;
        }

        /// <summary>The island of the trip being offered or made.</summary>
        public IslandModel GetModel()
        {
            return _model;
        }

        /// <summary>
        /// Offers the trip to the island when its requirements are met; otherwise
        /// IslandCheckConditions shows what is missing.
        /// </summary>
        public void TryVisit(Index index)
        {
            _model = _islandsGenerator.GetModel(index);
            if (!_conditions.CheckRequirements(_model))
            {
                return;
            }

            _swimToIsland.SetIslandManager(this);
            _swimToIsland.SetParameters(_conditions.GetCost(index));
            _swimToIsland.SetDescription(_model.GetDescription());
            _openSwimToIsland.Fire();
        }

        /// <summary>
        /// Whether the island's requirements are still met when the trip starts.
        /// </summary>
        public bool IsNorm()
        {
            return _model != null && _conditions.CheckRequirements(_model);
        }

        /// <summary>
        /// Fades out, then the travel timer counts the seconds down; when it closes the player lands.
        /// </summary>
        public void MovingToIsland(int seconds)
        {
            _swimWindow.SetFastMoved(seconds);
            _swimWindow.Listen(OnArrive);
            _shading.ShowShading(() => _swimWindow.SetTimer(seconds), true);
        }

        private void OnArrive()
        {
            _shading.ShowShading(Land, false);
        }

        private void Land()
        {
            var index = _model.Index;
            _model.InMoving = false;
            _places.VisitIsland(index);
            _position.SetIsland(index);
            _resources.Create(_model, _islandsGenerator.GetEnvironment(index));
            SpawnEnemies(index, _islandsGenerator.GetEnvironment(index));
            _playerOnIsland.Fire(true, index);
            _reward.Offer(index);
        }

        /// <summary>
        /// The island's enemies (drawn from EnemiesOnIslands) stand at its enemy places, one each;
        /// those beyond the places stand at the island itself.
        /// </summary>
        private void SpawnEnemies(Index index, EnvironmentModel environment)
        {
            if (environment == null)
                return;
            var enemies = _enemies.GetEnemies(index);
            for (var i = 0; i < enemies.Count; i++)
            {
                var place = environment.GetPlaceForEnemy(i);
                _enemyFabric.Create(enemies[i].ToString(), place.position, place.rotation);
            }
        }
    }
}
