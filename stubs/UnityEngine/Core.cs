// Stand-in for the Unity engine: game objects, components, transforms, time, input, debug output and
// the frame loop (Engine.Step) that calls the scripts as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	
	public class GameObject {
		
		public string name;
		public Transform transform;
		internal readonly List<Component> components = new List<Component>();
		
		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		
		/// <summary>
		/// Unlike Unity, which runs Awake as soon as a component is added, this stub never sends
		/// Awake at all, and a script first hears Start on the next Engine.Step.
		/// </summary>
		public T AddComponent<T> () where T : Component => (T)AddComponent(typeof(T));
		
		public Component AddComponent (Type componentType) {
			Component component = (Component)Activator.CreateInstance(componentType);
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		
		public T GetComponent<T> () where T : Component => components.OfType<T>().FirstOrDefault();
	}
	
	public class Component {
		
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T>();
	}
	
	public class Behaviour : Component {
	}
	
	public class MonoBehaviour : Behaviour {
		
		internal bool started;
		
		/// <summary>
		/// Returns nothing, unlike Unity, which returns a Coroutine; here the routine is kept by
		/// Engine rather than by this script.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) => Engine.StartCoroutine(routine);
	}
	
	public class WaitForSeconds {
		
		internal readonly float seconds;
		
		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}
	
	public class Transform : Component {
		
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		
		// Keeps the world position, as the engine does.
		public Transform parent {
			get => parentTransform;
			set {
				Vector3 worldPosition = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
			}
		}
		
		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}
		
		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}
		
		public Vector3 localEulerAngles {
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value);
		}
		
		public void Rotate (float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		
		public void Rotate (Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);
		
		public Vector3 TransformDirection (Vector3 direction) => rotation * direction;
		
		public Transform Find (string path) {
			Transform found = this;
			foreach (string name in path.Split('/')) {
				found = found?.children.Find(child => child.gameObject.name == name);
			}
			return found;
		}
	}
	
	public static class Time {
		
		/// <summary>
		/// Fixed at one sixtieth of a second per Step, unlike Unity, where it is the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float time => Engine.frame * deltaTime;
		public static float timeSinceLevelLoad => time;
	}
	
	public static class Input {
		
		// Fed by the program that plays the engine's part.
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<string> buttons = new HashSet<string>();
		
		/// <summary>
		/// Returns the fed value at once, unlike Unity, which can move an axis toward its input
		/// gradually by the input settings' sensitivity and gravity.
		/// </summary>
		public static float GetAxis (string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
		
		public static bool GetButton (string buttonName) => buttons.Contains(buttonName);
	}
	
	public static class Debug {
		
		public static void Log (object message) => Console.WriteLine(message);
		
		/// <summary>
		/// Draws nothing, unlike Unity, which shows the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color) {
		}
	}
	
	/// <summary>
	/// The engine's frame loop: one Step is one frame of Time.deltaTime.
	/// </summary>
	public static class Engine {
		
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static int frame;
		
		private class Routine {
			public IEnumerator body;
			public int resumeFrame;
			public float resumeTime;
		}
		
		internal static List<T> All<T> () => objects.SelectMany(o => o.components).OfType<T>().ToList();
		
		/// <summary>
		/// Unloads the scene: no objects, no coroutines, no input, time back at 0.
		/// </summary>
		public static void Reset () {
			objects.Clear();
			routines.Clear();
			touching.Clear();
			Input.axes.Clear();
			Input.buttons.Clear();
			frame = 0;
		}
		
		public static void Step () {
			List<MonoBehaviour> scripts = All<MonoBehaviour>();
			foreach (MonoBehaviour script in scripts.Where(s => !s.started)) {
				script.started = true;
				Send(script, "Start");
			}
			Triggers();
			scripts.ForEach(s => Send(s, "Update"));
			foreach (Routine routine in routines.ToList()) {
				if (frame >= routine.resumeFrame && Time.time >= routine.resumeTime - 0.0001f && !Advance(routine)) {
					routines.Remove(routine);
				}
			}
			foreach (Animation animation in All<Animation>()) {
				animation.Sample();
			}
			scripts.ForEach(s => Send(s, "LateUpdate"));
			frame++;
		}
		
		internal static void StartCoroutine (IEnumerator body) {
			Routine routine = new Routine { body = body };
			if (Advance(routine)) {
				routines.Add(routine);
			}
		}
		
		// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.
		private static bool Advance (Routine routine) {
			if (!routine.body.MoveNext()) {
				return false;
			}
			routine.resumeFrame = frame + 1;
			routine.resumeTime = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
			return true;
		}
		
		// Trigger colliders get OnTriggerEnter when they start to overlap a solid collider, OnTriggerExit when they stop.
		private static void Triggers () {
			List<BoxCollider> boxes = All<BoxCollider>();
			foreach (BoxCollider trigger in boxes.Where(b => b.isTrigger)) {
				foreach (BoxCollider other in boxes.Where(b => !b.isTrigger)) {
					bool overlaps = trigger.Overlaps(other);
					if (overlaps == touching.Contains((trigger, other))) {
						continue;
					}
					if (overlaps) {
						touching.Add((trigger, other));
					} else {
						touching.Remove((trigger, other));
					}
					foreach (MonoBehaviour script in trigger.gameObject.components.OfType<MonoBehaviour>()) {
						Send(script, overlaps ? "OnTriggerEnter" : "OnTriggerExit", other);
					}
				}
			}
		}
		
		// Messages are found by name, private or public, as the engine does.
		private static void Send (MonoBehaviour script, string message, params object[] arguments) {
			script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
		}
	}
}
