// Stand-in for Unity's physics, navigation and camera: sphere colliders with trigger enter events and raycasts,
// a NavMeshAgent that walks straight to its destination, and a camera that looks straight down.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Every collider is a sphere of this radius around its object's position.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;

		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);

		static List<Collider> Live ()
		{
			List<Collider> list = new List<Collider> ();
			foreach (GameObject go in EngineHost.Objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).enabled)
							list.Add ((Collider)c);
			return list;
		}

		/// <summary>The nearest enabled collider along the ray; colliders the ray starts inside are skipped.</summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit ();
			direction = direction.normalized;
			bool found = false;
			foreach (Collider c in Live ()) {
				Vector3 toCenter = c.transform.position - origin;
				if (toCenter.sqrMagnitude <= c.radius * c.radius)
					continue;
				float along = Vector3.Dot (toCenter, direction);
				float d2 = toCenter.sqrMagnitude - along * along;
				if (along < 0 || d2 > c.radius * c.radius)
					continue;
				float t = along - Mathf.Sqrt (c.radius * c.radius - d2);
				if (t <= maxDistance && (!found || t < hitInfo.distance)) {
					found = true;
					hitInfo = new RaycastHit { collider = c, distance = t };
				}
			}
			return found;
		}

		/// <summary>Colliders that start to overlap, one of them a trigger, get OnTriggerEnter on both objects.</summary>
		internal static void Triggers (HashSet<long> overlapping)
		{
			List<Collider> live = Live ();
			HashSet<long> now = new HashSet<long> ();
			List<Collider[]> entered = new List<Collider[]> ();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++) {
					Collider a = live [i], b = live [j];
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject)
						continue;
					float r = a.radius + b.radius;
					if ((a.transform.position - b.transform.position).sqrMagnitude > r * r)
						continue;
					long key = (long)a.GetHashCode () << 32 | (uint)b.GetHashCode ();
					now.Add (key);
					if (!overlapping.Contains (key))
						entered.Add (new[] { a, b });
				}
			overlapping.Clear ();
			overlapping.UnionWith (now);
			foreach (Collider[] pair in entered) {
				if (pair [0].enabled && pair [1].enabled && pair [0].gameObject.activeInHierarchy && pair [1].gameObject.activeInHierarchy) {
					Enter (pair [0], pair [1]);
					Enter (pair [1], pair [0]);
				}
			}
		}

		static void Enter (Collider self, Collider other)
		{
			foreach (Component c in new List<Component> (self.gameObject.components)) {
				object r;
				if (c is MonoBehaviour && self.gameObject.activeInHierarchy)
					EngineHost.Call (c, "OnTriggerEnter", other, true, out r);
			}
		}
	}

	/// <summary>Walks straight to its destination at speed, facing where it goes, and stops within
	/// stoppingDistance.</summary>
	public class NavMeshAgent : MonoBehaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		Vector3? target;

		public Vector3 destination {
			set { target = value; }
		}

		void OnDisable ()
		{
			target = null;
		}

		void Update ()
		{
			if (!target.HasValue)
				return;
			Vector3 to = target.Value - transform.position;
			to.y = 0;
			if (to.magnitude <= stoppingDistance)
				return;
			transform.rotation = Quaternion.LookRotation (to);
			transform.position = Vector3.MoveTowards (transform.position, transform.position + to, Mathf.Min (speed * Time.deltaTime, to.magnitude - stoppingDistance));
		}
	}

	/// <summary>Looks straight down from its position onto the x/z ground; the screen is 800 x 480 points and
	/// orthographicSize is half the height it shows, in world units. Its rotation is not used.</summary>
	public class Camera : Behaviour
	{
		public const float Width = 800, Height = 480;
		public float orthographicSize = 60;

		public static Camera main {
			get {
				foreach (GameObject go in EngineHost.Objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera> () != null)
						return go.GetComponent<Camera> ();
				return null;
			}
		}

		float UnitsPerPoint { get { return orthographicSize * 2 / Height; } }

		public Ray ScreenPointToRay (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Ray (new Vector3 (c.x + (p.x - Width / 2) * UnitsPerPoint, c.y, c.z + (p.y - Height / 2) * UnitsPerPoint), -Vector3.up);
		}

		public Vector3 WorldToScreenPoint (Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3 ((w.x - c.x) / UnitsPerPoint + Width / 2, (w.z - c.z) / UnitsPerPoint + Height / 2, c.y - w.y);
		}
	}
}
