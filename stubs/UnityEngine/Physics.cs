// Stand-in for the Unity engine: axis-aligned box colliders, rays and line casts against them, and a
// character controller that stops on a box top coming down and under a box bottom going up.
using System;

namespace UnityEngine {
	
	public struct Ray {
		
		public Vector3 origin, direction;
		
		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}
	
	public struct RaycastHit {
		
		public Vector3 point;
		public float distance;
	}
	
	[Flags]
	public enum CollisionFlags {
		None = 0, Above = 2, Below = 4
	}
	
	public abstract class Collider : Component {
		
		public bool isTrigger;
		
		public abstract bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance);
	}
	
	/// <summary>
	/// A box that stays aligned with the world axes, centred on its transform's position plus center.
	/// </summary>
	public class BoxCollider : Collider {
		
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		
		internal Vector3 min => transform.position + center - size / 2;
		internal Vector3 max => transform.position + center + size / 2;
		
		internal bool Overlaps (BoxCollider other) {
			Vector3 low = min, high = max, otherLow = other.min, otherHigh = other.max;
			for (int i = 0; i < 3; i++) {
				if (high[i] <= otherLow[i] || low[i] >= otherHigh[i]) {
					return false;
				}
			}
			return true;
		}
		
		public override bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 low = min, high = max;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (ray.direction[i] == 0) {
					if (ray.origin[i] < low[i] || ray.origin[i] > high[i]) {
						return false;
					}
					continue;
				}
				float a = (low[i] - ray.origin[i]) / ray.direction[i], b = (high[i] - ray.origin[i]) / ray.direction[i];
				enter = Math.Max(enter, Math.Min(a, b));
				exit = Math.Min(exit, Math.Max(a, b));
			}
			// A ray that starts inside the box does not hit it, as in the engine.
			if (enter < 0 || enter > exit || enter > maxDistance) {
				return false;
			}
			hitInfo.point = ray.origin + ray.direction * enter;
			hitInfo.distance = enter;
			return true;
		}
	}
	
	public static class Physics {
		
		// The nearest hit on a solid collider between start and end.
		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			Ray ray = new Ray(start, end - start);
			float length = (end - start).magnitude;
			foreach (BoxCollider box in Engine.All<BoxCollider>()) {
				if (!box.isTrigger && box.Raycast(ray, out RaycastHit hit, length) && hit.distance < hitInfo.distance) {
					hitInfo = hit;
				}
			}
			return hitInfo.distance != float.PositiveInfinity;
		}
	}
	
	/// <summary>
	/// An upright body of the given height and radius around its transform's position plus center. It
	/// moves freely sideways; up and down it stops at the solid boxes under and over it.
	/// </summary>
	public class CharacterController : Component {
		
		public Vector3 center;
		public float height = 2f;
		public float radius = 0.5f;
		public CollisionFlags collisionFlags;
		
		public bool isGrounded => (collisionFlags & CollisionFlags.Below) != 0;
		
		public CollisionFlags Move (Vector3 motion) {
			Vector3 position = transform.position + new Vector3(motion.x, 0, motion.z);
			float bottom = position.y + center.y - height / 2, top = bottom + height, rise = motion.y;
			collisionFlags = CollisionFlags.None;
			foreach (BoxCollider box in Engine.All<BoxCollider>()) {
				Vector3 low = box.min, high = box.max, middle = position + center;
				if (box.isTrigger || middle.x + radius <= low.x || middle.x - radius >= high.x || middle.z + radius <= low.z || middle.z - radius >= high.z) {
					continue;
				}
				if (rise < 0 && bottom >= high.y - 0.001f && bottom + rise < high.y) {
					rise = high.y - bottom;
					collisionFlags |= CollisionFlags.Below;
				}
				if (rise > 0 && top <= low.y + 0.001f && top + rise > low.y) {
					rise = low.y - top;
					collisionFlags |= CollisionFlags.Above;
				}
			}
			position.y += rise;
			transform.position = position;
			return collisionFlags;
		}
	}
}
