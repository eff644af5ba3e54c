// Stand-in for the Unity engine (4.x API), not the engine itself: only the members that src/ and
// example/ call. Frames run at a fixed 30 per second on a simulated clock; what a player would see
// or hear is written as one line, with the time, to Engine.Out, and Debug.Log goes to standard error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The stand-in's player loop: the part of the engine that a scene file and the player hand on.</summary>
	public static class Engine
	{
		public static TextWriter Out = Console.Out;
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		private static List<string> shown = new List<string>();
		private static long frames;

		/// <summary>Empties the scene and sets the clock and the screen back, as loading a new scene does.</summary>
		public static void Reset()
		{
			components.Clear();
			coroutines.Clear();
			started.Clear();
			shown = new List<string>();
			frames = 0;
			Time.time = 0;
			Screen.width = 1920;
			Screen.height = 1080;
		}

		public static void Run(float seconds)
		{
			for (long end = frames + (long)Math.Round(seconds / Time.deltaTime); frames < end; ) Frame();
		}

		/// <summary>A touch at screen point x, y (origin top left), seen by the GUI of the next frame.</summary>
		public static void Tap(float x, float y)
		{
			GUI.tap = new Rect(x, y, 0, 0);
			Frame();
		}

		public static void Frame()
		{
			Time.time = frames * Time.deltaTime;
			List<MonoBehaviour> behaviours = components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c);
			foreach (MonoBehaviour b in behaviours)
				if (started.Add(b)) Call(b, "Start");
			foreach (MonoBehaviour b in behaviours) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (Time.time >= c.resumeAt - 0.0001f) c.Step();
			foreach (Component c in components.ToArray())
				if (c is Animation) ((Animation)c).Advance(Time.deltaTime);
			GUI.drawn.Clear();
			// Called once per frame here; Unity calls OnGUI once per GUI event, so several times a
			// frame.
			foreach (MonoBehaviour b in behaviours) Call(b, "OnGUI");
			GUI.tap = null;
			foreach (string s in shown) if (!GUI.drawn.Contains(s)) Say("GUI", s + " goes");
			foreach (string s in GUI.drawn) if (!shown.Contains(s)) Say("GUI", s + " appears");
			shown = new List<string>(GUI.drawn);
			frames++;
		}

		private static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke(b, null);
		}

		internal static void Say(string who, string what)
		{
			Out.WriteLine(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " " + who + ": " + what);
		}
	}

	public static class Time
	{
		/// <summary>
		/// A settable field here; Unity's Time.time is read-only.
		/// </summary>
		public static float time;
		public static readonly float deltaTime = 1f / 30f;
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here so that the screen command can change it; Unity's Screen.width is
		/// read-only.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Mathf
	{
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Sin(float f) { return MathF.Sin(f); }
		public static float Cos(float f) { return MathF.Cos(f); }
		public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
	}

	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			Engine.components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Animation animation { get { return gameObject.animation; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	/// <summary>A child follows its parent's translation; rotation is not passed down.</summary>
	public class Transform : Component
	{
		private Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);
		public Quaternion localRotation { get { return rotation; } set { rotation = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { Vector3 world = position; parentTransform = value; position = world; }
		}
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield now; the loop resumes it after Update.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			// Returns nothing here, where Unity's StartCoroutine returns the Coroutine.
			Coroutine c = new Coroutine { routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal float resumeAt;

		internal void Step()
		{
			if (!routine.MoveNext()) { Engine.coroutines.Remove(this); return; }
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			resumeAt = Time.time + (wait == null ? Time.deltaTime : Math.Max(wait.seconds, Time.deltaTime));
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Renderer : Component
	{
		private bool shown = true;
		public bool enabled
		{
			get { return shown; }
			set { if (shown != value) Engine.Say(name, value ? "shown" : "hidden"); shown = value; }
		}
	}

	public class ParticleSystem : Component
	{
		private bool emitting = true;
		public bool enableEmission
		{
			get { return emitting; }
			set { if (emitting != value) Engine.Say(name, value ? "emission on" : "emission off"); emitting = value; }
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		private AudioClip playing;

		public void Play()
		{
			Engine.Say(name, "sound " + clip.name + (loop ? " starts looping" : " starts"));
			playing = clip;
		}

		public void Stop()
		{
			if (playing != null) Engine.Say(name, "sound " + playing.name + " stops");
			playing = null;
		}
	}

	public class Camera : Behaviour { }

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class GUIStyle
	{
		public static readonly GUIStyle none = new GUIStyle();
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", x, y, width, height);
		}
	}

	public static class GUI
	{
		internal static readonly List<string> drawn = new List<string>();
		internal static Rect? tap;

		public static void DrawTexture(Rect position, Texture image)
		{
			drawn.Add("picture " + image.name + " " + position);
		}

		/// <summary>True when this frame's tap falls in the button.</summary>
		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			drawn.Add("button " + image.name + " " + position);
			// True in the frame of the tap; Unity's GUI.Button turns true when a press is released
			// over the button.
			return tap != null && tap.Value.x >= position.x && tap.Value.x < position.x + position.width
				&& tap.Value.y >= position.y && tap.Value.y < position.y + position.height;
		}
	}

	public enum WrapMode { Default, Once, Loop, ClampForever }

	public enum QueueMode { CompleteOthers, PlayNow }

	/// <summary>A blank placeholder clip: only its length.</summary>
	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		public string name;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;
		public float length { get; internal set; }
	}

	/// <summary>
	/// One state plays at a time. A name the scene never gave a clip is a blank one-second clip; the
	/// first state held is the default clip. A state whose wrap mode (or, for Default, the
	/// animation's) is Once ends at the end of its current cycle, and the next queued state starts.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		public WrapMode wrapMode;
		private readonly List<AnimationState> states = new List<AnimationState>();
		private readonly List<AnimationState> queued = new List<AnimationState>();
		private AnimationState playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = states.Find(s => s.name == name);
				// Unity's indexer gives null for a name it holds no state for; here that name gets
				// a new one-second state.
				if (state == null) states.Add(state = new AnimationState { name = name, length = 1f });
				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName) { this[newName].length = clip.length; }

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

		public bool IsPlaying(string name) { return playing != null && playing.name == name; }

		/// <summary>
		/// Plays the first state held, where Unity plays the clip set as the animation's default.
		/// </summary>
		public bool Play() { return Play(states[0].name); }
		public bool Play(string name) { Switch(name, "plays "); return true; }
		/// <summary>
		/// Switches at once with no blend, where Unity's CrossFade fades the new clip in over a
		/// fade length.
		/// </summary>
		public void CrossFade(string name) { Switch(name, "crossfades to "); }

		private void Switch(string name, string how)
		{
			queued.Clear();
			if (playing != null) playing.time = 0;
			playing = this[name];
			Engine.Say(this.name, how + name);
		}

		public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }
		public AnimationState CrossFadeQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }

		public AnimationState PlayQueued(string name, QueueMode queue)
		{
			AnimationState original = this[name];
			AnimationState clone = this[name + " - Queued Clone"];
			clone.length = original.length;
			clone.speed = original.speed;
			clone.wrapMode = original.wrapMode;
			Engine.Say(this.name, "queues " + name);
			if (queue == QueueMode.PlayNow || playing == null) Begin(clone);
			else queued.Add(clone);
			return clone;
		}

		private void Begin(AnimationState state)
		{
			queued.Remove(state);
			state.time = 0;
			playing = state;
			Engine.Say(name, "starts " + state.name);
		}

		public void Stop()
		{
			Rewind();
			queued.Clear();
			playing = null;
		}

		public void Rewind() { foreach (AnimationState s in states) s.time = 0; }

		internal void Advance(float deltaTime)
		{
			if (playing == null) return;
			float before = playing.time;
			playing.time += deltaTime * playing.speed;
			WrapMode mode = playing.wrapMode == WrapMode.Default ? wrapMode : playing.wrapMode;
			if (mode != WrapMode.Loop && mode != WrapMode.ClampForever
				&& Math.Floor(playing.time / playing.length) > Math.Floor(before / playing.length))
			{
				playing.time = 0;
				playing = null;
				if (queued.Count > 0) Begin(queued[0]);
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1f / m) : zero; } }

		public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public void Normalize() { this = normalized; }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0 ? target : current + d * (maxDistanceDelta / m);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	/// <summary>The four fields alone: the app computes with them itself.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}
}
