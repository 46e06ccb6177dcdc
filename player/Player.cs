using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
	/// <summary>
	/// The Unity player's part: registers the scenes and assets, loads the main scene, runs frames
	/// and turns the typed commands into frames, touches and button clicks.
	/// </summary>
	public class Player
	{
		public bool Quit
		{
			get { return Engine.QuitRequested; }
		}

		public void Boot(string prefsPath, string wwwRoot = null)
		{
			Engine.Reset(prefsPath);
			Engine.WwwRoot = wwwRoot;
			GameAssets.Register();
			Engine.RegisterScene("Main", MainSceneBuilder.Build);
			Engine.RegisterScene("Comic", ComicSceneBuilder.Build);
			Engine.RegisterScene("Location", LocationSceneBuilder.Build);
			Engine.LoadScene("Main");
			Engine.Step();
		}

		/// <summary>The app is closed without quitting: the prefs are kept as a phone keeps them.</summary>
		public void End()
		{
			if (!Quit)
			{
				PlayerPrefs.Save();
			}
		}

		public void Execute(string line)
		{
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return;
			}
			Engine.Output.WriteLine("> " + line.Trim());
			try
			{
				Run(words);
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Engine.Output.WriteLine("! " + e.Message);
			}
		}

		private void Run(string[] w)
		{
			switch (w[0])
			{
				case "wait":
					Engine.Run(Number(w[1]));
					break;
				case "away":
					Engine.Away(Number(w[1]));
					Engine.Step();
					break;
				case "tap":
					Tap(Find(w[1]));
					break;
				case "drag":
					Drag(Find(w[1]), Find(w[2]));
					break;
				case "swipe":
					Swipe(Find(w[1]), Number(w[2]), Number(w[3]));
					break;
				case "enter":
					Hover(Find(w[1]), "OnMouseEnter");
					break;
				case "exit":
					Hover(Find(w[1]), "OnMouseExit");
					break;
				case "touch":
					Press(new Vector2(Number(w[1]), Number(w[2])), Vector2.zero);
					break;
				case "scroll":
					Press(new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(Number(w[1]), Number(w[2])));
					break;
				case "call":
					Call(Find(w[1], true), w[2], w.Skip(3).ToArray());
					Engine.Step();
					break;
				case "show":
					Show();
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					throw new ArgumentException("unknown command " + w[0]);
			}
		}

		private static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// An active object by name; "(Clone)" may be left out; A/B picks by path, Name#2 the third of
		/// equals. A button may reach an inactive object (a popup it opens): with inactive, one is
		/// taken when no active object has the name.
		/// </summary>
		public GameObject Find(string name, bool inactive = false)
		{
			int index = 0;
			int hash = name.LastIndexOf('#');
			if (hash > 0)
			{
				index = int.Parse(name.Substring(hash + 1));
				name = name.Substring(0, hash);
			}
			var found = Match(Engine.LiveObjects().Where(go => go.activeInHierarchy).ToList(), name);
			if (found.Count == 0 && inactive)
			{
				found = Match(Engine.LiveObjects().ToList(), name);
			}
			if (index >= found.Count)
			{
				throw new ArgumentException("no active object " + name + (hash > 0 ? "#" + index : ""));
			}
			return found[index];
		}

		private static List<GameObject> Match(List<GameObject> objects, string name)
		{
			var found = objects.Where(go => PathOf(go).EndsWith("/" + name) || PathOf(go) == name).ToList();
			if (found.Count == 0)
			{
				found = objects.Where(go => PathOf(go).Replace("(Clone)", "").EndsWith("/" + name) || PathOf(go).Replace("(Clone)", "") == name).ToList();
			}
			return found;
		}

		private static string PathOf(GameObject go)
		{
			var t = go.transform;
			var path = go.name;
			while (t.parent != null)
			{
				t = t.parent;
				path = t.gameObject.name + "/" + path;
			}
			return path;
		}

		private static Vector2 ScreenPoint(GameObject go)
		{
			var camera = Camera.main;
			return camera == null ? Vector2.zero : (Vector2)camera.WorldToScreenPoint(go.transform.position);
		}

		/// <summary>Touches reach only an object whose collider is there and enabled, as in Unity.</summary>
		private static bool Touchable(GameObject go)
		{
			var collider = go.GetComponent<Collider2D>();
			if (collider == null || !collider.enabled)
			{
				Engine.Output.WriteLine("! " + go.name + " takes no touch");
				return false;
			}
			return true;
		}

		private void Tap(GameObject go)
		{
			if (!Touchable(go))
			{
				return;
			}
			Input.SetPointer(ScreenPoint(go), true);
			Engine.SendMessage(go, "OnMouseDown");
			Engine.Step();
			Engine.SendMessage(go, "OnMouseUp");
			Input.SetPointer(Input.mousePosition, false);
			Engine.Step();
		}

		private void Drag(GameObject go, GameObject target)
		{
			TouchMove(go, ScreenPoint(target), target);
		}

		private void Swipe(GameObject go, float dx, float dy)
		{
			TouchMove(go, ScreenPoint(go) + new Vector2(dx, dy), null);
		}

		/// <summary>Touch the object, move the pressed pointer to a point (over a target: onto it), let go.</summary>
		private void TouchMove(GameObject go, Vector2 to, GameObject target)
		{
			if (!Touchable(go))
			{
				return;
			}
			var from = ScreenPoint(go);
			Input.SetPointer(from, true);
			Engine.SendMessage(go, "OnMouseDown");
			Engine.Step();
			Move(from, to);
			bool over = target != null && target.GetComponent<Collider2D>() != null && target.GetComponent<Collider2D>().enabled;
			if (over)
			{
				Engine.SendMessage(target, "OnMouseEnter");
				Engine.Step();
			}
			Engine.SendMessage(go, "OnMouseUp");
			Input.SetPointer(Input.mousePosition, false);
			if (over)
			{
				Engine.SendMessage(target, "OnMouseExit");
			}
			Engine.Step();
		}

		/// <summary>The pressed pointer moves over a few frames.</summary>
		private static void Move(Vector2 from, Vector2 to)
		{
			const int steps = 8;
			for (int i = 1; i <= steps; i++)
			{
				Input.SetPointer(Vector2.Lerp(from, to, i / (float)steps), true);
				Engine.Step();
			}
		}

		private void Hover(GameObject go, string message)
		{
			if (!Touchable(go))
			{
				return;
			}
			Input.SetPointer(ScreenPoint(go), false);
			Engine.SendMessage(go, message);
			Engine.Step();
		}

		/// <summary>A press on the screen, moved by delta over a few frames, then let go.</summary>
		private void Press(Vector2 at, Vector2 delta)
		{
			Input.SetPointer(at, true);
			Engine.Step();
			if (delta != Vector2.zero)
			{
				Move(at, at + delta);
			}
			Engine.Step();
			Input.SetPointer(Input.mousePosition, false);
			Engine.Step();
		}

		/// <summary>A UI button: the method on the object's component that has it; what it returns is printed.</summary>
		private void Call(GameObject go, string method, string[] args)
		{
			foreach (var c in go.GetComponents<MonoBehaviour>())
			{
				var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length
						&& x.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue));
				if (m == null)
				{
					continue;
				}
				var parameters = m.GetParameters();
				var values = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					values[i] = i < args.Length ? Convert.ChangeType(args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture) : parameters[i].DefaultValue;
				}
				try
				{
					var result = m.Invoke(c, values);
					if (m.ReturnType != typeof(void))
					{
						Engine.Output.WriteLine("= " + Convert.ToString(result, CultureInfo.InvariantCulture));
					}
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
				return;
			}
			throw new ArgumentException(go.name + " has no " + method);
		}

		/// <summary>The screen: the active objects, each with its text if it has one.</summary>
		private void Show()
		{
			foreach (var go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name.StartsWith("~"))
				{
					continue;
				}
				int depth = 0;
				for (var t = go.transform.parent; t != null; t = t.parent)
				{
					depth++;
				}
				var text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
				Engine.Output.WriteLine(new string(' ', depth * 2) + go.name + (string.IsNullOrEmpty(text) ? "" : ": " + text));
			}
		}
	}
}
