// Part of the GoKit stand-in: one value a tween moves. It reads the start from the target when the tween begins and
// writes start + (end - start) * eased fraction on every step, through the property or field of that name (public or
// not), or a colour of the target's material, or a point of a spline.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A float, int, Vector2, Vector3 or Color kept as four floats, so that one lerp serves them all.</summary>
internal struct GoValue
{
	public enum Kind { Float, Int, Vector2, Vector3, Color }

	public Kind kind;
	public float a, b, c, d;

	public static GoValue From(float value) { return new GoValue { kind = Kind.Float, a = value }; }
	public static GoValue From(int value) { return new GoValue { kind = Kind.Int, a = value }; }
	public static GoValue From(Vector2 value) { return new GoValue { kind = Kind.Vector2, a = value.x, b = value.y }; }
	public static GoValue From(Vector3 value) { return new GoValue { kind = Kind.Vector3, a = value.x, b = value.y, c = value.z }; }
	public static GoValue From(Color value) { return new GoValue { kind = Kind.Color, a = value.r, b = value.g, c = value.b, d = value.a }; }

	public static GoValue FromObject(Kind kind, object value)
	{
		switch (kind)
		{
			case Kind.Int: return From(Convert.ToInt32(value));
			case Kind.Vector2: return From((Vector2)value);
			case Kind.Vector3: return From((Vector3)value);
			case Kind.Color: return From((Color)value);
			default: return From(Convert.ToSingle(value));
		}
	}

	public object ToObject(Type type)
	{
		switch (kind)
		{
			case Kind.Int: return Convert.ChangeType((int)Math.Round(a), type);
			case Kind.Vector2: return new Vector2(a, b);
			case Kind.Vector3: return new Vector3(a, b, c);
			case Kind.Color: return new Color(a, b, c, d);
			default: return Convert.ChangeType(a, type);
		}
	}

	public static GoValue Lerp(GoValue from, GoValue to, float t)
	{
		return new GoValue
		{
			kind = from.kind,
			a = from.a + (to.a - from.a) * t,
			b = from.b + (to.b - from.b) * t,
			c = from.c + (to.c - from.c) * t,
			d = from.d + (to.d - from.d) * t
		};
	}

	public static GoValue operator +(GoValue x, GoValue y)
	{
		return new GoValue { kind = x.kind, a = x.a + y.a, b = x.b + y.b, c = x.c + y.c, d = x.d + y.d };
	}
}

internal sealed class GoTweenProperty
{
	private static readonly Dictionary<KeyValuePair<Type, string>, MemberInfo> s_members = new Dictionary<KeyValuePair<Type, string>, MemberInfo>();

	private readonly string m_name;
	private readonly string m_materialColorName;
	private readonly GoValue m_end;
	private readonly bool m_isRelative;
	private readonly GoSpline m_path;
	private readonly GoLookAtType m_lookAtType;
	private readonly Transform m_lookTarget;
	private GoValue m_startValue;
	private GoValue m_endValue;

	public GoTweenProperty(string name, GoValue end, bool isRelative)
	{
		m_name = name;
		m_end = end;
		m_isRelative = isRelative;
	}

	public GoTweenProperty(GoValue end, string materialColorName, bool isRelative)
	{
		m_materialColorName = materialColorName;
		m_end = end;
		m_isRelative = isRelative;
	}

	public GoTweenProperty(GoSpline path, bool isRelative, GoLookAtType lookAtType, Transform lookTarget)
	{
		m_path = path;
		m_isRelative = isRelative;
		m_lookAtType = lookAtType;
		m_lookTarget = lookTarget;
		m_end = GoValue.From(Vector3.zero);
	}

	/// <summary>A copy with its own start and end, for one tween (configs may be shared).</summary>
	public GoTweenProperty Clone()
	{
		return (GoTweenProperty)MemberwiseClone();
	}

	/// <summary>Reads the start value; a relative end is counted from it.</summary>
	public void Prepare(object target)
	{
		if (m_path != null)
		{
			m_startValue = GoValue.From(((Transform)target).position);
			return;
		}
		m_startValue = GoValue.FromObject(m_end.kind, Get(target));
		m_endValue = m_isRelative ? m_startValue + m_end : m_end;
	}

	public void Apply(object target, float fraction)
	{
		if (m_path != null)
		{
			ApplyPath((Transform)target, fraction);
			return;
		}
		Set(target, GoValue.Lerp(m_startValue, m_endValue, fraction));
	}

	private void ApplyPath(Transform transform, float fraction)
	{
		if (m_path.nodeCount == 0)
			return;
		var l_point = m_path.getPointOnPath(fraction);
		if (m_isRelative)
			l_point += new Vector3(m_startValue.a, m_startValue.b, m_startValue.c);
		transform.position = l_point;
		if (m_lookAtType == GoLookAtType.TargetTransform && m_lookTarget != null)
			transform.LookAt(m_lookTarget);
		else if (m_lookAtType == GoLookAtType.NextPathNode)
			transform.LookAt(m_path.getPointOnPath(Math.Min(1f, fraction + 0.01f)));
	}

	private object Get(object target)
	{
		if (m_materialColorName != null)
			return Material(target).GetColor(m_materialColorName);
		var l_member = Member(target.GetType(), m_name);
		return l_member is PropertyInfo l_property ? l_property.GetValue(target) : ((FieldInfo)l_member).GetValue(target);
	}

	private void Set(object target, GoValue value)
	{
		if (m_materialColorName != null)
		{
			Material(target).SetColor(m_materialColorName, (Color)value.ToObject(typeof(Color)));
			return;
		}
		var l_member = Member(target.GetType(), m_name);
		if (l_member is PropertyInfo l_property)
			l_property.SetValue(target, value.ToObject(l_property.PropertyType));
		else
			((FieldInfo)l_member).SetValue(target, value.ToObject(((FieldInfo)l_member).FieldType));
	}

	private static Material Material(object target)
	{
		if (target is Material l_material)
			return l_material;
		var l_gameObject = target is Component l_component ? l_component.gameObject : (GameObject)target;
		return l_gameObject.GetComponent<Renderer>().material;
	}

	private static MemberInfo Member(Type type, string name)
	{
		var l_key = new KeyValuePair<Type, string>(type, name);
		lock (s_members)
		{
			if (s_members.TryGetValue(l_key, out var l_found))
				return l_found;
			const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var l_type = type; l_type != null && l_found == null; l_type = l_type.BaseType)
				l_found = (MemberInfo)l_type.GetProperty(name, FLAGS) ?? l_type.GetField(name, FLAGS);
			if (l_found == null)
				throw new ArgumentException(type.FullName + " has no property or field named " + name + " to tween.");
			s_members[l_key] = l_found;
			return l_found;
		}
	}
}
