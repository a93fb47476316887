using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace.Signals;
using Containers;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Widgets;
using Things.Enums;
using UnityEngine;
using Zenject;
using static Survival.Windows.Panels.HudControlsManager;

namespace Construct.Replace
{
    /// <summary>
    /// The built pieces under the aim. A hammer in hand and the action button open a piece's
    /// upgrade. Moving a built piece: the HUD's replace button (InitReplace) starts the mode and,
    /// tapped again before a choice, ends it; the action button picks the piece in the aimed cell
    /// (a centre piece before the ground under it) when nothing stands on it (ChooseReplace). The
    /// piece leaves the grid and its ghost follows the aim; the replace button turns it, the
    /// action button sets it on a free supported cell (its station or crate follows, the raft is
    /// saved) and ResetReplace ends the mode, putting an unmoved piece back.
    /// </summary>
    public class ReplaceController : IInitializable, ILateDisposable, IStepable
    {
        private readonly Builder _builder;
        private readonly Building _building;
        private readonly BuildController _buildController;
        private readonly Coordinates _coordinates;
        private readonly HorizontalPlane _plane;
        private readonly Camera _camera;
        private readonly ReplaceSignals _replaceSignals;
        private readonly PressButton _pressButton;
        private readonly BuilderPreview _preview;
        private readonly IStorage _inventory;
        private readonly OpenSignal<ConstructionUpgradeManager, string> _upgrade;

        private bool _active;
        private ConstructionInstance _instance;

        public ReplaceController(Builder builder, Building building, BuildController buildController, Coordinates coordinates,
            HorizontalPlane plane, Camera camera, ReplaceSignals replaceSignals, PressButton pressButton, BuilderPreview preview,
            IStorage inventory, WindowsController windows)
        {
            _builder = builder;
            _building = building;
            _buildController = buildController;
            _coordinates = coordinates;
            _plane = plane;
            _camera = camera;
            _replaceSignals = replaceSignals;
            _pressButton = pressButton;
            _preview = preview;
            _inventory = inventory;
            _upgrade = windows.Window<ConstructionUpgradeManager, string>();
        }

        public bool IsPaused => _instance == null;

        public void Initialize()
        {
            _replaceSignals.InitReplace.Listen(OnInit);
            _replaceSignals.ChooseReplace.Listen(OnChoose);
            _replaceSignals.ResetReplace.Listen(OnReset);
            _pressButton.Listen(OnPress);
        }

        public void LateDispose()
        {
            _replaceSignals.InitReplace.Unlisten(OnInit);
            _replaceSignals.ChooseReplace.Unlisten(OnChoose);
            _replaceSignals.ResetReplace.Unlisten(OnReset);
            _pressButton.Unlisten(OnPress);
        }

        public void Step()
        {
            _buildController.Aim(_builder.GetElement(_instance.Element), out _, out _);
        }

        private void OnInit()
        {
            if (_instance != null)
            {
                _replaceSignals.RotateBuilding.Fire();
                return;
            }

            if (_active)
            {
                _replaceSignals.ResetReplace.Fire();
                return;
            }

            _active = _buildController.IsPaused;
        }

        private void OnPress(TypeButtons button)
        {
            if (button != TypeButtons.Action || !_buildController.IsPaused)
            {
                return;
            }

            if (!_active)
            {
                OfferUpgrade();
                return;
            }

            if (_instance == null)
            {
                var aimed = Aimed();
                if (aimed != null && !_builder.HasChilds(aimed))
                {
                    _replaceSignals.ChooseReplace.Fire(aimed);
                }

                return;
            }

            if (!_buildController.Aim(_builder.GetElement(_instance.Element), out var position, out var rotation))
            {
                return;
            }

            var section = _instance.Section;
            var location = _coordinates.ToGrid(position);
            section.X = location.X;
            section.Y = location.Y;
            section.Z = location.Z;
            section.Position = position;
            section.Angle = (int) rotation.eulerAngles.y;
            _instance.transform.SetPositionAndRotation(position, Quaternion.Euler(0, section.Angle, 0));
            _builder.Replace(_instance);
            Release();
            _builder.Save();
            _replaceSignals.ResetReplace.Fire();
        }

        /// <summary>
        /// A hammer in hand opens the upgrade of the aimed piece while it has one left.
        /// </summary>
        private void OfferUpgrade()
        {
            if (_inventory.Selected?.Thing?.Use != ThingUse.Hammer)
            {
                return;
            }

            var aimed = Aimed();
            if (aimed != null && aimed.Section.Level < _builder.GetElement(aimed.Element).MaxLevel)
            {
                _upgrade.Fire(aimed.Uid);
            }
        }

        /// <summary>
        /// The built piece in the cell under the aim.
        /// </summary>
        private ConstructionInstance Aimed()
        {
            if (!_plane.Cast(_camera.transform.position, _camera.transform.rotation, out var hit))
            {
                return null;
            }

            var cell = _coordinates.ToGrid(_coordinates.Floor(hit + Vector3.up * 0.01f));
            Section section;
            if (_building.IsEmpty(new SectionChild(cell, Air.Center), out section) && _building.IsEmpty(new SectionChild(cell, Air.Ground), out section))
            {
                return null;
            }

            return _builder.Find(section.Uid);
        }

        private void OnChoose(ConstructionInstance instance)
        {
            _instance = instance;
            _building.Remove(instance.Section);
            instance.gameObject.SetActive(false);
        }

        private void OnReset()
        {
            _active = false;
            if (_instance != null)
            {
                Release();
            }
        }

        /// <summary>
        /// The piece stands on the grid again, where its section says.
        /// </summary>
        private void Release()
        {
            _building.Add(_instance.Section);
            _instance.gameObject.SetActive(true);
            _instance = null;
            _preview.Hide();
        }
    }
}
