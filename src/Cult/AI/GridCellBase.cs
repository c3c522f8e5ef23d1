/*
 * Base grid cell holding its center, its size and a box used for overlap tests.
 */
using UnityEngine;

namespace Cult.AI
{
	public abstract class GridCellBase
	{
		public Bounds bounds { get; private set; }

		public float size { get; private set; }
		public Vector3 center { get; private set; }

		public GridCellBase(Vector3 position, float size)
		{
			center = position;
			this.size = size;
			Vector3 boundsSize = size * Vector3.one;
			// The box is 20 units tall and its center sits 3 below the cell center. For a cell at
			// y = 0 it spans from y = -13 to y = 7.
			boundsSize.y = 20f;
			bounds = new Bounds(position - new Vector3(0f,3f,0f), boundsSize);
		}
	}
}
