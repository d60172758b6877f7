// Stands in for GoKit's Go (global namespace): starts tweens and advances every running one each frame, from the
// Update of a driver behaviour it creates on a DontDestroyOnLoad object, with Time.deltaTime (or the unscaled time
// for tweens that ask for it). A tween whose target object was destroyed is dropped.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	private static readonly List<AbstractGoTween> s_tweens = new List<AbstractGoTween>();
	private static GoKitDriver s_driver;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var l_tween = new GoTween(target, duration, config);
		l_tween.play();
		return l_tween;
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (var l_tween in s_tweens.ToArray())
			if (l_tween.hasTarget(target))
				l_tween.destroy();
	}

	internal static void addTween(AbstractGoTween tween)
	{
		if (!s_tweens.Contains(tween))
			s_tweens.Add(tween);
		if (s_driver == null)
		{
			var l_host = new GameObject("GoKit");
			Object.DontDestroyOnLoad(l_host);
			s_driver = l_host.AddComponent<GoKitDriver>();
		}
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		s_tweens.Remove(tween);
	}

	internal static void advance(float deltaTime, float unscaledDeltaTime)
	{
		foreach (var l_tween in s_tweens.ToArray())
		{
			if (l_tween.state != GoTweenState.Running || !s_tweens.Contains(l_tween))
				continue;
			if (!l_tween.isValid())
				l_tween.destroy();
			else
				l_tween.update(l_tween.m_unscaledTime ? unscaledDeltaTime : deltaTime);
		}
		s_tweens.RemoveAll(t => t.state == GoTweenState.Complete || t.state == GoTweenState.Destroyed);
	}
}

/// <summary>The behaviour whose Update moves GoKit's tweens.</summary>
public sealed class GoKitDriver : MonoBehaviour
{
	private void Update()
	{
		Go.advance(Time.deltaTime, Time.unscaledDeltaTime);
	}
}
