/*
 * Finds the nearest free grid slot around the player for a construction and turns the player
 * toward it. A FindConstructionPlace signal carries a construction uid. TryFindBuildPlace resolves
 * the uid, and TryBuild snaps the player's position to the grid. GetChilds then picks candidate
 * slots from the cell's parity and the section type, and Building and Builder filter those slots
 * for emptiness and support. Both subscriptions made in the constructor are removed when the
 * UnloadLevel signal fires.
 */
using System.Linq;
using Construct.Controllers;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Construct.Model
{
    public class BuilderHelper
    {
        private readonly Coordinates _coordinates;
        private readonly Building _building;
        private readonly Builder _builder;
        private readonly Movement _playerController;
        private readonly Constructions _constructions;
        private readonly PlayerLookAt _playerLookAt;
        private readonly LockInput _lockInput;
        private readonly FindConstructionPlace _findConstructionPlace;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;

        private static readonly Vector3 _zero = Vector3.zero;
        /// <summary>
        /// Lowers the player's position by half a unit before snapping, so the cell is taken from
        /// just below the point the movement controller reports.
        /// </summary>
        private static readonly Vector3 _down = new Vector3(0, -0.5f, 0);

        /// <summary>
        /// Grid offsets in half-cell units, where "up" moves Y and "right" moves X. A half step (1)
        /// crosses from a cell center to its edge, and a step (2) reaches the next slot of the same
        /// kind. A step and a half (3) flips parity like a half step but lands one cell further
        /// out.
        /// </summary>
        private static readonly Location _upHalfStep = new Location(0, 1, 0);
        private static readonly Location _rightHalfStep = new Location(1, 0, 0);

        private static readonly Location _upStep = new Location(0, 2, 0);
        private static readonly Location _rightStep = new Location(2, 0, 0);

        private static readonly Location _upStepHalf = new Location(0, 3, 0);
        private static readonly Location _rightStepHalf = new Location(3, 0, 0);

        /// <summary>
        /// Every flag in Air.All except Ground and Center, the same mask Section uses for its wall
        /// slots.
        /// </summary>
        private const Air _wallAir = Air.All & ~Air.Ground & ~Air.Center;
        private const Air _centerAir = Air.Center;
        private const Air _groundAir = Air.Ground;

        public BuilderHelper(Coordinates coordinates,
            Building building,
            Builder builder,
            Movement playerController,
            Constructions constructions,
            PlayerLookAt playerLookAt,
            FindConstructionPlace findConstructionPlace,
            LoadLevelManager.Signals.UnloadLevel unloadLevel,
            LockInput lockInput)
        {
            _coordinates = coordinates;
            _building = building;
            _builder = builder;
            _playerController = playerController;
            _constructions = constructions;
            _playerLookAt = playerLookAt;
            _findConstructionPlace = findConstructionPlace;
            _unloadLevel = unloadLevel;
            _lockInput = lockInput;

            // Dispose removes both handlers, itself included, so the instance stops answering
            // signals once the level unloads.
            _findConstructionPlace.Listen(TryFindBuildPlace);
            _unloadLevel.Listen(Dispose);
        }

        private void Dispose()
        {
            _findConstructionPlace.Unlisten(TryFindBuildPlace);
            _unloadLevel.Unlisten(Dispose);
        }

        /// <summary>
        /// Unknown uids are ignored. On success, input lock and look-at are fired with the same 0.6
        /// second duration.
        /// </summary>
        private void TryFindBuildPlace(string uid)
        {
            Construction construction = _constructions.Find(uid);
            if (construction == null)
                return;

            if (TryBuild(construction.Placement, construction.SectionType, out Vector3 look))
            {
                D.Plain($"***TryBuild = {true}***").Blue.Log();
                float duration = 0.6f;
                _lockInput.Fire(duration);
                _playerLookAt.Fire(look, duration);
            }
        }

        private bool TryBuild(Air placement, SectionType type, out Vector3 look)
        {
            look = new Vector3();
            
            // Snaps the lowered position to the half-cell lattice and converts it to grid indices.
            // The parity of those indices decides which neighbourhood GetChilds returns.
            Vector3 position = _coordinates.ToPosition(_playerController.Position + _down);
            Location player = _coordinates.ToGrid(position);
            SectionChild[] childs = GetChilds(player, type);

            // A slot qualifies when no section with the slot's orientation occupies it. It must
            // also either sit on level 0 with a ground-placed construction, or be supported per
            // Builder for a test section built with the construction's placement at angle 90.
            // Because && binds tighter than ||, the level-0 shortcut needs Air.Ground. Sorting by
            // squared distance makes the first entry the nearest.
            SectionChild[] empties =
                childs.Where(child => _building.IsEmpty(child.Position, child.Orientation) && (child.Z == 0 && placement == Air.Ground || _builder.HasSupport(new Section()
                {
                    X = child.X,
                    Y = child.Y,
                    Z = child.Z,
                    Orientation = placement,
                    Angle = 90,
                }, type))).OrderBy(child => (child.Position - _playerController.Position).sqrMagnitude)
                    .ToArray();
            
            if (empties.Count() <= 0)
                return false;

            look = empties.First().Position;
            return true;
        }

        /// <summary>
        /// Unlike TryBuild, the half-unit drop is not applied. Returns true when at least one wall
        /// slot is occupied; with eight wall slots around a cell center, one occupied slot gives 7
        /// &lt; 8.
        /// </summary>
        public bool HasWall(Vector3 look)
        {
            Vector3 position = _coordinates.ToPosition(look);
            Location player = _coordinates.ToGrid(position);
            SectionChild[] childs = GetChilds(player, SectionType.Wall);

            return childs.Where(child => _building.IsEmpty(child.Position, child.Orientation)).Count() < childs.Length;
        }

        /// <summary>
        /// Cell parity picks the neighbourhood: both coordinates even means a joint, both odd means
        /// a cell center, and mixed means an edge. C# % keeps the sign, so a negative odd
        /// coordinate gives -1, which still counts as odd.
        /// </summary>
        private SectionChild[] GetChilds(Location location, SectionType section)
        {
            int x = location.X % 2;
            int y = location.Y % 2;

            if (x == 0 && y == 0)
                return GetJointChilds(location, section);

            if (x != 0 && y != 0)
                return GetCenterChilds(location, section);

            return GetJointCenterChilds(location, section);
        }
        /// <summary>
        /// Ground, InWater and InWaterConnected use ground slots, Center uses center slots and Wall
        /// uses wall slots. Any other value throws, and the two sibling switches below follow the
        /// same mapping.
        /// </summary>
        private SectionChild[] GetCenterChilds(Location location, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground: return GetCenterCenter(location, _groundAir);
                case SectionType.Wall:   return GetCenterWall(location);
                case SectionType.Center: return GetCenterCenter(location, _centerAir);
                case SectionType.InWater:  return GetCenterCenter(location, _groundAir);
                case SectionType.InWaterConnected:  return GetCenterCenter(location, _groundAir);
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(supportType), supportType, null);
            }
        }

        /// <summary>
        /// Lists the 24 other cell centers within two cells on both axes, leaving out the location
        /// itself, hence width*height-1. For (5,5), X and Y each run 1,3,5,7,9 with (5,5) skipped.
        /// </summary>
        private SectionChild[] GetCenterCenter(Location location, Air placement)
        {
            const int range = 2;
            const int width = range * 2 + 1;
            const int height = range * 2 + 1;
            SectionChild[] array = new SectionChild[width * height - 1];
            int n = 0;

            for (int w = 0; w < width; w++)
            for (int h = 0; h < height; h++)
            {
                if (w != range || h != range)
                    array[n++] = new SectionChild(
                        location + _upStep * (w - range) + _rightStep * (h - range),
                        placement);
            }

            return array;
        }
        /// <summary>
        /// From a center (odd, odd), each entry moves two along one axis and one along the other.
        /// That lands on the eight edges of the neighbouring cells.
        /// </summary>
        private SectionChild[] GetCenterWall(Location location)
        {
            return new SectionChild[]
            {
                new SectionChild(location + _upStep + _rightHalfStep, _wallAir),
                new SectionChild(location - _upStep + _rightHalfStep, _wallAir),
                new SectionChild(location + _upStep - _rightHalfStep, _wallAir),
                new SectionChild(location - _upStep - _rightHalfStep, _wallAir),

                new SectionChild(location + _upHalfStep + _rightStep, _wallAir),
                new SectionChild(location + _upHalfStep - _rightStep, _wallAir),
                new SectionChild(location - _upHalfStep + _rightStep, _wallAir),
                new SectionChild(location - _upHalfStep - _rightStep, _wallAir),
            };
        }

        private SectionChild[] GetJointChilds(Location location, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground: return GetJointCenter(location, _groundAir);
                case SectionType.Wall:   return GetJointWall(location);
                case SectionType.Center: return GetJointCenter(location, _centerAir);
                case SectionType.InWater:  return GetJointCenter(location, _groundAir);
                case SectionType.InWaterConnected:  return GetJointCenter(location, _groundAir);
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(supportType), supportType, null);
            }
        }

        /// <summary>
        /// From a joint (even, even), the factor -width+1+2w gives odd offsets -5,-3,-1,1,3,5 on
        /// each axis, so every slot is a cell center. For joint (4,4), X and Y each run -1 to 9 in
        /// odd steps, 36 slots.
        /// </summary>
        private SectionChild[] GetJointCenter(Location location, Air placement)
        {
            const int range = 3;
            const int width = range * 2;
            const int height = range * 2;
            SectionChild[] array = new SectionChild[width * height];
            int n = 0;

            for (int w = 0; w < width; w++)
            for (int h = 0; h < height; h++)
                array[n++] = new SectionChild(
                    location + _upHalfStep * (-width + 1 + w + w) + _rightHalfStep * (-height + 1 + h + h),
                    placement);

            return array;
        }
        /// <summary>
        /// An offset of three turns one even coordinate odd, so all four slots are edges.
        /// </summary>
        private SectionChild[] GetJointWall(Location location)
        {
            return new SectionChild[]
            {
                new SectionChild(location + _upStepHalf, _wallAir),
                new SectionChild(location - _upStepHalf, _wallAir),
                new SectionChild(location + _rightStepHalf, _wallAir),
                new SectionChild(location - _rightStepHalf, _wallAir),
            };
        }

        private SectionChild[] GetJointCenterChilds(Location location, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground: return GetCenterJointCenter(location, _groundAir);
                case SectionType.Wall:   return GetCenterJointWall(location);
                case SectionType.Center: return GetCenterJointCenter(location, _centerAir);
                case SectionType.InWater:  return GetCenterJointCenter(location, _groundAir);
                case SectionType.InWaterConnected:  return GetCenterJointCenter(location, _groundAir);
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(supportType), supportType, null);
            }
        }

        /// <summary>
        /// From an edge, the odd axis steps by whole cells and the even axis by odd half steps, so
        /// every slot is a cell center. For (4,5), b gives Y offsets -4..4 and a gives X offsets
        /// -3,-1,1,3, yielding 20 slots. With X odd the two axes swap.
        /// </summary>
        private SectionChild[] GetCenterJointCenter(Location location, Air placement)
        {
            Location direction;
            Location centerDirection;
            if (location.X % 2 == 0)
            {
                direction = _upStep;
                centerDirection = _rightHalfStep;
            }
            else
            {
                direction = _rightStep;
                centerDirection = _upHalfStep;
            }

            int range = 2;
            int width = range * 2;
            int height = range * 2 + 1;
            SectionChild[] array = new SectionChild[width * height];

            int n = 0;

            for (int a = 0; a < width; a++)
            for (int b = 0; b < height; b++)
                array[n++] = new SectionChild(
                    location + direction * (-range + b) + centerDirection * (-height + 2 + a + a),
                    placement);

            return array;
        }
        /// <summary>
        /// Steps of two keep parity, so these are the next edges along each axis.
        /// </summary>
        private SectionChild[] GetCenterJointWall(Location location)
        {
            return new SectionChild[]
            {
                new SectionChild(location + _upStep, _wallAir),
                new SectionChild(location - _upStep, _wallAir),
                new SectionChild(location + _rightStep, _wallAir),
                new SectionChild(location - _rightStep, _wallAir),
            };
        }
    }
}
