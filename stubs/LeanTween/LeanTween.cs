// Stand-in for the LeanTween tweening library (not available here): the static API the game
// calls (value, move, moveX/Y, moveLocal, moveLocalX/Y, scale, rotate, rotateZ, alpha, alphaText,
// delayedCall, cancel, cancelAll, isTweening, and the ease functions easeInOutExpo and
// easeOutBounce). Tweens run in game time, frame by frame: the list is static, advanced by a
// hidden LeanTweenRunner on a "~LeanTween" object made on first use (and made again, with the
// list cleared, when that object is gone, e.g. after the engine was reset). A tween whose object
// was destroyed ends quietly; an exception from a callback is logged and drops only that tween.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	private static readonly List<LTDescr> tweens = new List<LTDescr>();
	private static GameObject runner;

	// ---- value tweens ----

	public static LTDescr value(GameObject gameObject, Action<float> callback, float from, float to, float time)
	{
		LTDescr d = new LTDescr(LTDescr.Kind.Value, gameObject, gameObject, time);
		d.onFloat = callback;
		d.from = new Vector3(from, 0f, 0f);
		d.to = new Vector3(to, 0f, 0f);
		return Add(d);
	}

	public static LTDescr value(GameObject gameObject, Action<Vector2> callback, Vector2 from, Vector2 to, float time)
	{
		LTDescr d = new LTDescr(LTDescr.Kind.Value, gameObject, gameObject, time);
		d.onVector2 = callback;
		d.from = new Vector3(from.x, from.y, 0f);
		d.to = new Vector3(to.x, to.y, 0f);
		return Add(d);
	}

	public static LTDescr value(GameObject gameObject, Action<Vector3> callback, Vector3 from, Vector3 to, float time)
	{
		LTDescr d = new LTDescr(LTDescr.Kind.Value, gameObject, gameObject, time);
		d.onVector3 = callback;
		d.from = from;
		d.to = to;
		return Add(d);
	}

	// ---- transform tweens (from = the target's value when the tween starts) ----

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Target(LTDescr.Kind.Move, gameObject, to, time);
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		return Target(LTDescr.Kind.MoveX, gameObject, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		return Target(LTDescr.Kind.MoveY, gameObject, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Target(LTDescr.Kind.MoveLocal, gameObject, to, time);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		return Target(LTDescr.Kind.MoveLocalX, gameObject, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return Target(LTDescr.Kind.MoveLocalY, gameObject, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Target(LTDescr.Kind.Scale, gameObject, to, time);
	}

	// Local Euler angles, in degrees.
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		return Target(LTDescr.Kind.Rotate, gameObject, to, time);
	}

	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		return Target(LTDescr.Kind.RotateZ, gameObject, new Vector3(to, 0f, 0f), time);
	}

	// The alpha of every SpriteRenderer, TextMesh and UI Graphic (Text, Image) on the object and
	// its children.
	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		return Target(LTDescr.Kind.Alpha, gameObject, new Vector3(to, 0f, 0f), time);
	}

	// The alpha of the UI Text on the RectTransform's object.
	public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
	{
		if (ReferenceEquals(rectTransform, null))
		{
			throw new ArgumentNullException("rectTransform");
		}
		GameObject gameObject = rectTransform == null ? null : rectTransform.gameObject;
		LTDescr d = new LTDescr(LTDescr.Kind.AlphaText, gameObject, rectTransform, time);
		d.to = new Vector3(to, 0f, 0f);
		return Add(d);
	}

	// ---- delayed calls ----

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return delayedCall(null, delayTime, callback);
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		LTDescr d = new LTDescr(LTDescr.Kind.DelayedCall, gameObject, gameObject, delayTime);
		d.onCompleteAction = callback;
		return Add(d);
	}

	// ---- control ----

	// Drops the object's tweens (its delayed calls too) without their onComplete.
	public static void cancel(GameObject gameObject)
	{
		if (ReferenceEquals(gameObject, null))
		{
			return;
		}
		DropAllIfRunnerGone();
		foreach (LTDescr d in tweens)
		{
			if (ReferenceEquals(d.gameObject, gameObject))
			{
				d.dead = true;
			}
		}
		tweens.RemoveAll(d => d.dead);
	}

	public static void cancelAll()
	{
		foreach (LTDescr d in tweens)
		{
			d.dead = true;
		}
		tweens.Clear();
	}

	// True while the object has a tween (or delayed call) that has not ended, waiting ones included.
	public static bool isTweening(GameObject gameObject)
	{
		if (ReferenceEquals(gameObject, null))
		{
			return false;
		}
		DropAllIfRunnerGone();
		foreach (LTDescr d in tweens)
		{
			if (!d.dead && ReferenceEquals(d.gameObject, gameObject))
			{
				return true;
			}
		}
		return false;
	}

	// ---- ease functions for values (t from 0 to 1) ----

	public static float easeInOutExpo(float start, float end, float val)
	{
		return start + (end - start) * LeanTweenEase.InOutExpo(val);
	}

	public static float easeOutBounce(float start, float end, float val)
	{
		return start + (end - start) * LeanTweenEase.OutBounce(val);
	}

	// ---- the runner's side ----

	// Called by the runner's Update once a frame.
	internal static void Advance(LeanTweenRunner caller, float deltaTime)
	{
		if (runner == null || caller == null || !ReferenceEquals(caller.gameObject, runner))
		{
			return;
		}
		LTDescr[] frame = tweens.ToArray();
		foreach (LTDescr d in frame)
		{
			if (d.dead)
			{
				continue;
			}
			try
			{
				if (!d.Step(deltaTime))
				{
					d.dead = true;
				}
			}
			catch (Exception e)
			{
				d.dead = true;
				Debug.LogException(e);
			}
		}
		tweens.RemoveAll(d => d.dead);
	}

	internal static float GetAlpha(GameObject gameObject)
	{
		SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
		if (sprite != null)
		{
			return sprite.color.a;
		}
		Graphic graphic = gameObject.GetComponent<Graphic>();
		if (graphic != null)
		{
			return graphic.color.a;
		}
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		if (textMesh != null)
		{
			return textMesh.color.a;
		}
		foreach (SpriteRenderer s in gameObject.GetComponentsInChildren<SpriteRenderer>(true))
		{
			return s.color.a;
		}
		foreach (Graphic g in gameObject.GetComponentsInChildren<Graphic>(true))
		{
			return g.color.a;
		}
		foreach (TextMesh m in gameObject.GetComponentsInChildren<TextMesh>(true))
		{
			return m.color.a;
		}
		return 1f;
	}

	internal static void SetAlpha(GameObject gameObject, float alpha)
	{
		foreach (SpriteRenderer s in gameObject.GetComponentsInChildren<SpriteRenderer>(true))
		{
			Color c = s.color;
			c.a = alpha;
			s.color = c;
		}
		foreach (Graphic g in gameObject.GetComponentsInChildren<Graphic>(true))
		{
			Color c = g.color;
			c.a = alpha;
			g.color = c;
		}
		foreach (TextMesh m in gameObject.GetComponentsInChildren<TextMesh>(true))
		{
			Color c = m.color;
			c.a = alpha;
			m.color = c;
		}
	}

	internal static float GetTextAlpha(RectTransform rectTransform)
	{
		Text text = rectTransform.GetComponent<Text>();
		return text != null ? text.color.a : 1f;
	}

	internal static void SetTextAlpha(RectTransform rectTransform, float alpha)
	{
		Text text = rectTransform.GetComponent<Text>();
		if (text != null)
		{
			Color c = text.color;
			c.a = alpha;
			text.color = c;
		}
	}

	private static LTDescr Target(LTDescr.Kind kind, GameObject gameObject, Vector3 to, float time)
	{
		if (ReferenceEquals(gameObject, null))
		{
			throw new ArgumentNullException("gameObject");
		}
		LTDescr d = new LTDescr(kind, gameObject, gameObject, time);
		d.to = to;
		return Add(d);
	}

	private static LTDescr Add(LTDescr d)
	{
		if (runner == null)
		{
			DropAll();
			runner = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(runner);
			runner.AddComponent<LeanTweenRunner>();
		}
		tweens.Add(d);
		return d;
	}

	// A runner that is gone (the engine was reset) takes the tweens it was running with it.
	private static void DropAllIfRunnerGone()
	{
		if (runner == null)
		{
			DropAll();
		}
	}

	private static void DropAll()
	{
		foreach (LTDescr d in tweens)
		{
			d.dead = true;
		}
		tweens.Clear();
	}
}
