// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that the
// project's code calls, plus Scene, the part of Unity that the host and the tests drive: a made-up
// scene (objects appear at their first look-up, as the project's scenes are not written) and a frame
// loop on a fixed step of game time that starts behaviours and resumes coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Scene
	{
		public const float step = 0.02f;
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		// Leaves the scene, as Unity does when it loads another: its behaviours get OnDisable.
		public static void Load ()
		{
			foreach (GameObject o in objects) {
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>()) {
					b.Call("OnDisable", null);
				}
			}
			objects.Clear();
			coroutines.Clear();
		}

		public static void Run (float seconds)
		{
			for (int frame = Math.Max(1, (int)Math.Round(seconds / step)); frame > 0; frame--) {
				Time.time += step * Time.timeScale;
				List<Coroutine> due = coroutines.FindAll(c => Time.time >= c.dueAt);
				foreach (GameObject o in objects.ToArray()) {
					foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray()) {
						if (!b.started) {
							b.started = true;
							b.Call("Start", null);
						}
					}
				}
				foreach (Coroutine c in due) {
					if (coroutines.Contains(c)) {
						c.Step();
					}
				}
			}
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal float dueAt;

		internal void Step ()
		{
			if (!routine.MoveNext()) {
				Scene.coroutines.Remove(this);
				return;
			}
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			WWW www = routine.Current as WWW;
			if (www != null) {
				www.Wait();
			}
			dueAt = Time.time + (wait != null ? wait.seconds : 0) - 0.001f;
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal MethodInfo Method (string methodName)
		{
			return GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		internal object Call (string methodName, object[] args)
		{
			MethodInfo method = Method(methodName);
			return method == null ? null : method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
		}

		public void StartCoroutine (IEnumerator routine)
		{
			StartCoroutine(routine, null);
		}

		public void StartCoroutine (string methodName)
		{
			StartCoroutine((IEnumerator)Call(methodName, null), methodName);
		}

		void StartCoroutine (IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = this, name = methodName, routine = routine };
			Scene.coroutines.Add(c);
			c.Step();
		}

		public void StopCoroutine (string methodName)
		{
			Scene.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
		}
	}

	public class GameObject
	{
		public string name;
		public bool activeSelf = true;
		public List<Component> components = new List<Component>();
		public Transform transform;
		public Renderer renderer;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			renderer = AddComponent<Renderer>();
			Scene.objects.Add(this);
		}

		public static GameObject Find (string name)
		{
			// Makes a new object when none has the name, where Unity's GameObject.Find returns
			// null.
			return Scene.objects.Find(o => o.name == name) ?? new GameObject(name);
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () where T : Component, new()
		{
			// Adds the component when it is missing, where Unity's GetComponent returns null.
			return components.OfType<T>().FirstOrDefault() ?? AddComponent<T>();
		}

		public void SetActive (bool value)
		{
			// Only sets the flag: no OnEnable or OnDisable is called and Run still starts the
			// object's behaviours, where Unity does both and starts none while inactive.
			activeSelf = value;
		}

		// Like Unity's, it reaches private methods; a message that no behaviour takes is logged.
		public void SendMessage (string methodName, object value = null)
		{
			MonoBehaviour[] receivers = components.OfType<MonoBehaviour>().Where(b => b.Method(methodName) != null).ToArray();
			if (receivers.Length == 0) {
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
			foreach (MonoBehaviour b in receivers) {
				b.Call(methodName, new object[] { value });
			}
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public void Translate (float x, float y, float z)
		{
			position = new Vector3(position.x + x, position.y + y, position.z + z);
		}

		public Transform Find (string name)
		{
			return GameObject.Find(name).transform;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Camera : Behaviour
	{
		public static Camera mainCamera { get { return GameObject.Find("Main Camera").GetComponent<Camera>(); } }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public override string ToString ()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }

		public override string ToString ()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a);
		}
	}

	public static class Time
	{
		/// <summary>
		/// Writable here and advanced by Scene.Run; in Unity it is read-only.
		/// </summary>
		public static float timeScale = 1;
		public static float time;
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Spanish }

	public static class Application
	{
		/// <summary>
		/// Writable here, as is systemLanguage; in Unity both are read-only properties that report
		/// the device.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName;
		public static string openedURL;

		public static void LoadLevel (string name)
		{
			// Only records the name: the current scene's objects stay and nothing is loaded,
			// unlike Unity, which replaces the scene.
			loadedLevelName = name;
			Debug.Log("LoadLevel " + name);
		}

		public static void OpenURL (string url)
		{
			openedURL = url;
			Debug.Log("OpenURL " + url);
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Writable and starts as the machine's name; Unity's is a read-only property giving the
		/// device model.
		/// </summary>
		public static string deviceModel = Environment.MachineName;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	// Kept in memory: there is no device to save them on.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt (string key, int defaultValue)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			ints[key] = value;
		}

		public static void DeleteAll ()
		{
			ints.Clear();
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine(message);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WWW
	{
		Task<string> request;
		public string text;
		public string error;

		public WWW (string url)
		{
			request = new HttpClient().GetStringAsync(url);
		}

		internal void Wait ()
		{
			try {
				text = request.Result;
			} catch (AggregateException e) {
				error = e.InnerException.Message;
			}
		}

		public static string EscapeURL (string s)
		{
			return Uri.EscapeDataString(s);
		}
	}

	public class GUISkin
	{
	}
}
