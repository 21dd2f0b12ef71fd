// Stand-in for Unity's 2D physics: Rigidbody2D integration, box/circle colliders as world AABBs, push-out without bounce
// with the default material's friction (0.4, a circle's spin included), and OnCollisionEnter2D / OnTriggerEnter2D /
// OnTriggerStay2D sent by name to both objects.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public sealed class Rigidbody2D : Component
	{
		[SerializeField] private float m_mass = 1f;
		public Vector2 velocity;
		public float angularVelocity;   // degrees per second
		public float drag;
		public float angularDrag = 0.05f;
		public float gravityScale = 1f;
		public bool isKinematic;
		[System.NonSerialized] private Vector2 m_force;
		[System.NonSerialized] private float m_torque;

		public float mass { get { return m_mass; } set { m_mass = Mathf.Max(value, 1e-4f); } }
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void AddForce(Vector2 p_force) { AddForce(p_force, ForceMode2D.Force); }
		public void AddForce(Vector2 p_force, ForceMode2D p_mode)
		{
			if (p_mode == ForceMode2D.Impulse) velocity += p_force / m_mass; else m_force += p_force;
		}
		public void AddForceAtPosition(Vector2 p_force, Vector2 p_position) { AddForceAtPosition(p_force, p_position, ForceMode2D.Force); }
		public void AddForceAtPosition(Vector2 p_force, Vector2 p_position, ForceMode2D p_mode)
		{
			AddForce(p_force, p_mode);
			Vector2 r = p_position - position;
			float torque = r.x * p_force.y - r.y * p_force.x;
			if (p_mode == ForceMode2D.Impulse) angularVelocity += torque / Inertia * Mathf.Rad2Deg; else m_torque += torque;
		}

		// A disc's inertia, from a circle collider on the body when there is one.
		internal float Inertia
		{
			get
			{
				CircleCollider2D circle = gameObject.FindComponent(typeof(CircleCollider2D)) as CircleCollider2D;
				float r = circle != null ? circle.WorldRadius : 0.5f;
				// Unity derives a body's inertia from the shapes of all its colliders. This stub
				// always uses a disc, with the circle collider's world radius or 0.5 when there is
				// none, so a box-shaped body turns as a disc would.
				return Mathf.Max(0.5f * m_mass * r * r, 1e-4f);
			}
		}

		internal void Integrate(float p_dt)
		{
			if (!isKinematic)
			{
				velocity += (Physics2D.gravity * gravityScale + m_force / m_mass) * p_dt;
				velocity *= 1f / (1f + p_dt * drag);
				angularVelocity += m_torque / Inertia * Mathf.Rad2Deg * p_dt;
				angularVelocity *= 1f / (1f + p_dt * angularDrag);
			}
			m_force = Vector2.zero;
			m_torque = 0f;
			if (velocity.sqrMagnitude > 0f) position = position + velocity * p_dt;
			if (angularVelocity != 0f) transform.Rotate(0f, 0f, angularVelocity * p_dt);
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal abstract Vector2 LocalExtents { get; }
		public Bounds bounds
		{
			get
			{
				Vector2 e = LocalExtents;
				Vector3 s = transform.lossyScale;
				e = new Vector2(e.x * Mathf.Abs(s.x), e.y * Mathf.Abs(s.y));
				float a = transform.eulerAngles.z * Mathf.Deg2Rad;
				float c = Mathf.Abs((float)System.Math.Cos(a)), n = Mathf.Abs((float)System.Math.Sin(a));
				if (this is BoxCollider2D) e = new Vector2(c * e.x + n * e.y, n * e.x + c * e.y);
				return new Bounds(transform.TransformPoint(offset), new Vector3(e.x * 2f, e.y * 2f, 0f));
			}
		}
		internal Rigidbody2D attachedBody { get { return GetComponentInParent<Rigidbody2D>(); } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 LocalExtents { get { return size * 0.5f; } }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 LocalExtents { get { return new Vector2(radius, radius); } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
	}

	public static class Physics2D
	{
		private const float Skin = 0.01f;   // touching within this gap keeps a contact alive
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		private static HashSet<long> s_contacts = new HashSet<long>();

		internal static void Reset() { gravity = new Vector2(0f, -9.81f); s_contacts.Clear(); }

		internal static void Step(float p_dt)
		{
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (Component c in Player.s_components.ToArray())
			{
				Rigidbody2D body = c as Rigidbody2D;
				if (body != null && !body.m_destroyed && body.gameObject.IsLive) body.Integrate(p_dt);
				Collider2D col = c as Collider2D;
				if (col != null && col.m_on) colliders.Add(col);
			}
			HashSet<long> now = new HashSet<long>();
			Rigidbody2D[] bodies = new Rigidbody2D[colliders.Count];
			for (int i = 0; i < colliders.Count; i++) bodies[i] = colliders[i].attachedBody;
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Rigidbody2D ba = bodies[i], bb = bodies[j];
					bool da = ba != null && !ba.isKinematic, db = bb != null && !bb.isKinematic;
					if ((!da && !db) || (ba != null && ba == bb)) continue;
					Collider2D a = colliders[i], b = colliders[j];
					if (!a.m_on || !b.m_on) continue;
					Bounds A = a.bounds, B = b.bounds;
					// Every shape is tested as its world AABB, including circles and rotated
					// boxes. Shapes therefore collide wherever their boxes overlap, even where
					// Unity's real shapes would not, and a gap of up to Skin also counts as
					// touching.
					float ox = Mathf.Min(A.max.x - B.min.x, B.max.x - A.min.x);
					float oy = Mathf.Min(A.max.y - B.min.y, B.max.y - A.min.y);
					if (ox < -Skin || oy < -Skin) continue;
					long key = a.GetInstanceID() < b.GetInstanceID() ? ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID() : ((long)b.GetInstanceID() << 32) | (uint)a.GetInstanceID();
					now.Add(key);
					bool isNew = !s_contacts.Contains(key);
					if (a.isTrigger || b.isTrigger)
					{
						string message = isNew ? "OnTriggerEnter2D" : "OnTriggerStay2D";
						Send(a, ba, message, b);
						Send(b, bb, message, a);
						continue;
					}
					// Normal from a towards b along the shallowest axis.
					Vector2 n = ox < oy ? new Vector2(A.center.x < B.center.x ? 1f : -1f, 0f) : new Vector2(0f, A.center.y < B.center.y ? 1f : -1f);
					Vector2 va = ba != null ? ba.velocity : Vector2.zero, vb = bb != null ? bb.velocity : Vector2.zero;
					float depth = Mathf.Max(ox < oy ? ox : oy, 0f);
					// Between two dynamic bodies the push-out is split evenly whatever their
					// masses and is done in full in one step, whereas Unity weighs the correction
					// by mass.
					float shareA = da && db ? 0.5f : da ? 1f : 0f;
					float impulse = 0f;   // the normal impulse the contact takes away this step
					if (da) { ba.position = ba.position - n * depth * shareA; float vn = Vector2.Dot(ba.velocity, n); if (vn > 0f) { ba.velocity -= n * vn; impulse += vn * ba.mass; } }
					if (db) { bb.position = bb.position + n * depth * (1f - shareA); float vn = Vector2.Dot(bb.velocity, -n); if (vn > 0f) { bb.velocity += n * vn; impulse += vn * bb.mass; } }
					if (impulse > 0f) Friction(a, ba, da, b, bb, db, n, impulse);
					// Only OnCollisionEnter2D is sent for solid contacts. This stub sends no
					// OnCollisionStay2D, OnCollisionExit2D or OnTriggerExit2D, all of which Unity
					// sends.
					if (!isNew) continue;
					Vector2 min = new Vector2(Mathf.Max(A.min.x, B.min.x), Mathf.Max(A.min.y, B.min.y));
					Vector2 max = new Vector2(Mathf.Min(A.max.x, B.max.x), Mathf.Min(A.max.y, B.max.y));
					Vector2 point = (min + max) * 0.5f;
					SendCollision(a, ba, b, bb, -n, point, vb - va);
					SendCollision(b, bb, a, ba, n, point, va - vb);
				}
			s_contacts = now;
		}

		// Coulomb friction as Unity's default material: the slip along the contact (a circle's spin at its radius included)
		// is cut by an impulse of at most 0.4 times the normal one. n points from a towards b; a sliding ball starts rolling.
		private static void Friction(Collider2D p_a, Rigidbody2D p_ba, bool p_da, Collider2D p_b, Rigidbody2D p_bb, bool p_db, Vector2 p_n, float p_normal)
		{
			Vector2 t = new Vector2(-p_n.y, p_n.x);
			float ra = Radius(p_a), rb = Radius(p_b);
			float slip = Slip(p_ba, t, ra) - Slip(p_bb, t, -rb);
			float k = (p_da ? 1f / p_ba.mass + ra * ra / p_ba.Inertia : 0f) + (p_db ? 1f / p_bb.mass + rb * rb / p_bb.Inertia : 0f);
			// No physics material is read: friction is always 0.4, Unity's default, and bounciness
			// is always 0.
			float j = Mathf.Clamp(slip / k, -0.4f * p_normal, 0.4f * p_normal);
			if (p_da) { p_ba.velocity -= t * (j / p_ba.mass); p_ba.angularVelocity -= j * ra / p_ba.Inertia * Mathf.Rad2Deg; }
			if (p_db) { p_bb.velocity += t * (j / p_bb.mass); p_bb.angularVelocity -= j * rb / p_bb.Inertia * Mathf.Rad2Deg; }
		}

		// The contact point's speed along t: the body's own plus its spin at offset p_r along the normal.
		private static float Slip(Rigidbody2D p_body, Vector2 p_t, float p_r)
		{
			return p_body == null ? 0f : Vector2.Dot(p_body.velocity, p_t) + p_body.angularVelocity * Mathf.Deg2Rad * p_r;
		}

		private static float Radius(Collider2D p_collider)
		{
			CircleCollider2D circle = p_collider as CircleCollider2D;
			return circle != null ? circle.WorldRadius : 0f;
		}

		private static void Send(Collider2D p_to, Rigidbody2D p_body, string p_message, object p_arg)
		{
			if (p_to.m_destroyed) return;
			p_to.gameObject.SendMessage(p_message, p_arg, SendMessageOptions.DontRequireReceiver);
			if (p_body != null && p_body.gameObject != p_to.gameObject && !p_body.m_destroyed)
				p_body.gameObject.SendMessage(p_message, p_arg, SendMessageOptions.DontRequireReceiver);
		}

		// The receiver's contact normal points from the other collider towards the receiver.
		private static void SendCollision(Collider2D p_self, Rigidbody2D p_selfBody, Collider2D p_other, Rigidbody2D p_otherBody, Vector2 p_normal, Vector2 p_point, Vector2 p_relative)
		{
			ContactPoint2D contact = new ContactPoint2D { point = p_point, normal = p_normal };
			Collision2D collision = new Collision2D { gameObject = p_other.gameObject, collider = p_other, rigidbody = p_otherBody, contacts = new ContactPoint2D[] { contact }, relativeVelocity = p_relative };
			Send(p_self, p_selfBody, "OnCollisionEnter2D", collision);
		}
	}
}
