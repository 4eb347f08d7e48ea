// Stand-in for the Unity engine: the members that src/ and the example call, and a frame loop
// (Scene.Frame). No renderer, physics or navigation mesh: the host builds the scenes, registers the
// Resources assets and delivers collisions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine.UI {
}

namespace UnityEngine {
	public enum ForceMode { Acceleration }
	public enum KeyCode { Escape }

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward => new Vector3(0, 0, 1);
		public Vector3 normalized => Dot(this, this) > 0 ? N.Vector3.Normalize(this) : this;
		public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);
		public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a, b);
		public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
		public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
		public static Vector3 operator *(Vector3 a, float d) => N.Vector3.Multiply(a, d);
		public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
	}

	public struct Quaternion {
		public N.Quaternion q;
		public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };
		public static Quaternion LookRotation(Vector3 forward) => new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(forward.x, forward.z), MathF.Atan2(-forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)), 0) };
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion { q = N.Quaternion.Slerp(a.q, b.q, t) };
		public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);
	}

	public class Transform {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
	}

	public class Object {
		public string name;

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.transform = new Transform { position = position, rotation = rotation };
			foreach (var c in original.components) {
				var clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				clone.state = 0;
				copy.components.Add(clone);
			}
			return copy;
		}

		// Removes obj at the end of the frame once t seconds of game time have passed.
		public static void Destroy(GameObject obj, float t = 0) { Scene.dying.Add((obj, Scene.time + t)); }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform = new Transform();
		public List<Component> components = new List<Component>();

		// An asset (a prefab) is not in the scene.
		public GameObject(string name, bool asset = false) {
			this.name = name;
			if (!asset) {
				Scene.objects.Add(this);
			}
		}
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public void SetActive(bool value) { activeSelf = value; }
		/// <summary>
		/// An undefined tag gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Scene.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
		/// <summary>
		/// A message no component handles is silently dropped here, unlike Unity's default, which
		/// logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (var c in components.ToArray()) {
				c.Call(methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal int state; // 0 before Awake, 1 before Start
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		internal void Call(string method, object value = null) {
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Collision {
		public GameObject gameObject;
	}

	/// <summary>
	/// No gravity: velocity changes only through AddForce, unlike a Unity Rigidbody, which falls by
	/// default.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		// Acceleration changes the velocity as over one 0.02 s physics step.
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force * .02f; }
		void Update() { transform.position += velocity * Time.deltaTime; }
	}

	// Moves straight toward its destination, at Unity's default speed.
	public class NavMeshAgent : Component {
		public bool isStopped;
		public Vector3? destination;
		public void Resume() { isStopped = false; }
		public void Stop() { isStopped = true; }
		public void SetDestination(Vector3 target) { destination = target; }
		void Update() {
			if (!isStopped && destination is Vector3 d) {
				float left = Vector3.Distance(transform.position, d), step = 3.5f * Time.deltaTime;
				transform.position = left <= step ? d : transform.position + (d - transform.position) * (step / left);
			}
		}
	}

	public class Animation : Component {
		public string current;
		public void CrossFade(string animation) { current = animation; }
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public List<AudioClip> played = new List<AudioClip>();
		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Resources {
		public static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path, Type systemTypeInstance) => assets.TryGetValue(path, out var a) && systemTypeInstance.IsInstanceOfType(a) ? a : null;
	}

	public static class Time {
		public static float deltaTime, timeScale = 1;
	}

	public static class Random {
		public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
	}

	public static class Input {
		public static List<KeyCode> keysDown = new List<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	public static class PlayerPrefs {
		public static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) => ints.TryGetValue(key, out var v) ? v : 0;
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class Application {
		public static string[] scenes = { };
		public static Action<string> buildScene;
		public static int loadedLevel;
		public static string openedURL;
		public static bool quit;
		public static void LoadLevel(int index) {
			// The switch happens at once, mid-frame, unlike Unity, which completes the load on the
			// next frame.
			Scene.objects.Clear();
			loadedLevel = index;
			buildScene?.Invoke(scenes[index]);
		}
		public static void LoadLevel(string name) { LoadLevel(Array.IndexOf(scenes, name)); }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); openedURL = url; }
		public static void Quit() { quit = true; }
	}

	public static class Scene {
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<(GameObject obj, double at)> dying = new List<(GameObject, double)>();
		internal static double time;

		public static void Frame() {
			// Every frame lasts exactly 0.02 s scaled by timeScale, unlike Unity, where deltaTime
			// is measured.
			Time.deltaTime = .02f * Time.timeScale;
			time += Time.deltaTime;
			var live = objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToList();
			// Awake runs on the first frame the object is active, not when the component is added
			// or instantiated as in Unity.
			foreach (var c in live.Where(c => c.state == 0)) {
				c.state = 1;
				c.Call("Awake");
			}
			foreach (var c in live.Where(c => c.state == 1)) {
				c.state = 2;
				c.Call("Start");
			}
			foreach (var c in live) {
				c.Call("Update");
			}
			objects.RemoveAll(o => dying.Exists(d => d.obj == o && d.at <= time));
			dying.RemoveAll(d => !objects.Contains(d.obj));
			Input.keysDown.Clear();
		}
	}
}
