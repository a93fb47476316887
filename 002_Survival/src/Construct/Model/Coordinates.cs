/*
 * Converts between world positions and integer grid locations counted in half cells, and picks
 * rotations for placed pieces. World X and Z map to grid X and Y, offset by Settings.Width and
 * Length, and height maps to grid Z. The constructor writes the static sizes that the static
 * ToWorld reads. Each RotateBuilding signal advances the index that Orientation cycles through.
 */
using System;
using Construct.Replace.Signals;
using UnityEngine;
using Zenject;

namespace Construct.Model
{
    public class Coordinates
    {
        /// <summary>
        /// Halves each cell size, so one grid unit is half a cell.
        /// </summary>
        private const float m = 0.5f;
        private readonly Settings _settings;
        private static float _cellHeigth;
        private static float _cellWidth;
        private static float _cellLength;
        private static float _length;
        private static float _width;

        private int _index;
        private readonly Quaternion[] _wallRotations1 = new[]
            {Quaternion.identity, Quaternion.Euler(0, 180, 0)};
        private readonly Quaternion[] _wallRotations2 = new[]
            {Quaternion.Euler(0, 90, 0), Quaternion.Euler(0, 270, 0)};
        private readonly Quaternion[] _rotations = new[]
            {Quaternion.identity, Quaternion.Euler(0, 90, 0), Quaternion.Euler(0, 180, 0), Quaternion.Euler(0, 270, 0)};

        public Coordinates(Settings settings, ReplaceSignals replaceSignals)
        {
            _settings = settings;
            replaceSignals.RotateBuilding.Listen(Rotate);
            
            _cellWidth = _settings.CellWidth * m;
            _cellHeigth = _settings.CellHeight * m;
            _cellLength = _settings.CellLength * m;
            _width = _settings.Width;
            _length = _settings.Length;
        }

        /// <summary>
        /// X and z round while y floors. With CellWidth 1, x = 1.3 gives round(2.6) = 3, so 1.5.
        /// </summary>
        public Vector3 ToPosition(Vector3 location)
        {
            return new Vector3(
                Mathf.Round(location.x / (_settings.CellWidth * m)) * (_settings.CellWidth * m),
                Mathf.Floor(location.y / (_settings.CellHeight * m)) * (_settings.CellHeight * m),
                Mathf.Round(location.z / (_settings.CellLength * m)) * (_settings.CellLength * m));
        }

        /// <summary>
        /// Reads static sizes, so it is valid only after a Coordinates has been constructed.
        /// </summary>
        public static Vector3 ToWorld(SectionChild location)
        {
            float high = location.Z * _cellHeigth;
            float left = (location.X - _width) * _cellWidth;
            float depth = (location.Y - _length) * _cellLength;
            
            return new Vector3(left,high,depth);
        }

        /// <summary>
        /// With default settings, (1.5, 2, 0.7) gives x = 3 + 15 = 18, y = floor(1.4) + 15 = 16 and
        /// elevation round(2/1) = 2.
        /// </summary>
        public Location ToGrid(Vector3 position)
        {
            int elevation = (int)Mathf.Round(position.y / (_settings.CellHeight * m));
            int x = (int)Mathf.Round(position.x / (_settings.CellWidth * m)) + _settings.Width;
            int y = (int)Mathf.Floor(position.z / (_settings.CellLength * m)) + _settings.Length;

            return new Location(x, y, elevation);
        }

        /// <summary>
        /// Snaps to whole cells rather than half cells.
        /// </summary>
        public Vector3 Floor(Vector3 position)
        {
            position.x = Mathf.Round(position.x / _settings.CellWidth) * _settings.CellWidth;
            position.y = Mathf.Floor(position.y / _settings.CellHeight) * _settings.CellHeight;
            position.z = Mathf.Round(position.z / _settings.CellLength) * _settings.CellLength;
            return position;
        }

        public Vector3 Ceil(Vector3 position) => Floor(position) + new Vector3(0, _settings.CellHeight, 0);

        /// <summary>
        /// Walls with even X and odd Y alternate 0 and 180 degrees, other walls 90 and 270, and
        /// non-walls cycle all four quarter turns.
        /// </summary>
        public Quaternion Orientation(Location position)
        {
            if (!IsWall(position))
                return GetQuaternion(_rotations);

            if (position.X % 2 == 0 && Mathf.Abs(position.Y % 2) == 1)
                return GetQuaternion(_wallRotations1);

            return GetQuaternion(_wallRotations2);
        }

        public bool IsPlatform(Location position) => 
            Mathf.Abs(position.X % 2) == 1 && Mathf.Abs(position.Y % 2) == 1;
        
        /// <summary>
        /// A wall slot has one even and one odd coordinate; Mathf.Abs keeps negative odd values
        /// odd.
        /// </summary>
        public bool IsWall(Location position) =>
            (position.X % 2 == 0 && Mathf.Abs(position.Y) % 2 == 1) ||
            (Mathf.Abs(position.X) % 2 == 1 && position.Y % 2 == 0);

        private int GetIndex(int length)
        {
            return _index % length;
        }

        private void Rotate()
        {
            _index++;
        }

        private Quaternion GetQuaternion(Quaternion[] array)
        {
            return array[GetIndex(array.Length)];
        }

        [System.Serializable]
        public class Settings
        {
            public int Width = 15;
            public int Length = 15;
            public float CellWidth = 1;
            public float CellLength = 1;
            public float CellHeight = 2;
        }
    }
}
