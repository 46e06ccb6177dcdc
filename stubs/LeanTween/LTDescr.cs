// Stand-in for the LeanTween tweening library (not available here): one tween and the builder
// chain the game calls on it (setDelay, setEase and the setEaseXxx shortcuts, setOnStart,
// setOnComplete, setLoopPingPong, setLoopCount). LeanTween keeps the list and steps each tween
// once a frame: delay first, then onStart and the start value read from the target, then the
// eased value applied each frame, then onComplete (after the last loop).
using System;
using UnityEngine;

public class LTDescr
{
	internal enum Kind
	{
		Value,
		DelayedCall,
		Move,
		MoveX,
		MoveY,
		MoveLocal,
		MoveLocalX,
		MoveLocalY,
		Scale,
		Rotate,
		RotateZ,
		Alpha,
		AlphaText
	}

	internal Kind kind;

	// The object whose destruction ends the tween quietly; hasOwner is false when none was given.
	internal UnityEngine.Object owner;
	internal bool hasOwner;

	// The object that cancel and isTweening match.
	internal GameObject gameObject;

	// Scalar tweens (moveX, rotateZ, alpha, float values) use the x component only.
	internal Vector3 from;
	internal Vector3 to;

	internal float duration;
	internal float delay;
	internal float passed;
	internal Func<float, float> ease = LeanTweenEase.Linear;

	internal Action<float> onFloat;
	internal Action<Vector2> onVector2;
	internal Action<Vector3> onVector3;
	internal Action onStartAction;
	internal Action onCompleteAction;

	internal bool pingPong;
	// Cycles to run (a cycle is one pass, or there and back for ping-pong); -1 runs forever.
	internal int loops = 1;
	internal int legsDone;
	internal bool backwards;

	internal bool started;
	// Set when the tween ends, is cancelled or fails; LeanTween drops dead tweens.
	internal bool dead;

	internal LTDescr(Kind kind, GameObject gameObject, UnityEngine.Object owner, float duration)
	{
		this.kind = kind;
		this.gameObject = gameObject;
		this.owner = owner;
		hasOwner = !ReferenceEquals(owner, null);
		this.duration = duration;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = LeanTweenEase.Of(easeType);
		return this;
	}

	public LTDescr setEaseInCubic()
	{
		ease = LeanTweenEase.InCubic;
		return this;
	}

	public LTDescr setEaseInExpo()
	{
		ease = LeanTweenEase.InExpo;
		return this;
	}

	public LTDescr setEaseInOutCirc()
	{
		ease = LeanTweenEase.InOutCirc;
		return this;
	}

	public LTDescr setEaseInOutCubic()
	{
		ease = LeanTweenEase.InOutCubic;
		return this;
	}

	public LTDescr setEaseInOutExpo()
	{
		ease = LeanTweenEase.InOutExpo;
		return this;
	}

	public LTDescr setEaseInOutQuad()
	{
		ease = LeanTweenEase.InOutQuad;
		return this;
	}

	public LTDescr setEaseInOutQuart()
	{
		ease = LeanTweenEase.InOutQuart;
		return this;
	}

	public LTDescr setEaseInOutQuint()
	{
		ease = LeanTweenEase.InOutQuint;
		return this;
	}

	public LTDescr setEaseInOutSine()
	{
		ease = LeanTweenEase.InOutSine;
		return this;
	}

	public LTDescr setEaseOutBounce()
	{
		ease = LeanTweenEase.OutBounce;
		return this;
	}

	public LTDescr setEaseOutExpo()
	{
		ease = LeanTweenEase.OutExpo;
		return this;
	}

	public LTDescr setEaseOutQuad()
	{
		ease = LeanTweenEase.OutQuad;
		return this;
	}

	public LTDescr setOnStart(Action onStart)
	{
		onStartAction = onStart;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		onCompleteAction = onComplete;
		return this;
	}

	// There and back forever.
	public LTDescr setLoopPingPong()
	{
		return setLoopPingPong(-1);
	}

	// There and back 'loops' times; -1 (or 0) runs forever.
	public LTDescr setLoopPingPong(int loops)
	{
		pingPong = true;
		this.loops = loops > 0 ? loops : -1;
		return this;
	}

	// Runs 'loops' cycles (each a pass from the start, or there and back after setLoopPingPong);
	// -1 runs forever, 0 counts as once.
	public LTDescr setLoopCount(int loops)
	{
		this.loops = loops < 0 ? -1 : Math.Max(1, loops);
		return this;
	}

	private bool OwnerGone
	{
		get { return hasOwner && owner == null; }
	}

	// Steps the tween by dt seconds of game time; false when it is over (ended, cancelled, or its
	// object destroyed). Exceptions from callbacks go to the caller, which drops the tween.
	internal bool Step(float dt)
	{
		if (dead)
		{
			return false;
		}
		if (OwnerGone)
		{
			dead = true;
			return false;
		}
		if (!started)
		{
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f)
				{
					return true;
				}
				dt = -delay;
				delay = 0f;
			}
			started = true;
			CaptureFrom();
			if (onStartAction != null)
			{
				onStartAction();
				if (dead || OwnerGone)
				{
					dead = true;
					return false;
				}
			}
		}

		passed += dt;
		bool legDone = duration <= 0f || passed >= duration;
		float ratio = legDone ? 1f : passed / duration;
		float share = ease(ratio);
		if (backwards)
		{
			share = 1f - share;
		}
		Apply(share);
		if (dead || OwnerGone)
		{
			dead = true;
			return false;
		}
		if (!legDone)
		{
			return true;
		}

		legsDone++;
		int legsToRun = pingPong ? loops * 2 : loops;
		if (loops >= 0 && legsDone >= legsToRun)
		{
			dead = true;
			if (onCompleteAction != null)
			{
				onCompleteAction();
			}
			return false;
		}
		if (pingPong)
		{
			backwards = !backwards;
		}
		passed = duration > 0f ? Math.Min(passed - duration, duration) : 0f;
		return true;
	}

	private void CaptureFrom()
	{
		switch (kind)
		{
			case Kind.Move:
				from = gameObject.transform.position;
				break;
			case Kind.MoveX:
				from = new Vector3(gameObject.transform.position.x, 0f, 0f);
				break;
			case Kind.MoveY:
				from = new Vector3(gameObject.transform.position.y, 0f, 0f);
				break;
			case Kind.MoveLocal:
				from = gameObject.transform.localPosition;
				break;
			case Kind.MoveLocalX:
				from = new Vector3(gameObject.transform.localPosition.x, 0f, 0f);
				break;
			case Kind.MoveLocalY:
				from = new Vector3(gameObject.transform.localPosition.y, 0f, 0f);
				break;
			case Kind.Scale:
				from = gameObject.transform.localScale;
				break;
			case Kind.Rotate:
				from = gameObject.transform.localEulerAngles;
				break;
			case Kind.RotateZ:
				from = new Vector3(gameObject.transform.localEulerAngles.z, 0f, 0f);
				break;
			case Kind.Alpha:
				from = new Vector3(LeanTween.GetAlpha(gameObject), 0f, 0f);
				break;
			case Kind.AlphaText:
				from = new Vector3(LeanTween.GetTextAlpha((RectTransform)owner), 0f, 0f);
				break;
		}
	}

	private void Apply(float share)
	{
		if (kind == Kind.DelayedCall)
		{
			return;
		}
		Vector3 v = new Vector3(
			from.x + (to.x - from.x) * share,
			from.y + (to.y - from.y) * share,
			from.z + (to.z - from.z) * share);
		Transform t;
		Vector3 p;
		switch (kind)
		{
			case Kind.Value:
				if (onFloat != null)
				{
					onFloat(v.x);
				}
				else if (onVector2 != null)
				{
					onVector2(new Vector2(v.x, v.y));
				}
				else if (onVector3 != null)
				{
					onVector3(v);
				}
				break;
			case Kind.Move:
				gameObject.transform.position = v;
				break;
			case Kind.MoveX:
				t = gameObject.transform;
				p = t.position;
				p.x = v.x;
				t.position = p;
				break;
			case Kind.MoveY:
				t = gameObject.transform;
				p = t.position;
				p.y = v.x;
				t.position = p;
				break;
			case Kind.MoveLocal:
				gameObject.transform.localPosition = v;
				break;
			case Kind.MoveLocalX:
				t = gameObject.transform;
				p = t.localPosition;
				p.x = v.x;
				t.localPosition = p;
				break;
			case Kind.MoveLocalY:
				t = gameObject.transform;
				p = t.localPosition;
				p.y = v.x;
				t.localPosition = p;
				break;
			case Kind.Scale:
				gameObject.transform.localScale = v;
				break;
			case Kind.Rotate:
				gameObject.transform.localEulerAngles = v;
				break;
			case Kind.RotateZ:
				t = gameObject.transform;
				p = t.localEulerAngles;
				p.z = v.x;
				t.localEulerAngles = p;
				break;
			case Kind.Alpha:
				LeanTween.SetAlpha(gameObject, v.x);
				break;
			case Kind.AlphaText:
				LeanTween.SetTextAlpha((RectTransform)owner, v.x);
				break;
		}
	}
}
