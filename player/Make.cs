/*
 * Builds the player's scene objects in code, each named as given and holding blank art. Obj is the
 * base: it creates a GameObject, parents it if a parent is given, and sets whether it is active.
 * Add, Ui, Text, Local, Image and Button each start from Obj or Ui and add components to it.
 * Sprite and Blank give world objects a placeholder sprite, and Blanks, Objs and Transforms make
 * numbered arrays of these objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
	/// <summary>Makes the objects the scenes hold: named as the fields that hold them, art blank.</summary>
	public static class Make
	{
		public static GameObject Obj(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null)
			{
				// With false, the local position stays at zero under the parent instead of keeping
				// the world position.
				go.transform.SetParent(parent, false);
			}
			go.SetActive(active);
			return go;
		}

		public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
		{
			return Obj(name, parent, active).AddComponent<T>();
		}

		/// <summary>A UI object: a RectTransform, and the given component.</summary>
		public static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
		{
			var go = Obj(name, parent, active);
			// The RectTransform is added first, so asking for a RectTransform returns this one
			// rather than adding a second.
			go.AddComponent<RectTransform>();
			return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
		}

		public static Text Text(string name, Transform parent, string text = "", bool active = true)
		{
			var t = Ui<Text>(name, parent, active);
			t.text = text;
			return t;
		}

		public static LocalText Local(string name, Transform parent, bool active = true)
		{
			var text = Text(name, parent, "", active);
			// The Text is added before the LocalText, so LocalText's GetComponent<Text> finds it.
			return text.gameObject.AddComponent<LocalText>();
		}

		public static Image Image(string name, Transform parent, bool active = true)
		{
			return Ui<Image>(name, parent, active);
		}

		public static GameObject Button(string name, Transform parent, bool active = true)
		{
			var go = Image(name, parent, active).gameObject;
			go.AddComponent<Button>();
			return go;
		}

		/// <summary>A touchable sprite in the world.</summary>
		public static SpriteRenderer Sprite(string name, Transform parent, Vector3 localPosition, bool collider = false, bool active = true)
		{
			var go = Obj(name, parent, active);
			go.transform.localPosition = localPosition;
			var renderer = go.AddComponent<SpriteRenderer>();
			renderer.sprite = Blank(name);
			if (collider)
			{
				// Player's touch commands reach only objects that have a Collider2D.
				go.AddComponent<Collider2D>();
			}
			return renderer;
		}

		/// <summary>Missing art: a blank 100x100 sprite (one world unit).</summary>
		public static Sprite Blank(string name)
		{
			// A 1x1 texture is cut with a 100x100 rect and a centred pivot.
			var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}

		public static Sprite[] Blanks(string name, int count)
		{
			var sprites = new Sprite[count];
			for (int i = 0; i < count; i++)
			{
				// Names take a space before the index, as in "Cat 0" and "Cat 1", unlike Objs and
				// Transforms.
				sprites[i] = Blank(name + " " + i);
			}
			return sprites;
		}

		public static GameObject[] Objs(string name, Transform parent, int count, bool active = true)
		{
			var objects = new GameObject[count];
			for (int i = 0; i < count; i++)
			{
				// Objs("Slot", p, 3) gives Slot0, Slot1 and Slot2, and Player.Find can reach each
				// of them by that name.
				objects[i] = Obj(name + i, parent, active);
			}
			return objects;
		}

		public static Transform[] Transforms(string name, Transform parent, int count)
		{
			var transforms = new Transform[count];
			for (int i = 0; i < count; i++)
			{
				transforms[i] = Obj(name + i, parent).transform;
			}
			return transforms;
		}
	}
}
