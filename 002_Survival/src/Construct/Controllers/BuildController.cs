using System;
using Construct.Model;
using Construct.Replace.Signals;
using Containers;
using Containers.Models;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Widgets;
using UnityEngine;
using Zenject;
using static Survival.Windows.Panels.HudControlsManager;

namespace Construct.Controllers
{
    /// <summary>
    /// Build mode: a construction crafted or chosen (CraftBuilding, with the cell that holds it and
    /// the caller's callbacks for built, cancelled and refused) turns the player toward a free spot
    /// and follows the aim as a ghost, right on a free supported cell, wrong elsewhere; the HUD's
    /// replace button turns it (RotateBuilding). The action button sets it down and pays one item
    /// of the cell, or is refused; the mode ends when the cell is empty or on ResetReplace.
    /// </summary>
    public class BuildController : IInitializable, ILateDisposable, IStepable
    {
        private const Air _wallAir = Air.All & ~Air.Ground & ~Air.Center;

        private readonly Builder _builder;
        private readonly Building _building;
        private readonly Constructions _constructions;
        private readonly Coordinates _coordinates;
        private readonly HorizontalPlane _plane;
        private readonly BuilderPreview _preview;
        private readonly Camera _camera;
        private readonly IStorage _inventory;
        private readonly CraftBuilding _craftBuilding;
        private readonly PressButton _pressButton;
        private readonly ReplaceSignals _replaceSignals;
        private readonly FindConstructionPlace _findConstructionPlace;

        private Construction _construction;
        private Cell _cell;
        private Action _onBuilt;
        private Action _onCancel;
        private Action _onRefused;

        public BuildController(Builder builder, Building building, Constructions constructions, Coordinates coordinates,
            HorizontalPlane plane, BuilderPreview preview, Camera camera, IStorage inventory, CraftBuilding craftBuilding,
            PressButton pressButton, ReplaceSignals replaceSignals, FindConstructionPlace findConstructionPlace)
        {
            _builder = builder;
            _building = building;
            _constructions = constructions;
            _coordinates = coordinates;
            _plane = plane;
            _preview = preview;
            _camera = camera;
            _inventory = inventory;
            _craftBuilding = craftBuilding;
            _pressButton = pressButton;
            _replaceSignals = replaceSignals;
            _findConstructionPlace = findConstructionPlace;
        }

        public bool IsPaused => _construction == null;

        public void Initialize()
        {
            _craftBuilding.Listen(OnCraftBuilding);
            _pressButton.Listen(OnPress);
            _replaceSignals.ResetReplace.Listen(OnReset);
            _replaceSignals.InitReplace.Listen(OnRotate);
        }

        public void LateDispose()
        {
            _craftBuilding.Unlisten(OnCraftBuilding);
            _pressButton.Unlisten(OnPress);
            _replaceSignals.ResetReplace.Unlisten(OnReset);
            _replaceSignals.InitReplace.Unlisten(OnRotate);
        }

        public void Step()
        {
            Aim(_construction, out _, out _);
        }

        /// <summary>
        /// Where the aim puts the construction: a cell's middle for ground and centre pieces, the
        /// nearest edge of the cell for walls, turned as Coordinates orients that cell. Shows the
        /// ghost there and tells whether the cell is free and supported (a ground piece at height
        /// 0 needs no support, as BuilderHelper counts it).
        /// </summary>
        public bool Aim(Construction construction, out Vector3 position, out Quaternion rotation)
        {
            rotation = Quaternion.identity;
            if (!_plane.Cast(_camera.transform.position, _camera.transform.rotation, out var hit))
            {
                position = hit;
                _preview.Hide();
                return false;
            }

            // The hit lies on the floor plane; a hair above it keeps rounding on that floor.
            position = _coordinates.Floor(hit + Vector3.up * 0.01f);
            if (construction.Placement == _wallAir)
            {
                var offset = hit - position;
                position += Mathf.Abs(offset.x) > Mathf.Abs(offset.z)
                    ? new Vector3(Mathf.Sign(offset.x) * 0.5f, 0, 0)
                    : new Vector3(0, 0, Mathf.Sign(offset.z) * 0.5f);
            }

            var location = _coordinates.ToGrid(position);
            rotation = _coordinates.Orientation(location);
            var free = _building.IsEmpty(position, construction.Placement) &&
                       (location.Z == 0 && construction.Placement == Air.Ground ||
                        _builder.HasSupport(new Section(location, construction.Placement, construction.Uid, position, rotation)));
            if (free)
            {
                _preview.Right(construction, position, rotation);
            }
            else
            {
                _preview.Wrong(construction, position, rotation);
            }

            return free;
        }

        private void OnCraftBuilding(Cell cell, Action onBuilt, Action onCancel, Action onRefused)
        {
            var construction = cell.Thing == null ? null : _constructions.Find(cell.Thing.Uid.Uid);
            if (construction == null)
            {
                return;
            }

            _construction = construction;
            _cell = cell;
            _onBuilt = onBuilt;
            _onCancel = onCancel;
            _onRefused = onRefused;
            _replaceSignals.CraftBuilding.Fire();
            _findConstructionPlace.Fire(construction.Uid);
        }

        private void OnPress(TypeButtons button)
        {
            if (_construction == null || button != TypeButtons.Action)
            {
                return;
            }

            if (!Aim(_construction, out var position, out var rotation) ||
                _builder.Create(_construction, _construction.Placement, position, rotation) == null)
            {
                _onRefused?.Invoke();
                return;
            }

            _cell.Remove(1);
            _inventory.Fire();
            var onBuilt = _onBuilt;
            if (_cell.IsEmpty())
            {
                Leave();
                _replaceSignals.ResetReplace.Fire();
            }

            onBuilt?.Invoke();
        }

        /// <summary>
        /// The HUD's replace button turns the piece being placed.
        /// </summary>
        private void OnRotate()
        {
            if (_construction != null)
            {
                _replaceSignals.RotateBuilding.Fire();
            }
        }

        private void OnReset()
        {
            if (_construction == null)
            {
                return;
            }

            var onCancel = _onCancel;
            Leave();
            onCancel?.Invoke();
        }

        private void Leave()
        {
            _construction = null;
            _cell = null;
            _onBuilt = _onCancel = _onRefused = null;
            _preview.Hide();
        }
    }
}
