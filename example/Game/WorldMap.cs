/*
 * Builds the world map part of the raft scene in code: island spots beside the raft, the map
 * window and its camera, the island buttons and anchor path, the travel fade, and blank prefabs
 * registered under Resources paths such as "Islands/..." and "ResOnIsland/...". WorldMap fills
 * GameInstaller's private fields through Assets.Set with each field named as a string, so a
 * renamed field fails only at run time. MapGenerator, Animators and SetAnimator share MapIslands
 * and MapAnchors: the animator arrays are sized from these counts and filled by index in the same
 * loops that make the buttons. IslandPrefab and IslandPlaces make the blank island registered once
 * per island type.
 */
using Survival.Components;
using System;
using System.Reflection;
using Installers;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.GlobalMap.MapView.Other;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.IslandDrop;
using Survival.Islands.ResOnIsland;
using Survival.Islands.ResOnIsland.Model;
using Survival.Islands.View;
using Survival.Islands.View.Windows.View;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using DropContainers;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>Islands of the world map, one button and marker each (IslandsSystem order).</summary>
        private static readonly Survival.Islands.Data.Index[] MapIslands = {new(1, 1), new(1, 2), new(1, 3), new(1, 4)};

        /// <summary>Anchors on the map's path, one place each: place n-1 ends at anchor n.</summary>
        private const int MapAnchors = 3;

        /// <summary>
        /// The world map part: the islands around the raft, the map scene object (island buttons,
        /// the path of anchors, markers, the map camera), the travel timer and fade, the map's
        /// windows and the islands' data.
        /// </summary>
        static partial void WorldMap(GameInstaller installer)
        {
            // The two places sit at x = -25.5 and x = 25.5. With a ground 50 wide centred on its
            // place, each island's near edge lands at 25.5 - 25 = 0.5 from the raft's centre.
            var islands = new GameObject("IslandsGenerator").AddComponent<IslandsGenerator>();
            var place1 = MapChild<Transform>(islands.transform, "Place1");
            var place2 = MapChild<Transform>(islands.transform, "Place2");
            // Each island's ground (50 wide) reaches the raft's side, the second turned to face it, so
            // their scene trees, on their far sides, are farther from the other than an island's search (70).
            place1.position = new Vector3(-25.5f, 0, 0);
            place2.position = new Vector3(25.5f, 0, 0);
            // A 180 degree turn about y maps local (x, z) to (-x, -z). The tree at local (-20, 0,
            // -20) therefore lands at world x = 25.5 + 20 = 45.5 on this island, and at -25.5 - 20
            // = -45.5 on the first. The two trees are 91 apart.
            place2.rotation = Quaternion.Euler(0, 180, 0);
            // Array order is the order of the places: left of the raft first, then right.
            Assets.Set(islands, "_places", new[] {place1, place2});

            // The prefab is instantiated, so the scene holds its own named copy. An orthographic
            // size of 200 is half the view's height, so the camera shows 400 units vertically. The
            // map built below spans x 0 to 300 and y -50 to 60.
            var view = Object.Instantiate(Assets.Prefab<MapWindowView>());
            view.name = "MapWindowView";
            view.GetCamera().orthographic = true;
            view.GetCamera().orthographicSize = 200;
            var mover = new GameObject("UIMapMover").AddComponent<UIMapMover>();
            Assets.Set(mover, "_koefBorder", new[] {new Vector2(0.5f, 0.5f), new Vector2(1f, 1f)});
            // MapGenerator makes its objects as root objects of the scene, not as children of the
            // map window.
            MapGenerator();

            Object.Instantiate(Assets.Prefab<SwimIslandWindow>()).name = "SwimIslandWindow";
            // The fade is built with its Animator and Image. It is deactivated only after its
            // timings are set, so it starts hidden.
            var shading = new GameObject("Shading", typeof(Animator), typeof(Image)).AddComponent<Shading>();
            Assets.Set(shading, "_timeToCreateBoat", 0.5f);
            Assets.Set(shading, "_timeToEnd", 1f);
            shading.gameObject.SetActive(false);

            // One prefab per IslandTypes name is registered under "Islands/<Name>Island", the path
            // IslandPrefab's summary gives. Each name gets a separate prefab.
            foreach (var type in Enum.GetNames(typeof(IslandTypes)))
            {
                StandIn.RegisterResource("Islands/" + type + "Island", IslandPrefab(type + "Island"));
            }

            foreach (var res in Enum.GetNames(typeof(ResType)))
            {
                // A live resource is on the ResOnIsland layer, where the tools' blows find it.
                var resource = StandIn.CreatePrefab(res, typeof(BoxCollider));
                // Live resources go on "ResOnIsland". The island's own tree in IslandPrefab uses
                // "ResOnIslandExisting" instead.
                resource.layer = LayerMask.NameToLayer("ResOnIsland");
                StandIn.RegisterResource("ResOnIsland/" + res, resource);
            }

            foreach (var trash in new[] {"Plastic", "Scrap"})
            {
                var pickable = StandIn.CreatePrefab(trash, typeof(BoxCollider)).AddComponent<PickableComponent>();
                // Each pickable's uid is its own name, so the prefab at "Islands/Trash/Plastic"
                // carries uid "Plastic".
                Assets.Set(pickable, "_uid", trash);
                StandIn.RegisterResource("Islands/Trash/" + trash, pickable.gameObject);
            }

            foreach (var (chest, type) in new[] {("ChestOpen", TypeDropContainers.Open), ("ChestClosed", TypeDropContainers.Close), ("ChestClosed2", TypeDropContainers.Close2), ("ChestMain", TypeDropContainers.Main)})
            {
                var container = StandIn.CreatePrefab(chest, typeof(BoxCollider)).AddComponent<DropContainerComponent>();
                // The Uid is the enum member's name, not the prefab's name. For example,
                // "ChestClosed2" gets Uid "Close2" and "ChestOpen" gets "Open".
                container.Uid = type.ToString();
                container.TypeDropContainers = type;
                StandIn.RegisterResource("DropContainers/" + chest, container.gameObject);
            }

            var prefabs = Assets.Survival<IslandPrefabs>("IslandPrefabs");
            // The items are attached to the IslandPrefabs asset before the installer receives that
            // same asset.
            Assets.Set(prefabs, "_items", Assets.Survival<Items>("Items"));
            Assets.Set(installer, "_islandsSystem", Assets.Survival<IslandsSystem>("IslandsSystem"));
            Assets.Set(installer, "_anchorsTrip", Assets.Survival<AnchorsTrip>("AnchorsTrip"));
            Assets.Set(installer, "_anchorRequired", Assets.Survival<AnchorRequired>("AnchorRequired"));
            Assets.Set(installer, "_islandPrefabs", prefabs);
            Assets.Set(installer, "_islandRequired", Assets.Survival<IslandRequired>("IslandRequired"));
            Assets.Set(installer, "_islandMarkerData", Assets.Survival<IslandMarkerData>("IslandMarkerData"));
            Assets.Set(installer, "_islandsEnvironment", Assets.Survival<IslandsEnvironmentObjects>("IslandsEnvironmentObjects"));
            Assets.Set(installer, "_resOnIsland", Assets.Survival<ResOnIslandData>("ResOnIslandData"));
            Assets.Set(installer, "_resOnIslandPrefabs", Assets.Survival<ResOnIslandPrefabs>("ResOnIslandPrefabs"));
            Assets.Set(installer, "_islandDrop", Assets.Survival<IslandDropData>("IslandDropData"));
            Assets.Set(installer, "_worldTime", Assets.Survival<Other.ScriptableObject.WorldTime>("WorldTime"));
            Assets.Set(installer, "_trashPrefabs", Assets.Survival<TrashPrefabs>("TrashPrefabs"));
            Assets.Set(installer, "_dropPrefabs", Assets.Survival<Survival.Islands.Data.Drop.DropPrefabs>("DropPrefabs"));
            Assets.Set(installer, "_mapComplexView", Assets.Prefab<MapComplexView>());
            Assets.Set(installer, "_mapPanelView", Assets.Prefab<MapPanelView>());
            Assets.Set(installer, "_anchorSwimWindow", Assets.Prefab<AnchorSwimWindow>());
            Assets.Set(installer, "_swimToIslandWindow", Assets.Prefab<SwimToIslandWindow>());
            Assets.Set(installer, "_islandConditionsView", Assets.Prefab<IslandConditionsView>());
            Assets.Set(installer, "_noBoatWindow", Assets.Prefab<NoBoatWindow>());
            Assets.Set(installer, "_needWaterFoodWindow", Assets.Prefab<NeedWaterFoodWindow>());
            Assets.Set(installer, "_radarPanel", Assets.Prefab<Survival.Views.UIPanels.UIRadarPanel>());
            Assets.Set(installer, "_rewardView", Assets.Prefab<Survival.Views.UIPanels.UIRewardView>());
            Assets.Set(installer, "_backToRaftPopup", Assets.Prefab<Survival.Views.UIView.UIBackToRaftPopup>());
            Assets.Set(installer, "_exitFromGameView", Assets.Prefab<Survival.Views.UIView.UIExitFromGameView>());
        }

        /// <summary>
        /// The map drawn on layer "Map": an island button per island, a path place per anchor
        /// (two points, the last one the anchor's button), the island markers, the highlights and
        /// the locked-island notice, with a pulse animator per island and anchor.
        /// </summary>
        private static void MapGenerator()
        {
            var generator = new GameObject("MapIslandGenerator").AddComponent<MapIslandGenerator>();
            var root = generator.transform;
            var positions = MapChild<Transform>(root, "IslandPositions");
            var markers = MapChild<Transform>(root, "IslandMarkers");
            // The array gets one slot per entry in MapIslands, four here. The loop below fills
            // every slot by the same index.
            var islandAnimators = Animators(generator, "_islandAnimators", MapIslands.Length);
            for (var i = 0; i < MapIslands.Length; i++)
            {
                var button = MapChild<UIMapButton>(positions, "Island" + MapIslands[i]);
                button.gameObject.AddComponent<SpriteRenderer>();
                // Buttons zigzag 100 apart: i = 0 at (0, 0), 1 at (100, 50), 2 at (200, 0), 3 at
                // (300, 50). Each marker sits 10 above its button.
                button.transform.position = new Vector3(100 * i, 50 * (i % 2), 0);
                // The animator entry is keyed by the island's uid and points at the button's own
                // Animator.
                SetAnimator(islandAnimators, i, MapIslands[i].GetUid(), button.gameObject.AddComponent<Animator>());
                var marker = MapChild<MarkerButton>(markers, "Marker" + MapIslands[i]);
                marker.gameObject.AddComponent<UIMapButton>();
                marker.gameObject.AddComponent<SpriteRenderer>();
                marker.transform.position = button.transform.position + Vector3.up * 10;
                // The marker holds the island's index, so a marker button can tell which island it
                // stands for.
                Assets.Set(marker, "_index", MapIslands[i]);
            }

            var path = MapChild<PathOnMap>(root, "Path");
            Assets.Set(path, "_player", MapChild<Transform>(path.transform, "Player").gameObject);
            var places = new GameObject[MapAnchors];
            var anchorAnimators = Animators(generator, "_anchorAnimators", MapAnchors);
            for (var i = 0; i < MapAnchors; i++)
            {
                // Places are named Place1 to Place3 and parented under the path. Their order in
                // the array is the order along the path.
                places[i] = MapChild<Transform>(path.transform, "Place" + (i + 1)).gameObject;
                MapChild<PathMarker>(places[i].transform, "Point").transform.position = new Vector3(100 * i + 50, -50, 0);
                var anchor = MapChild<PathMarker>(places[i].transform, "Anchor" + (i + 1));
                // Anchor i + 1 sits at x = 100 * (i + 1), the same x as island button i + 1, with
                // its point halfway before it. For i = 0, the point is at (50, -50) and the anchor
                // at (100, -50).
                anchor.transform.position = new Vector3(100 * i + 100, -50, 0);
                // Anchor numbers start at 1. They match the animator uids "1", "2" and "3" set
                // just below.
                anchor.gameObject.AddComponent<AnchorViewUid>().Anchor = i + 1;
                anchor.gameObject.AddComponent<SpriteRenderer>();
                anchor.gameObject.AddComponent<UIMapButton>();
                SetAnimator(anchorAnimators, i, (i + 1).ToString(), anchor.gameObject.AddComponent<Animator>());
            }

            Assets.Set(path, "_placesOnPath", places);
            // MapChild gives the object an Animator first; NoIslandText is added beside it on the
            // same object.
            var noIsland = MapChild<Animator>(root, "NoIslandText").gameObject.AddComponent<NoIslandText>();
            MapChild<MeshRenderer>(noIsland.transform, "Text");
            Assets.Set(generator, "FirstLocationCameraPostion", MapChild<Transform>(root, "FirstLocation"));
            Assets.Set(generator, "_islandPositions", positions.gameObject);
            Assets.Set(generator, "_islandMarkers", markers.gameObject);
            Assets.Set(generator, "_path", path);
            Assets.Set(generator, "_noIslandText", noIsland);
            Assets.Set(generator, "_migForIsland", MapChild<MigAnimator>(root, "MigForIsland"));
            Assets.Set(generator, "_migForAnchor", MapChild<MigAnimator>(root, "MigForAnchor"));
        }

        /// <summary>
        /// A blank island (Resources "Islands/&lt;Type&gt;Island") with three places for resources and
        /// three each for drop containers, enemies and trash, and a tree of the scene's own.
        /// </summary>
        private static GameObject IslandPrefab(string name)
        {
            var island = StandIn.CreatePrefab(name).AddComponent<EnvironmentModel>();
            // The ground its movers (the player, the guards' character controllers) stand on, under all
            // its places, its top above the sea at the height of the feet of the player on the raft.
            var ground = island.gameObject.AddComponent<BoxCollider>();
            // The box is 1 high and centred at -0.1, so its top is at -0.1 + 0.5 = 0.4. This is
            // the ground height IslandPlaces uses for enemies.
            ground.center = new Vector3(0, -0.1f, 0);
            ground.size = new Vector3(50, 1, 50);
            var places = new Transform[3];
            for (var i = 0; i < places.Length; i++)
            {
                places[i] = StandIn.CreatePrefab("ResPlace" + i).transform;
                places[i].SetParent(island.transform, false);
                // Resource places stand at local (0, 0, 5), (5, 0, 5) and (10, 0, 5).
                places[i].localPosition = new Vector3(5 * i, 0, 5);
            }

            Assets.Set(island, "_resOnIslandPlaces", places);
            foreach (var field in new[] {"_placesForDropContainers", "_placesForEnemy", "_placesForTrash"})
            {
                // Each of the three kinds gets three spots, named after the field with an index
                // appended.
                Assets.Set(island, field, IslandPlaces(island.transform, field, 3));
            }

            // An empty array, not null, is set for these two lists.
            Assets.Set(island, "_placesForResources", new Transform[0]);
            var tree = StandIn.CreatePrefab("EnvironmentTree", typeof(BoxCollider)).AddComponent<ResOnIslandComponentMarker>();
            tree.Type = ResType.Tree;
            tree.gameObject.layer = LayerMask.NameToLayer("ResOnIslandExisting");
            tree.transform.SetParent(island.transform, false);
            tree.transform.localPosition = new Vector3(-20, 0, -20);

            Assets.Set(island, "_myDropContainers", new DropContainers.DropContainerComponent[0]);
            return island.gameObject;
        }

        /// <summary>
        /// Spots of one kind on an island prefab, apart from the others; an enemy's spot is where its
        /// middle stands, its half height (1) above the ground (0.4).
        /// </summary>
        private static Transform[] IslandPlaces(Transform island, string kind, int count)
        {
            var places = new Transform[count];
            for (var i = 0; i < count; i++)
            {
                places[i] = StandIn.CreatePrefab(kind + i).transform;
                places[i].SetParent(island, false);
                // For a count of 3, spots run along x at -10, -15 and -20. Their z is the length
                // of the field name, for example 24 for "_placesForDropContainers". Enemy spots
                // stand at y 1.4, which is the 0.4 ground plus the half height of 1.
                places[i].localPosition = new Vector3(-10 - 5 * i, kind == "_placesForEnemy" ? 1.4f : 0, kind.Length);
            }

            return places;
        }

        /// <summary>
        /// The generator's private animator list (Uid, Animator entries) set as the scene would.
        /// </summary>
        private static Array Animators(MapIslandGenerator generator, string field, int count)
        {
            // The element type is the generator's private nested type, found by reflection. If
            // that type is renamed, GetNestedType returns null and Array.CreateInstance throws.
            var type = typeof(MapIslandGenerator).GetNestedType("IslandAnimator", BindingFlags.NonPublic);
            var array = Array.CreateInstance(type, count);
            // The field holds this same array, so entries set into it later by SetAnimator show on
            // the generator.
            Assets.Set(generator, field, array);
            return array;
        }

        private static void SetAnimator(Array animators, int i, string uid, Animator animator)
        {
            // A new instance of the array's element type is made. Its Uid and Animator are set
            // before SetValue stores it. If the element type is a struct, the stored copy
            // therefore already carries both values.
            var entry = Activator.CreateInstance(animators.GetType().GetElementType());
            Assets.Set(entry, "Uid", uid);
            Assets.Set(entry, "Animator", animator);
            animators.SetValue(entry, i);
        }

        private static T MapChild<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // Every GameObject already has a Transform, so GetComponent returns it for T =
            // Transform. Other types are added.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
    }
}
