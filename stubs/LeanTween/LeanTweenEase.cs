// Stand-in for the LeanTween tweening library (not available here): the ease curves the game uses,
// each the standard Penner formula on a normalized time t (0 at the start, 1 at the end), giving
// the share of the way from the start value to the end value.
using System;

internal static class LeanTweenEase
{
	public static float Linear(float t)
	{
		return t;
	}

	public static float InQuad(float t)
	{
		return t * t;
	}

	public static float OutQuad(float t)
	{
		return -t * (t - 2f);
	}

	public static float InOutQuad(float t)
	{
		if (t < 0.5f)
		{
			return 2f * t * t;
		}
		return -1f + (4f - 2f * t) * t;
	}

	public static float InCubic(float t)
	{
		return t * t * t;
	}

	public static float InOutCubic(float t)
	{
		if (t < 0.5f)
		{
			return 4f * t * t * t;
		}
		float u = t - 1f;
		return 1f + 4f * u * u * u;
	}

	public static float InOutQuart(float t)
	{
		if (t < 0.5f)
		{
			return 8f * t * t * t * t;
		}
		float u = t - 1f;
		return 1f - 8f * u * u * u * u;
	}

	public static float InOutQuint(float t)
	{
		if (t < 0.5f)
		{
			return 16f * t * t * t * t * t;
		}
		float u = t - 1f;
		return 1f + 16f * u * u * u * u * u;
	}

	public static float InOutSine(float t)
	{
		return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
	}

	public static float InExpo(float t)
	{
		if (t <= 0f)
		{
			return 0f;
		}
		return (float)Math.Pow(2.0, 10.0 * (t - 1.0));
	}

	public static float OutExpo(float t)
	{
		if (t >= 1f)
		{
			return 1f;
		}
		return 1f - (float)Math.Pow(2.0, -10.0 * t);
	}

	public static float InOutExpo(float t)
	{
		if (t <= 0f)
		{
			return 0f;
		}
		if (t >= 1f)
		{
			return 1f;
		}
		if (t < 0.5f)
		{
			return 0.5f * (float)Math.Pow(2.0, 20.0 * t - 10.0);
		}
		return 1f - 0.5f * (float)Math.Pow(2.0, -20.0 * t + 10.0);
	}

	public static float InOutCirc(float t)
	{
		if (t < 0.5f)
		{
			float a = 2f * t;
			return 0.5f * (1f - (float)Math.Sqrt(Math.Max(0f, 1f - a * a)));
		}
		float b = 2f * t - 2f;
		return 0.5f * ((float)Math.Sqrt(Math.Max(0f, 1f - b * b)) + 1f);
	}

	public static float OutBounce(float t)
	{
		const float n = 7.5625f;
		const float d = 2.75f;
		if (t < 1f / d)
		{
			return n * t * t;
		}
		if (t < 2f / d)
		{
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / d)
		{
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}

	public static Func<float, float> Of(LeanTweenType type)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad:
				return InQuad;
			case LeanTweenType.easeOutQuad:
				return OutQuad;
			case LeanTweenType.easeInOutQuad:
				return InOutQuad;
			case LeanTweenType.easeInOutCubic:
				return InOutCubic;
			case LeanTweenType.easeInOutExpo:
				return InOutExpo;
			// Any other type, such as easeOutBounce or easeInCubic, is linear here, while
			// LeanTween gives each its own curve.
			default:
				return Linear;
		}
	}
}
