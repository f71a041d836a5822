// A plain stand-in for the Unity engine, not Unity itself: the objects of a scene and their
// components.
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Copies a GameObject into the scene with copies of its components, their fields as set.
		/// </summary>
		public static GameObject Instantiate(GameObject original) {
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.transform.position = original.transform.position;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.localRotation = original.transform.localRotation;
			foreach (Component component in original.components) {
				if (component is Transform) continue;
				Component clone = (Component)component.MemberwiseClone();
				clone.started = false;
				copy.Add(clone);
			}
			return copy;
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Instantiate(original);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		/// <summary>
		/// The object leaves the scene: its components get no more calls.
		/// </summary>
		public static void Destroy(Object obj) {
			GameObject gameObject = (GameObject)obj;
			gameObject.destroyed = true;
			Engine.Objects.Remove(gameObject);
		}

		public static void DestroyObject(Object obj) {
			Destroy(obj);
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool destroyed;
		public Transform transform;

		/// <summary>
		/// A new object joins the scene at once.
		/// </summary>
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)Add(new T());
		}

		internal Component Add(Component component) {
			component.gameObject = this;
			components.Add(component);
			Engine.Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component component in components) {
				if (component is T found) return found;
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool started;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		List<Transform> children = new List<Transform>();

		public Transform Find(string name) {
			foreach (Transform child in children) {
				if (child.gameObject.name == name) return child;
			}
			return null;
		}

		public void SetParent(Transform parent) {
			parent.children.Add(this);
		}
	}
}
