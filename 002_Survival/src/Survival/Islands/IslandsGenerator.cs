using System;
using System.Collections.Generic;
using Markers.Models;
using Markers.Signals;
using ResourceManager;
using Survival.GlobalMap.Data;
using Survival.Islands.Data;
using UnityEngine;
using Zenject;
using Index = Survival.Islands.Data.Index;

namespace Survival.Islands
{
    /// <summary>
    /// Puts the islands of the player's anchor around the raft, one per place in island order,
    /// each with a hud marker that open islands answer taps on.
    /// </summary>
    public class IslandsGenerator : MonoBehaviour
    {
        /// <summary>Marker height above the island's place.</summary>
        private const float MARKER_HEIGHT = 10f;
        private const float MARKER_SIZE = 15f;

        public class GeneratedIsland
        {
            public Index Index;
            public GameObject Island;
            public Marker Marker;
        }

        [SerializeField] private Transform[] _places = new Transform[0];

        [Inject] private IslandsSystem _islandsSystem;
        [Inject] private IslandPrefabs _prefabs;
        [Inject] private IslandMarkerData _markerData;
        [Inject] private ListenMarker _listenMarker;
        [Inject] private UnlistenMarker _unlistenMarker;

        private readonly List<GeneratedIsland> _islands = new List<GeneratedIsland>();
        /// <summary>Island models by uid, kept for the session once asked for.</summary>
        private readonly Dictionary<string, IslandModel> _models = new Dictionary<string, IslandModel>();
        private Func<Index, bool> _isOpen = index => false;
        private Action<Index> _onClick;

        /// <summary>
        /// Replaces the islands around the raft with those of the anchor; isOpen tells open islands
        /// and onClick takes taps on their markers.
        /// </summary>
        public void Generate(int anchor, Func<Index, bool> isOpen, Action<Index> onClick)
        {
            Clear();
            _isOpen = isOpen;
            _onClick = onClick;

            var places = _islandsSystem.GetIslandsFromAnchor(anchor);
            for (int i = 0; i < places.Count && i < _places.Length; i++)
            {
                var model = GetModel(places[i].Uid);
                model.Position = _places[i].position;
                var island = new GeneratedIsland {Index = model.Index, Island = CreateView(model, _places[i])};
                _islands.Add(island);
                ShowMarker(island);
            }
        }

        /// <summary>
        /// Puts the anchor's islands anew with the open check and tap callback given last.
        /// </summary>
        public void Generate(int anchor)
        {
            Generate(anchor, _isOpen, _onClick);
        }

        /// <summary>
        /// Redraws the marker of a generated island after its open state changed.
        /// </summary>
        public void UpdateMarker(Index index)
        {
            var island = _islands.Find(i => i.Index == index);
            if (island == null)
            {
                return;
            }

            HideMarker(island);
            ShowMarker(island);
        }

        /// <summary>
        /// The tutorial island when it stands around the raft; otherwise one with no Island object.
        /// </summary>
        public GeneratedIsland GetTutorialIsland()
        {
            return _islands.Find(i => i.Index.IsTutorial()) ?? new GeneratedIsland {Index = Index.GetTutorial()};
        }

        /// <summary>
        /// The island's model; one standing around the raft carries its place's position.
        /// </summary>
        public IslandModel GetModel(Index index)
        {
            if (!_models.TryGetValue(index.GetUid(), out var model))
            {
                model = new IslandModel(_islandsSystem.GetModelIsland(index).Type, index, transform.position);
                _models.Add(index.GetUid(), model);
            }

            return model;
        }

        /// <summary>
        /// The places of a generated island's view; null when it stands nowhere around the raft.
        /// </summary>
        public EnvironmentModel GetEnvironment(Index index)
        {
            var island = _islands.Find(i => i.Index == index);
            return island == null || island.Island == null ? null : island.Island.GetComponent<EnvironmentModel>();
        }

        /// <summary>
        /// Removes the islands and their markers.
        /// </summary>
        public void Clear()
        {
            foreach (var island in _islands)
            {
                HideMarker(island);
                if (island.Island != null)
                {
                    Destroy(island.Island);
                    _prefabs.DisposeIsland(GetModel(island.Index).IslandType);
                }
            }

            _islands.Clear();
        }

        private GameObject CreateView(IslandModel model, Transform place)
        {
            var resource = _prefabs.GetIsland(model.IslandType);
            var prefab = resource == null ? null : ResourceLoader.Get<GameObject>(_prefabs.GetPath(resource));
            return prefab == null ? null : Instantiate(prefab, place.position, place.rotation, transform);
        }

        private void ShowMarker(GeneratedIsland island)
        {
            var model = GetModel(island.Index);
            var data = _markerData.GetMarkerData(model.IslandType);
            var open = _isOpen(island.Index);
            var color = open ? Color.white : Color.gray;
            island.Marker = new Marker("island." + island.Index.GetUid(), data.Icon,
                model.Position + Vector3.up * MARKER_HEIGHT, MARKER_SIZE, color, color, false, open, true,
                () => _onClick?.Invoke(island.Index)) {Scale = data.ScaleFloat};
            _listenMarker.Fire(island.Marker);
        }

        private void HideMarker(GeneratedIsland island)
        {
            if (island.Marker != null)
            {
                _unlistenMarker.Fire(island.Marker);
                island.Marker = null;
            }
        }
    }
}
