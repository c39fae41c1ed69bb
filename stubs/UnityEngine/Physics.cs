// A plain stand-in for the Unity engine's physics, not the engine's own: axis-aligned boxes that
// block, fall, take forces and trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Behaviour {
		/// <summary>
		/// Every collider here is an axis-aligned box of this size, whereas in Unity only a
		/// BoxCollider has a size and the base Collider has none.
		/// </summary>
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

		static List<Collider> All() { return Application.Live<Collider>().Where(c => c.enabled).ToList(); }

		bool Overlaps(Collider other, Vector3 at) {
			for (int i = 0; i < 3; i++)
				if (Math.Abs(at[i] - other.transform.position[i]) >= (size[i] + other.size[i]) / 2 - 0.0001f) return false;
			return true;
		}

		// Moves along one axis and stops at the face of each solid collider it would come to overlap; returns those.
		internal List<Collider> Sweep(int axis, float distance) {
			Vector3 from = transform.position, to = from;
			to[axis] += distance;
			List<Collider> hits = All().Where(c => !c.isTrigger && c.gameObject != gameObject && Overlaps(c, to) && !Overlaps(c, from)).ToList();
			foreach (Collider c in hits) {
				float face = c.transform.position[axis] - Math.Sign(distance) * (size[axis] + c.size[axis]) / 2;
				to[axis] = distance > 0 ? Math.Min(to[axis], face) : Math.Max(to[axis], face);
			}
			transform.position = to;
			return hits;
		}

		internal static void Triggers() {
			var now = new HashSet<(Collider, Collider)>();
			List<Collider> all = All();
			foreach (Collider trigger in all.Where(c => c.isTrigger))
				foreach (Collider c in all)
					if (c.gameObject != trigger.gameObject && (c.attachedRigidbody || c.GetComponent<CharacterController>()) && trigger.Overlaps(c, trigger.transform.position))
						now.Add((trigger, c));
			foreach (var (trigger, c) in now) {
				if (!touching.Contains((trigger, c))) {
					trigger.gameObject.Send("OnTriggerEnter", c);
					c.gameObject.Send("OnTriggerEnter", trigger);
				}
				trigger.gameObject.Send("OnTriggerStay", c);
				c.gameObject.Send("OnTriggerStay", trigger);
			}
			touching = now;
		}
	}

	public class CharacterController : Collider {
		public bool isGrounded;
		public Vector3 velocity;

		public void Move(Vector3 motion) {
			Vector3 start = transform.position;
			isGrounded = false;
			for (int axis = 0; axis < 3; axis++)
				foreach (Collider c in Sweep(axis, motion[axis])) {
					isGrounded |= axis == 1 && motion.y < 0;
					Vector3 point = transform.position;
					point[axis] += Math.Sign(motion[axis]) * size[axis] / 2;
					gameObject.Send("OnControllerColliderHit", new ControllerColliderHit { collider = c, controller = this, moveDirection = motion.normalized, point = point });
				}
			velocity = (transform.position - start) * (1 / Time.deltaTime);
		}
	}

	public class ControllerColliderHit {
		public Collider collider;
		public CharacterController controller;
		public Vector3 moveDirection, point;

		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public float mass = 1;

		/// <summary>
		/// The position is ignored, so the force never adds spin, as it would in Unity when applied
		/// off the center of mass; only the linear velocity changes.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { velocity = velocity + force * (Time.deltaTime / mass); }

		// A body that is not kinematic falls under gravity and loses the velocity of each axis it is stopped on.
		internal void Step() {
			if (isKinematic) return;
			velocity.y -= 9.81f * Time.deltaTime;
			for (int axis = 0; axis < 3; axis++)
				if (GetComponent<Collider>().Sweep(axis, velocity[axis] * Time.deltaTime).Count > 0) velocity[axis] = 0;
		}
	}
}
