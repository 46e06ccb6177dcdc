// Stand-in for UnityEngine.GameObject (the engine is not available here): a named node of the
// scene tree holding components. Objects made while the host builds assets are not live (prefabs):
// no Awake, Update or FindObjectOfType until cloned.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool _activeSelf = true;
		internal SceneData scene;
		private Transform _transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			SetTransform(new Transform());
			if (!Engine.CreatingAssets)
			{
				MoveToScene(Engine.ActiveSceneData);
			}
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				var p = _transform.parent;
				return _activeSelf && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		internal bool IsLive
		{
			get { return scene != null && !destroyed; }
		}

		/// <summary>
		/// Any string is kept here with no check, unlike Unity, which throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";

		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if (wasActive && !activeInHierarchy)
			{
				Engine.StopInactiveCoroutines();
			}
			else if (!wasActive && activeInHierarchy)
			{
				Engine.AwakeTree(this);
			}
		}

		internal void SetTransform(Transform t)
		{
			if (_transform != null)
			{
				components.Remove(_transform);
			}
			_transform = t;
			t.gameObject = this;
			components.Insert(0, t);
		}

		internal void MoveToScene(SceneData target)
		{
			if (_transform.parent == null)
			{
				scene?.roots.Remove(this);
				if (target != null && !target.roots.Contains(this))
				{
					target.roots.Add(this);
				}
			}
			SetSceneRecursive(target);
		}

		private void SetSceneRecursive(SceneData target)
		{
			scene = target;
			foreach (var child in _transform.children)
			{
				child.gameObject.SetSceneRecursive(target);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				var old = _transform;
				var t = (Transform)Activator.CreateInstance(type);
				t.CopyFrom(old);
				SetTransform(t);
				return t;
			}
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (IsLive && activeInHierarchy && !Engine.BuildingScene)
			{
				Engine.AwakeComponent(c);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
			{
				if (c is T t && !c.destroyed)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components)
			{
				if (c is T t && !c.destroyed)
				{
					list.Add(t);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return default(T);
			}
			var own = GetComponent<T>();
			if (own != null)
			{
				return own;
			}
			foreach (var child in _transform.children)
			{
				var found = child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		internal void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			list.AddRange(GetComponents<T>());
			foreach (var child in _transform.children)
			{
				child.gameObject.CollectInChildren(list, includeInactive);
			}
		}
	}
}
