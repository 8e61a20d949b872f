// Stand-in for the Prime31 CharacterController2D motion plugin: moves its box against the BoxCollider2Ds around it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class CharacterController2D : MonoBehaviour
	{
		public event Action<RaycastHit2D> onCollidedHorizontalEvent, onCollidedVerticalEvent, onKeepObjectEvent;
		public bool isGrounded;
		public Vector3 velocity;

		const float skin = 0.001f;
		static readonly string[] keepTags = { "Egg", "Coin", "WarpEntry", "WarpExtra" };

		// Moves by deltaMovement, x then y, stopping flush at the first box in the way.
		public void move(Vector3 deltaMovement)
		{
			Vector3 start = transform.position;
			BoxCollider2D me = GetComponent<BoxCollider2D>();
			var hx = new List<RaycastHit2D>();
			var hy = new List<RaycastHit2D>();
			var keep = new List<RaycastHit2D>();
			isGrounded = false;
			// With no BoxCollider2D on the object, it simply moves by deltaMovement here, and
			// nothing is swept or reported; the plugin's controller requires a BoxCollider2D on
			// its object.
			if (me == null)
				transform.position = start + deltaMovement;
			else
			{
				var others = new List<BoxCollider2D>();
				foreach (BoxCollider2D b in BoxCollider2D.All())
					if (b.gameObject != gameObject && b.GetComponent<CharacterController2D>() == null)
						others.Add(b);
				Sweep(me, others, 0, deltaMovement.x, hx);
				Sweep(me, others, 1, deltaMovement.y, hy);
				isGrounded = deltaMovement.y < 0f && hy.Count > 0;
				float[] m = me.Box();
				foreach (BoxCollider2D b in others)
				{
					float[] o = b.Box();
					if (Array.IndexOf(keepTags, b.tag) >= 0 && o[0] < m[2] - skin && o[2] > m[0] + skin && o[1] < m[3] - skin && o[3] > m[1] + skin)
						keep.Add(Hit(b, 0f));
				}
			}
			float dt = Time.deltaTime;
			velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
			foreach (RaycastHit2D h in hx) if (onCollidedHorizontalEvent != null) onCollidedHorizontalEvent(h);
			foreach (RaycastHit2D h in hy) if (onCollidedVerticalEvent != null) onCollidedVerticalEvent(h);
			foreach (RaycastHit2D h in keep) if (onKeepObjectEvent != null) onKeepObjectEvent(h);
		}

		// Moves along axis a (0 = x, 1 = y) by d; records the boxes stopping it (several when flush together).
		void Sweep(BoxCollider2D me, List<BoxCollider2D> others, int a, float d, List<RaycastHit2D> hits)
		{
			if (d == 0f) return;
			float[] m = me.Box();
			int p = 1 - a;
			float best = d;
			var found = new List<KeyValuePair<BoxCollider2D, float>>();
			foreach (BoxCollider2D b in others)
			{
				if (Array.IndexOf(keepTags, b.tag) >= 0) continue;
				float[] o = b.Box();
				if (o[p] >= m[p + 2] - skin || o[p + 2] <= m[p] + skin) continue;
				float gap = d > 0f ? o[a] - m[a + 2] : o[a + 2] - m[a];
				if (d > 0f ? (gap < -skin || gap > d + skin) : (gap > skin || gap < d - skin)) continue;
				float go = d > 0f ? Math.Max(gap, 0f) : Math.Min(gap, 0f);
				if (found.Count == 0 || Math.Abs(go) < Math.Abs(best)) best = go;
				found.Add(new KeyValuePair<BoxCollider2D, float>(b, go));
			}
			foreach (var f in found)
				if (Math.Abs(f.Value - best) <= skin) hits.Add(Hit(f.Key, Math.Abs(best)));
			Vector3 pos = transform.position;
			if (a == 0) pos.x += best; else pos.y += best;
			transform.position = pos;
		}

		RaycastHit2D Hit(BoxCollider2D b, float dist)
		{
			Vector3 p = transform.position;
			return new RaycastHit2D(b, new Vector2(p.x, p.y), dist);
		}
	}
}
