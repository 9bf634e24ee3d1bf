// Stand-in for the Unity engine, which does not run outside Unity: the members the scripts call,
// doing the engine's part plainly, and PlayerLoop.Frame, the host's handle on the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		public readonly Transform transform;

		public GameObject()
		{
			all.Add(this);
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			PlayerLoop.Send(component, "Awake");
			return component;
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		// as Unity's, the inactive ones are left out
		public T[] GetComponentsInChildren<T>()
		{
			if (!active)
				return new T[0];
			return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public void SetActive(bool value)
		{
			active = value;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public new string name
		{
			get { return gameObject.name; }
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform mParent;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (mParent != null)
					mParent.children.Remove(this);
				mParent = value;
				if (value != null)
					value.children.Add(this);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(string methodName, params object[] value)
		{
			PlayerLoop.Run((IEnumerator)PlayerLoop.Send(this, methodName, value));
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}
	}

	public static class Time
	{
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum TouchPhase
	{
		Began
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		// the host puts a frame's touches here; PlayerLoop.Frame clears them when the frame ends
		public static readonly List<Touch> touches = new List<Touch>();

		public static int touchCount
		{
			get { return touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	// A Java object: an AndroidJavaObject passed as an argument arrives as the object it wraps,
	// and an object answered as an AndroidJavaObject comes wrapped.
	public class AndroidJavaObject : IDisposable
	{
		internal readonly object obj;
		internal readonly Type type;

		internal AndroidJavaObject(object obj, Type type)
		{
			this.obj = obj;
			this.type = type;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			args = Array.ConvertAll(args, a => a is AndroidJavaObject ? ((AndroidJavaObject)a).obj : a);
			return Wrap<T>(PlayerLoop.Find(type, methodName, args).Invoke(obj, args));
		}

		internal static T Wrap<T>(object value)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value, value.GetType()) : (T)value;
		}

		public void Dispose()
		{
		}
	}

	// A Java class, found by its name among the classes of the Android side (stubs/Android.cs).
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(null, typeof(AndroidJavaClass).Assembly.GetType(className, true))
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Call<object>(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Call<T>(methodName, args);
		}

		public T GetStatic<T>(string fieldName)
		{
			return Wrap<T>(type.GetField(fieldName).GetValue(null));
		}
	}

	// The host calls Frame once a frame, as Unity's player loop runs.
	public static class PlayerLoop
	{
		// messages for the next frame: object name, method name, text
		internal static readonly List<string[]> messages = new List<string[]>();
		private static readonly List<KeyValuePair<IEnumerator, float>> waiting = new List<KeyValuePair<IEnumerator, float>>();

		public static void Frame(float seconds)
		{
			Time.realtimeSinceStartup += seconds;
			string[][] sent = messages.ToArray();
			messages.Clear();
			foreach (string[] message in sent)
			{
				GameObject target = GameObject.all.Find(go => go.active && go.name == message[0]);
				if (target != null)
					foreach (Component component in target.components.ToArray())
						Send(component, message[1], message[2]);
			}
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.active)
					foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
						Send(behaviour, "Update");
			List<KeyValuePair<IEnumerator, float>> due = waiting.FindAll(w => w.Value <= Time.realtimeSinceStartup);
			waiting.RemoveAll(due.Contains);
			foreach (KeyValuePair<IEnumerator, float> routine in due)
				Run(routine.Key);
			Input.touches.Clear();
		}

		// runs a coroutine to its next yield, and keeps it until its wait has passed
		internal static void Run(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				waiting.Add(new KeyValuePair<IEnumerator, float>(routine, Time.realtimeSinceStartup + (wait == null ? 0 : wait.seconds)));
			}
		}

		// calls the method of that name which takes the arguments given, where the target has one
		internal static object Send(object target, string methodName, params object[] args)
		{
			MethodInfo method = Find(target.GetType(), methodName, args);
			return method == null ? null : method.Invoke(target, args);
		}

		internal static MethodInfo Find(Type type, string methodName, object[] args)
		{
			return type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.GetTypeArray(args), null);
		}
	}
}
