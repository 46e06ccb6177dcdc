// Stand-in for UnityEngine.Object (the engine is not available here): the base of every engine
// object. A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int _nextId;
		private readonly int _id = ++_nextId;
		internal bool destroyed;

		public string name;

		public int GetInstanceID()
		{
			return _id;
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other is Object o)
			{
				return this == o;
			}
			return other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return _id;
		}

		/// <summary>
		/// Gives only the name, where Unity's ToString also appends the type in parentheses.
		/// </summary>
		public override string ToString()
		{
			return name;
		}

		/// <summary>Takes effect at the end of the frame (or t seconds of game time later).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!ReferenceEquals(obj, null))
			{
				Engine.ScheduleDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!ReferenceEquals(obj, null))
			{
				Engine.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.MoveToScene(Engine.DontDestroyScene);
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var clone = (T)Engine.Clone(original, null);
			var t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Engine.Clone(original, parent);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null);
		}

		/// <summary>Finds live, active objects only.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (go is T found)
				{
					return found;
				}
				foreach (var c in go.components)
				{
					if (c is T t && !c.destroyed)
					{
						return t;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// GameObjects themselves are never matched here, so T of GameObject gives an empty array,
		/// unlike Unity and unlike FindObjectOfType above.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (var c in go.components)
				{
					if (c is T t && !c.destroyed)
					{
						list.Add(t);
					}
				}
			}
			return list.ToArray();
		}
	}
}
