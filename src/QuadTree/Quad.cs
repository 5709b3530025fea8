/*
 * An axis-aligned rectangle given by its min and max corners, with tests for overlap and
 * containment; the ref parameters avoid copying the struct.
 */
using UnityEngine;

namespace QuadTree
{
	public struct Quad
	{
		public float MinX;
		public float MinY;
		public float MaxX;
		public float MaxY;

		public Quad(float minX, float minY, float maxX, float maxY)
		{
			MinX = minX;
			MinY = minY;
			MaxX = maxX;
			MaxY = maxY;
		}

		public void Set(float minX, float minY, float maxX, float maxY)
		{
			MinX = minX;
			MinY = minY;
			MaxX = maxX;
			MaxY = maxY;
		}

		/// <summary>
		/// The comparisons are strict, so rectangles that only share an edge do not intersect:
		/// (0,0,10,10) and (10,0,20,10) fail on 10 &gt; 10.
		/// </summary>
		public bool Intersects(ref Quad other)
		{
			return this.MinX < other.MaxX &&
				this.MinY < other.MaxY &&
				this.MaxX > other.MinX &&
				this.MaxY > other.MinY;
		}

		public bool Contains(ref Quad other)
		{
			return other.MinX >= this.MinX &&
				other.MinY >= this.MinY &&
				other.MaxX <= this.MaxX &&
				other.MaxY <= this.MaxY;
		}

		/// <summary>
		/// Points on the border count as outside, unlike the inclusive rectangle test above.
		/// </summary>
		public bool Contains(float x, float y)
		{
			return x > this.MinX &&
				y > this.MinY &&
				x < this.MaxX &&
				y < this.MaxY;
		}
	}
}
