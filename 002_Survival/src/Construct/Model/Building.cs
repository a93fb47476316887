/*
 * Stores placed sections grouped by elevation level Z and answers occupancy queries by exact grid
 * cell and orientation. Add appends a section to its level and can notify registered listeners,
 * and Remove drops it again. Queries scan only the list for the level asked about.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Construct.Model
{
    public class Building
    {
        private readonly Coordinates _coordinates;
        /// <summary>
        /// A level's list is created on first add and kept after its last section is removed.
        /// </summary>
        private readonly Dictionary<int, List<Section>> _sections = new Dictionary<int, List<Section>>();
        private readonly List<Action<Section>> _listeners = new List<Action<Section>>();

        public Building(Coordinates coordinates) =>
            _coordinates = coordinates;
        
		public void Add(Section section)
		{
            if (_sections.ContainsKey(section.Z))
                _sections[section.Z].Add(section);
            else
                _sections.Add(section.Z, new List<Section> {section});
        }

        /// <summary>
        /// The one-argument Add resolves to the overload above, because C# prefers the candidate
        /// needing no default argument, so this call does not recurse.
        /// </summary>
        public Section Add(Section section, bool notify = false)
        {
            Add(section);
            if (notify)
                Fire(section);

            return section;
        }

        public void Listen(Action<Section> onAdd)
        {
            if (!_listeners.Contains(onAdd))
                _listeners.Add(onAdd);
        }

        public void Unlisten(Action<Section> onAdd)
        {
            if (_listeners.Contains(onAdd))
                _listeners.Remove(onAdd);
        }

        /// <summary>
        /// Handlers must not call Listen or Unlisten while being notified, because changing the
        /// list inside the foreach throws.
        /// </summary>
        private void Fire(Section section)
        {
            foreach (Action<Section> action in _listeners)
            {
                action.Invoke(section);
            }
        }

		/// <summary>
		/// Any level below zero counts as not empty.
		/// </summary>
		public bool IsEmpty(Vector3 position, Air orientation)
		{
			Location local = _coordinates.ToGrid(position);
			bool notEmpty = false;

			if (_sections.ContainsKey(local.Z))
				notEmpty = _sections[local.Z].Any(s => s.X == local.X && s.Y == local.Y && s.Z == local.Z && s.Orientation == orientation);
			
			return local.Z >= 0 && !notEmpty;
		}

		/// <summary>
		/// Checks neighbours two half steps away on each axis at the same level. Because found
		/// already matches orientation, only a call with Air.Ground can return true.
		/// </summary>
		public bool IsGroundConnected(Location local, Air orientation)
		{
			bool isGround = false;
			Location[] neibors =
				new[]
				{
					new Location(local.X + 2, local.Y, local.Z),
					new Location(local.X - 2, local.Y, local.Z),
					new Location(local.X, local.Y + 2, local.Z),
					new Location(local.X, local.Y - 2, local.Z),
				};

			for (int i = 0; i < neibors.Length; i++)
			{
				Location pos = neibors[i];
				if (_sections.ContainsKey(pos.Z))
				{
					var found = _sections[pos.Z].FindAll(s =>
						s.X == pos.X &&
						s.Y == pos.Y &&
						s.Z == pos.Z &&
						s.Orientation == orientation
					);

					if (found.FindAll(z => z.Orientation == Air.Ground).Count > 0)
						isGround = true;
				}
			}

			return isGround;
		}

		/// <summary>
		/// Returns true with a null section when nothing matches, or false with the match. Negative
		/// levels are not rejected here.
		/// </summary>
		public bool IsEmpty(SectionChild child, out Section section)
		{
			bool notEmpty = false;
			section = null;

			if (_sections.ContainsKey(child.Z))
				section = _sections[child.Z].Find(s => s.X == child.X && s.Y == child.Y && s.Z == child.Z && s.Orientation == child.Orientation);

			if (section == null)
				notEmpty = true;
			return notEmpty;
		}

		public void DebugConstructions()
		{
			foreach (var list in _sections)
			{
				foreach (var section in list.Value)
				{
					Debug.Log($"x: {section.X} y: {section.Y} z: {section.Z} element: {section.Element}");
				}
			}
		}

		/// <summary>
		/// Uses equality, not a flag test, so combined flags match only the same combination.
		/// </summary>
		public Section[] GetSectionsByAir(Air air)
		{
			var sections = new List<Section>();
			foreach (var list in _sections)
			{
				foreach (var section in list.Value)
				{
					if (section.Orientation == air)
						sections.Add(section);
				}
			}

			return sections.ToArray();
		}

		public void Remove(Section section)
		{
			if (_sections.ContainsKey(section.Z))
			{
				_sections[section.Z].Remove(section);
			}
		}
    }
}
