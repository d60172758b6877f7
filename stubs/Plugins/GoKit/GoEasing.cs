// Part of the GoKit stand-in: the easing curves, each mapping the time fraction 0..1 to the value fraction.
using System;

internal static class GoEasing
{
	private const float BACK = 1.70158f;
	private const float ELASTIC = (float)(2 * Math.PI / 3);
	private const float ELASTIC_IN_OUT = (float)(2 * Math.PI / 4.5);

	public static float Ease(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.SineIn: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case GoEaseType.SineOut: return (float)Math.Sin(t * Math.PI / 2);
			case GoEaseType.SineInOut: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
			case GoEaseType.QuadIn: return t * t;
			case GoEaseType.QuadInOut: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
			case GoEaseType.cubicIn: return t * t * t;
			case GoEaseType.cubicOut: return 1f - (1f - t) * (1f - t) * (1f - t);
			case GoEaseType.QuartIn: return t * t * t * t;
			case GoEaseType.QuintOut: return 1f - (float)Math.Pow(1f - t, 5);
			case GoEaseType.ExpoIn: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
			case GoEaseType.ExpoOut: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case GoEaseType.CircOut: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
			case GoEaseType.CircInOut:
				return t < 0.5f
					? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
					: ((float)Math.Sqrt(1f - (-2f * t + 2f) * (-2f * t + 2f)) + 1f) / 2f;
			case GoEaseType.BackIn: return (BACK + 1f) * t * t * t - BACK * t * t;
			case GoEaseType.ElasticIn:
				return t <= 0f ? 0f : t >= 1f ? 1f : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * ELASTIC));
			case GoEaseType.ElasticOut:
				return t <= 0f ? 0f : t >= 1f ? 1f : (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * ELASTIC)) + 1f;
			case GoEaseType.ClampedElasticInOut:
				if (t <= 0f || t >= 1f)
					return t <= 0f ? 0f : 1f;
				var l_value = t < 0.5f
					? -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * ELASTIC_IN_OUT)) / 2f
					: (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * ELASTIC_IN_OUT)) / 2f + 1f;
				return Math.Max(0f, Math.Min(1f, l_value));
			default: return t;
		}
	}
}
