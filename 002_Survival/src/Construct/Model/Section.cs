/*
 * Serializable record of one placed piece: uid, element, grid location, world position, level, yaw
 * angle and Air orientation. The other methods list neighbouring slots as SectionChild values with
 * center, ground or wall orientation. Ground, Wall and Center look at the same level or two grid
 * levels up. The Support methods look at the same level or two grid levels down.
 */
namespace Construct.Model
{
	using System;
	using Things.Models;
	using UnityEngine;

	[Serializable]
	public class Section
	{
		public string               Uid;
		public string               Element;
		public int                  X;
		public int                  Y;
		public int                  Z;
		public Vector3              Position;
		public int                  Level;
		public int                  Angle;
		public Air                  Orientation;

		/// <summary>
		/// The Guid is set here, so object initializers get a fresh uid before their fields are
		/// assigned.
		/// </summary>
		public Section()
		{
			this.Uid = Guid.NewGuid().ToString();
		}

		public Section(Location location, Air orientation, string element, Vector3 position, Quaternion rotation)
		{
			this.Uid = Guid.NewGuid().ToString();
			this.X = location.X;
			this.Y = location.Y;
			this.Z = location.Z;
			this.Orientation = orientation;
			this.Element = element;
			// Yaw is truncated to an int. Wall and SupportWall choose X only for exactly 0 or 180.
			this.Angle = (int)rotation.eulerAngles.y;
			this.Position = position;
		}

		public void GenerateGuid() => Uid = Guid.NewGuid().ToString();

		private const Air _wallAir = Air.All & ~Air.Ground & ~Air.Center;
		private const Air _centerAir = Air.Center;
		private const Air _groundAir = Air.Ground;
		
		/// <summary>
		/// The same cell's center slot plus the four edge slots one half step away.
		/// </summary>
		public SectionChild[] Ground()
		{
			return new SectionChild[]
			{
				CenterChild(X, Y, Z),

				WallChild(X + 1, Y, Z),
				WallChild(X - 1, Y, Z),
				WallChild(X, Y + 1, Z),
				WallChild(X, Y - 1, Z)
			};
		}

		/// <summary>
		/// An angle of 0 or 180 places the wall's two ground neighbours along X, and any other angle
		/// along Y, as in SupportWall.
		/// </summary>
		public SectionChild[] Wall()
		{
			int high = Z + 2;

			SectionChild[] array = (Angle == 0 || Angle == 180)
				? new[]
				{
					GroundChild(X + 1, Y, high),
					GroundChild(X - 1, Y, high),
				}
				: new[]
				{
					GroundChild(X, Y + 1, high),
					GroundChild(X, Y - 1, high),
				};

			return array;
		}

		/// <summary>
		/// This walks a 5x5 grid one storey up, from -4 to +4 half steps in steps of 2.
		/// </summary>
		public SectionChild[] Center()
		{
			// All 25 slots use the ground orientation.
			SectionChild[] array = new SectionChild[5 * 5];

			int depth = Y - 4;
			int high = Z + 2;

			int n = 0;
			for (int d = 0; d < 5; d++)
			{
				for (int l = 0; l < 5; l++)
				{
					array[n++] = GroundChild(X - 4 + 2 * l, depth, high);
				}

				depth = depth + 2;
			}

			return array;
		}

		/// <summary>
		/// Two grid levels below: 25 center slots spanning ±4 in steps of 2, then the four edge
		/// slots at ±1 in the last four entries, 29 in all.
		/// </summary>
		public SectionChild[] SupportGround()
		{
			int table = 5;
			int nums = table * table + 4;

			SectionChild[] array = new SectionChild[nums];

			int high = this.Z - 2;
			int depth = Y - (table - 1);

			int n = 0;
			for (int d = 0; d < table; d++)
			{
				for (int l = 0; l < table; l++)
				{
					array[n++] = CenterChild(X - (table - 1) + 2 * l, depth, high);
				}

				depth = depth + 2;
			}

			array[nums - 4] = WallChild(X + 1, Y, high);
			array[nums - 3] = WallChild(X - 1, Y, high);
			array[nums - 2] = WallChild(X, Y + 1, high);
			array[nums - 1] = WallChild(X, Y - 1, high);
			return array;
		}

		/// <summary>
		/// Two grid levels below: the center slot, its eight neighbouring centers two away, then
		/// four edge slots one away, 13 entries.
		/// </summary>
		public SectionChild[] SupportAir()
		{
			var array = new SectionChild[13];
			var high = this.Z - 2;

			array[0] = CenterChild(X, Y, high);

			array[1] = CenterChild(X + 2, Y, high);
			array[2] = CenterChild(X - 2, Y, high);
			array[3] = CenterChild(X, Y + 2, high);
			array[4] = CenterChild(X, Y - 2, high);
			array[5] = CenterChild(X + 2, Y + 2, high);
			array[6] = CenterChild(X - 2, Y + 2, high);
			array[7] = CenterChild(X - 2, Y - 2, high);
			array[8] = CenterChild(X + 2, Y - 2, high);

			array[9] = WallChild(X + 1, Y, high);
			array[10] = WallChild(X - 1, Y, high);
			array[11] = WallChild(X, Y + 1, high);
			array[12] = WallChild(X, Y - 1, high);
			return array;
		}

		/// <summary>
		/// Same axis rule as Wall, but the two ground slots sit on this section's own level.
		/// </summary>
		public SectionChild[] SupportWall()
		{
			SectionChild[] array = (Angle == 0 || Angle == 180)
				? new[]
				{
					GroundChild(X + 1, Y, Z),
					GroundChild(X - 1, Y, Z),
				}
				: new[]
				{
					GroundChild(X, Y + 1, Z),
					GroundChild(X, Y - 1, Z),
				};

			return array;
		}

		/// <summary>
		/// A single ground slot at this section's own cell.
		/// </summary>
		public SectionChild[] SupportBarrle() => 
			new[]
			{
				GroundChild(X,Y,Z)
			};

		private SectionChild CenterChild(int x, int y, int z) => new SectionChild(x, y, z, Air.Center);
		private SectionChild WallChild(int x, int y, int z) => new SectionChild(x, y, z, _wallAir);
		private SectionChild GroundChild(int x, int y, int z) => new SectionChild(x, y, z, Air.Ground);
	}
}
