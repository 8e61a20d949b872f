// Stand-in for Unity's 2D physics (Collider2D, BoxCollider2D, RaycastHit2D, Physics2D.Linecast): axis-aligned boxes, no bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		// The world box {minX, minY, maxX, maxY}: position + offset, size scaled by the absolute scale.
		internal float[] Box()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
			float hx = size.x * Math.Abs(s.x) / 2, hy = size.y * Math.Abs(s.y) / 2;
			return new float[] { cx - hx, cy - hy, cx + hx, cy + hy };
		}

		// The live, active, enabled boxes of the world.
		internal static IEnumerable<BoxCollider2D> All()
		{
			foreach (GameObject g in EngineHost.AllObjects)
				if (g != null && g.activeInHierarchy)
					foreach (BoxCollider2D b in g.GetComponents<BoxCollider2D>())
						if (b != null && b.enabled) yield return b;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;

		public RaycastHit2D(Collider2D c, Vector2 p, float d) { collider = c; point = p; distance = d; }

		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public static class Physics2D
	{
		// The box nearest to start along the segment (a start inside a box hits it at distance 0).
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
		{
			RaycastHit2D best = default(RaycastHit2D);
			float bt = 2f, dx = end.x - start.x, dy = end.y - start.y;
			foreach (BoxCollider2D b in BoxCollider2D.All())
			{
				float[] o = b.Box();
				float t0 = 0f, t1 = 1f;
				if (Slab(start.x, dx, o[0], o[2], ref t0, ref t1) && Slab(start.y, dy, o[1], o[3], ref t0, ref t1) && t0 < bt)
				{
					bt = t0;
					best = new RaycastHit2D(b, new Vector2(start.x + dx * t0, start.y + dy * t0), (float)Math.Sqrt(dx * dx + dy * dy) * t0);
				}
			}
			return best;
		}

		static bool Slab(float s, float d, float lo, float hi, ref float t0, ref float t1)
		{
			if (d == 0f) return s >= lo && s <= hi;
			float a = (lo - s) / d, c = (hi - s) / d;
			if (a > c) { float x = a; a = c; c = x; }
			if (a > t0) t0 = a;
			if (c < t1) t1 = c;
			return t0 <= t1;
		}
	}
}
