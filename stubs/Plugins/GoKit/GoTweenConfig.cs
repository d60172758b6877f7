// Stands in for GoKit's GoTweenConfig and GoTweenCollectionConfig (global namespace): what a tween moves (properties
// by name, or the transform's own), its ease, iterations, id and completion handler.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> m_properties = new List<GoTweenProperty>();
	internal GoEaseType m_easeType = GoEaseType.Linear;
	internal int m_iterations = 1;
	internal GoLoopType m_loopType = GoLoopType.RestartFromBeginning;
	internal int m_id;
	internal Action<AbstractGoTween> m_onComplete;

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return Add(new GoTweenProperty(propertyName, GoValue.From(endValue), isRelative));
	}

	public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative = false)
	{
		return Add(new GoTweenProperty(propertyName, GoValue.From(endValue), isRelative));
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		return Add(new GoTweenProperty(propertyName, GoValue.From(endValue), isRelative));
	}

	public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false)
	{
		return Add(new GoTweenProperty(propertyName, GoValue.From(endValue), isRelative));
	}

	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
	{
		return Add(new GoTweenProperty(propertyName, GoValue.From(endValue), isRelative));
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return vector3Prop("localScale", endValue, isRelative);
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return vector3Prop("localScale", new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return vector3Prop("localPosition", endValue, isRelative);
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return vector3Prop("position", endValue, isRelative);
	}

	public GoTweenConfig eulerAngles(Vector3 endValue, bool isRelative = false)
	{
		return vector3Prop("eulerAngles", endValue, isRelative);
	}

	/// <summary>The colour (by shader property name) of the material of the target's renderer.</summary>
	public GoTweenConfig materialColor(Color endValue, string colorName = "_Color", bool isRelative = false)
	{
		return Add(new GoTweenProperty(GoValue.From(endValue), colorName, isRelative));
	}

	/// <summary>Moves the target transform along the spline (relative: from where it stands).</summary>
	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null)
	{
		return Add(new GoTweenProperty(path, isRelative, lookAtType, lookTarget));
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		m_easeType = easeType;
		return this;
	}

	/// <summary>-1 repeats for ever.</summary>
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType = GoLoopType.RestartFromBeginning)
	{
		m_iterations = iterations;
		m_loopType = loopType;
		return this;
	}

	public GoTweenConfig setId(int id)
	{
		m_id = id;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		m_onComplete = onComplete;
		return this;
	}

	private GoTweenConfig Add(GoTweenProperty property)
	{
		m_properties.Add(property);
		return this;
	}
}

public class GoTweenCollectionConfig
{
	internal int m_iterations = 1;
	internal GoLoopType m_loopType = GoLoopType.RestartFromBeginning;

	/// <summary>-1 repeats for ever.</summary>
	public GoTweenCollectionConfig setIterations(int iterations, GoLoopType loopType = GoLoopType.RestartFromBeginning)
	{
		m_iterations = iterations;
		m_loopType = loopType;
		return this;
	}
}
