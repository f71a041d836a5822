// A plain stand-in for the Unity engine, not Unity itself: the frame loop, time, input, the
// camera and scene loading. It renders nothing and has no physics.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// The player loop. The host sets Builder, which makes a scene's objects by its name, and calls
	/// Frame once a frame.
	/// </summary>
	public static class Engine {
		public static List<GameObject> Objects = new List<GameObject>();
		public static Action<string> Builder;
		public static string Scene;
		internal static string pendingScene;
		static int frames;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Runs one frame of 0.02 s: Start once for each new component, then FixedUpdate, then
		/// Update, then a pending scene load.
		/// </summary>
		public static void Frame() {
			Time.time = ++frames * 0.02f;
			List<Component> live = new List<Component>();
			foreach (GameObject gameObject in Objects) {
				live.AddRange(gameObject.components);
			}
			foreach (Component component in live) {
				if (!component.started) {
					component.started = true;
					Call(component, "Start");
				}
			}
			foreach (Component component in live) {
				Call(component, "FixedUpdate");
			}
			foreach (Component component in live) {
				Call(component, "Update");
			}
			Input.EndFrame();
			if (pendingScene != null) {
				foreach (GameObject gameObject in Objects) {
					gameObject.destroyed = true;
				}
				Objects.Clear();
				Scene = pendingScene;
				pendingScene = null;
				Builder(Scene);
			}
		}

		/// <summary>
		/// Calls a component's message method, private ones too, found by name.
		/// </summary>
		internal static void Call(Component component, string name) {
			if (component.gameObject.destroyed) return;
			(Type, string) key = (component.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo method)) {
				method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				methods[key] = method;
			}
			method?.Invoke(component, null);
		}
	}

	public static class Time {
		public static float time { get; internal set; }
	}

	public enum KeyCode {
		T
	}

	/// <summary>
	/// The host sets the mouse button, the pointer in screen pixels and the keys held; Down and Up
	/// hold for the one frame in which the state changed.
	/// </summary>
	public static class Input {
		public static bool mouseHeld;
		public static Vector3 mousePosition;
		public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		static bool mouseHeldBefore;
		static HashSet<KeyCode> keysHeldBefore = new HashSet<KeyCode>();

		public static bool GetMouseButtonDown(int button) {
			return mouseHeld && !mouseHeldBefore;
		}

		public static bool GetMouseButtonUp(int button) {
			return !mouseHeld && mouseHeldBefore;
		}

		public static bool GetKeyDown(KeyCode key) {
			return keysHeld.Contains(key) && !keysHeldBefore.Contains(key);
		}

		internal static void EndFrame() {
			mouseHeldBefore = mouseHeld;
			keysHeldBefore = new HashSet<KeyCode>(keysHeld);
		}
	}

	public static class Debug {
		/// <summary>
		/// It runs as a development build.
		/// </summary>
		public static bool isDebugBuild {
			get { return true; }
		}
	}

	/// <summary>
	/// An orthographic camera centred on the origin, over a fixed screen of 800 by 800 pixels at
	/// 80 pixels a unit.
	/// </summary>
	public class Camera {
		public static Camera main = new Camera();

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return new Vector3((position.x - 400) / 80, (position.y - 400) / 80, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			return new Vector3(400 + position.x * 80, 400 + position.y * 80, position.z);
		}
	}

	public class AudioClip : Object {
	}

	/// <summary>
	/// There is no sound device: each Play is recorded by its clip's name.
	/// </summary>
	public class AudioSource : Component {
		public static List<string> Played = new List<string>();
		public AudioClip clip;

		public void Play() {
			Played.Add(clip.name);
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>
		/// The scene changes at the end of the frame.
		/// </summary>
		public static void LoadScene(string name) {
			Engine.pendingScene = name;
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}

	public class Slider : Component {
		float _value;
		public float maxValue = 1;

		public float value {
			get { return _value; }
			set { _value = System.Math.Clamp(value, 0, maxValue); }
		}
	}
}
