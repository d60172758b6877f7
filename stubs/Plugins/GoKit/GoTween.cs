// Stands in for GoKit's GoTween (global namespace): moves the values its config names on one target over its duration.
using System;
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
	private readonly object m_target;
	private readonly List<GoTweenProperty> m_properties = new List<GoTweenProperty>();
	private readonly GoEaseType m_easeType;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		m_target = target;
		this.duration = duration;
		foreach (var l_property in config.m_properties)
			m_properties.Add(l_property.Clone());
		m_easeType = config.m_easeType;
		iterations = config.m_iterations;
		loopType = config.m_loopType;
		id = config.m_id;
		setOnCompleteHandler(onComplete ?? config.m_onComplete);
	}

	internal override bool isValid()
	{
		return !(m_target is UnityEngine.Object l_object) || l_object != null;
	}

	internal override bool hasTarget(object target)
	{
		return ReferenceEquals(m_target, target);
	}

	protected override void OnBegin()
	{
		if (!isValid())
			return;
		foreach (var l_property in m_properties)
			l_property.Prepare(m_target);
	}

	protected override void Apply(int iteration, float time)
	{
		if (!isValid())
			return;
		var l_fraction = GoEasing.Ease(m_easeType, duration > 0f ? time / duration : 1f);
		foreach (var l_property in m_properties)
			l_property.Apply(m_target, l_fraction);
	}

	protected override void OnRewind()
	{
		Apply(0, 0f);
	}
}
