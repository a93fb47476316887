/*
 * Spawns an island's enemies, trash and drop containers and later removes them. Create fills the
 * model through Generate only while all three of its lists are empty, so later landings reuse the
 * first draw. It then spawns each entry at the place of the same index in the environment model
 * and records every object in this manager's lists. Destroy removes what was recorded and empties
 * the lists. The lists live on the manager rather than on an island, so each Create has to be
 * followed by Destroy before the next one.
 */
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.Survival.Islands;
using DropContainers;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Components;
using Survival.Controllers;
using Survival.Islands.Data;
using Survival.Islands.Data.Drop;
using Survival.Islands.Data.Enemies;
using Survival.Islands.IslandDrop;
using UnityEngine;
using Zenject;

namespace Survival.Islands
{
    /// <summary>
    /// What lives on an island besides its resources: enemies (EnemiesOnIslands), trash
    /// (TrashPrefabs by the environment's chances) and drop containers (IslandDropData, DropPrefabs),
    /// each on the island's own places and no more than its type allows. They are drawn into the
    /// island's model once and put on the island at each landing.
    /// </summary>
    public class IslandContentManager
    {
        private readonly EnemiesOnIslands _enemies;
        private readonly IslandsEnvironmentObjects _environment;
        private readonly TrashPrefabs _trash;
        private readonly DropPrefabs _drops;
        private readonly IslandDropData _islandDrop;
        private readonly EnemyFabric _enemyFabric;
        private readonly DropContainerManager _dropContainers;
        private readonly DiContainer _container;

        /// <summary>
        /// Filled by Create and emptied by Destroy.
        /// </summary>
        private readonly List<IEnemyManager> _spawnedEnemies = new List<IEnemyManager>();
        private readonly List<GameObject> _spawnedTrash = new List<GameObject>();
        private readonly List<Markers.Models.Marker> _trashMarkers = new List<Markers.Models.Marker>();
        /// <summary>
        /// Creates and removes the pickup markers for trash that carries a PickableComponent.
        /// </summary>
        private readonly PickableSpawner _pickables;
        private readonly List<DropContainerComponent> _spawnedContainers = new List<DropContainerComponent>();

        public IslandContentManager(EnemiesOnIslands enemies, IslandsEnvironmentObjects environment, TrashPrefabs trash,
            DropPrefabs drops, IslandDropData islandDrop, EnemyFabric enemyFabric, DropContainerManager dropContainers,
            DiContainer container, PickableSpawner pickables)
        {
            _pickables = pickables;
            _enemies = enemies;
            _environment = environment;
            _trash = trash;
            _drops = drops;
            _islandDrop = islandDrop;
            _enemyFabric = enemyFabric;
            _dropContainers = dropContainers;
            _container = container;
        }

        public void Create(IslandModel model, EnvironmentModel places)
        {
            // Without environment places nothing is spawned, and the model is not generated
            // either.
            if (places == null)
            {
                return;
            }

            // A model with any content is reused as it stands. A model whose draw came out
            // entirely empty is drawn again at the next Create.
            if (model.Enemies.Count == 0 && model.Trash.Count == 0 && model.Containers.Count == 0)
            {
                Generate(model, places);
            }

            for (var i = 0; i < model.Enemies.Count; i++)
            {
                // Enemy i goes to enemy place i. An enemy the fabric returns as null is not
                // tracked and so is never destroyed here.
                var place = places.GetPlaceForEnemy(i);
                var enemy = _enemyFabric.Create(model.Enemies[i].ToString(), place.position, place.rotation);
                if (enemy != null)
                {
                    _spawnedEnemies.Add(enemy);
                }
            }

            foreach (var trash in model.Trash)
            {
                // Parented to the trash place of the entry's index. With false, the prefab's local
                // offset is kept relative to that place.
                var obj = Object.Instantiate(_trash.Get(trash.Uid), places.GetPlaceForTrash(trash.Place), false);
                _spawnedTrash.Add(obj);
                // Trash lying on the island is picked up by its marker.
                var pickable = obj.GetComponent<PickableComponent>();
                if (pickable != null)
                {
                    _trashMarkers.Add(_pickables.CreateMarker(pickable));
                }
            }

            foreach (var drop in model.Containers)
            {
                // Spawned through the DI container so the container object's components get their
                // injections, parented under its drop place.
                var obj = _container.InstantiatePrefab(drop.Container.gameObject, places.GetPlaceForDropContainer(drop.Place));
                var component = obj.GetComponent<DropContainerComponent>();
                _dropContainers.CreateContainer(component, true);
                _spawnedContainers.Add(component);
            }

            // The island's own crates are new with each landing's island and leave with it.
            foreach (var own in places.GetMyDropContainers())
            {
                _dropContainers.CreateContainer(own, true);
                _spawnedContainers.Add(own);
            }
        }

        /// <summary>Takes off the island what Create put there.</summary>
        public void Destroy()
        {
            // The island's enemies, alive or dead, leave with it.
            foreach (var enemy in _spawnedEnemies)
            {
                // Each enemy is torn down in this order: its own Destroy, its marker, the fabric's
                // destroy, then the drop container on its object.
                enemy.Destroy();
                enemy.GetObject.GetComponent<BaseDamageableView>()?.DestroyEnemyMarker();
                _enemyFabric.Destroy(enemy.GetObject, false);
                _dropContainers.FullDestroy(enemy.GetObject.GetComponent<DropContainerComponent>());
            }

            // The containers list also holds the island's own crates, so they are fully destroyed
            // here as well.
            _spawnedTrash.ForEach(Object.Destroy);
            _trashMarkers.ForEach(_pickables.RemoveMarker);
            _trashMarkers.Clear();
            _spawnedContainers.ForEach(_dropContainers.FullDestroy);
            _spawnedEnemies.Clear();
            _spawnedTrash.Clear();
            _spawnedContainers.Clear();
        }

        private void Generate(IslandModel model, EnvironmentModel places)
        {
            var type = model.IslandType;
            // Capped by the island type's limit and by the places this island has. If the type
            // allows 5 and the island has 3 places, only the first 3 enemies are taken.
            var enemyPlaces = Mathf.Min(_environment.GetMaxEnemiesPlacesForIsland(type), places.GetMaxEnemyPlaces());
            model.Enemies.AddRange(_enemies.GetEnemies(model.Index).Take(enemyPlaces));

            var trash = _environment.GetAvailableTrash();
            // Weighted draw, one per trash place: weights 2, 3 and 5 give chances 10. A draw of 4
            // goes to 2 after the first item and to -1 at the second, so the second item is
            // picked. With no trash or zero total weight, no trash is placed.
            var chances = trash.Sum(t => t.Probability);
            var trashPlaces = Mathf.Min(_environment.GetMaxTrashPlacesForIsland(type), places.GetMaxTrashPlaces());
            for (var place = 0; place < trashPlaces && chances > 0; place++)
            {
                var draw = Random.Range(0, chances);
                var picked = trash.First(t => (draw -= t.Probability) < 0);
                model.Trash.Add(new TrashForIsland(picked.Uid, place));
            }

            // Container p of the island's list takes drop place p. If its type has no prefab
            // paths, the place stays empty and is not given to a later container.
            var containers = _islandDrop.GetDropContainers(model.Index.GetUid());
            var dropPlaces = Mathf.Min(_environment.GetMaxContainerPlacesForIsland(type), places.GetMaxDropPlaces());
            for (var place = 0; place < containers.Count && place < dropPlaces; place++)
            {
                var paths = GetPaths(containers[place]);
                if (paths.Length == 0)
                {
                    continue;
                }

                // One prefab path is chosen at random from its type's list and loaded by path.
                var prefab = ResourceManager.ResourceLoader.Get<GameObject>(paths[Random.Range(0, paths.Length)]);
                model.Containers.Add(new DropContainersForIsland {Container = prefab.GetComponent<DropContainerComponent>(), Place = place});
            }
        }

        private string[] GetPaths(TypeDropContainers type)
        {
            switch (type)
            {
                case TypeDropContainers.Open:
                    return _drops.GetOpenChests();
                case TypeDropContainers.Close:
                    return _drops.GetClosedChests();
                case TypeDropContainers.Close2:
                    return _drops.GetClosed2Chests();
                case TypeDropContainers.Main:
                    return _drops.GetMainChests();
                default:
                    // Unknown container types have no paths, so their place is skipped.
                    return new string[0];
            }
        }
    }
}
