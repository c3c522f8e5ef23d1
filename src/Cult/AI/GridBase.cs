/*
 * Generic base for square grids of cells: it stores size, spacing and cell size, then lets the
 * subclass build _cells.
 */
using UnityEngine;

namespace Cult.AI
{
	public abstract class GridBase<T> where T : GridCellBase
	{
		protected T[] _cells;
		protected abstract void Init(Vector3 center);

		public GridBase(Vector3 center, float size, float spacing, float cellSize)
		{
			this.size = size;
			this.spacing = spacing;
			this.cellSize = cellSize;
			// Init runs from the base constructor, before the subclass constructor body, so it can
			// use only the three stored values and subclass field initializers.
			Init(center);
		}

		public T[] cells
		{
			get { return _cells; }
		}

		public float size { get; }
		public float cellSize { get; }

		public float spacing { get; }
	}
}
