// Stands in for GoKit's GoTweenFlow and GoTweenChain (global namespace): tweens placed on one time line (a flow at the
// times given, a chain one after another) and moved by it; each begins and completes, with its handlers, as the
// collection's time passes over it.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	private readonly List<KeyValuePair<float, AbstractGoTween>> m_items = new List<KeyValuePair<float, AbstractGoTween>>();
	private int m_lastIteration;

	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		if (config != null)
		{
			iterations = config.m_iterations;
			loopType = config.m_loopType;
		}
	}

	protected void Place(float startTime, AbstractGoTween tween)
	{
		Go.removeTween(tween);
		tween.m_owner = this;
		m_items.Add(new KeyValuePair<float, AbstractGoTween>(startTime, tween));
		duration = Math.Max(duration, startTime + tween.totalDuration);
	}

	internal override bool isValid()
	{
		return true;
	}

	internal override bool hasTarget(object target)
	{
		return m_items.Exists(i => i.Value.hasTarget(target));
	}

	protected override void OnBegin()
	{
		m_lastIteration = 0;
	}

	protected override void Apply(int iteration, float time)
	{
		if (iteration != m_lastIteration)
		{
			if (loopType == GoLoopType.RestartFromBeginning)
				OnRewind();
			m_lastIteration = iteration;
		}
		foreach (var l_item in m_items.ToArray())
		{
			var l_tween = l_item.Value;
			var l_local = Math.Min(time - l_item.Key, l_tween.totalDuration);
			if (l_tween.state == GoTweenState.Destroyed || (l_local <= 0f && !l_tween.begun))
				continue;
			if (l_tween.state == GoTweenState.Complete && l_local >= l_tween.totalDuration)
				continue;
			l_tween.goToElapsed(l_local);
		}
	}

	/// <summary>Puts the tweens back to their start, the latest first, so that each value ends at its first start.</summary>
	protected override void OnRewind()
	{
		for (var i = m_items.Count - 1; i >= 0; i--)
			m_items[i].Value.rewind();
	}
}

public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow(GoTweenCollectionConfig config = null) : base(config)
	{
	}

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		Place(startTime, tween);
		return this;
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain(GoTweenCollectionConfig config = null) : base(config)
	{
	}

	public GoTweenChain append(AbstractGoTween tween)
	{
		Place(duration, tween);
		return this;
	}
}
