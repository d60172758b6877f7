// Part of the SharpSerializer stand-in: which types are written as one text value, which members are written, and
// type names that are resolved again on reading.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Polenter.Serialization.Core
{
	internal static class TypeMembers
	{
		private static readonly ConcurrentDictionary<Type, MemberInfo[]> s_members = new ConcurrentDictionary<Type, MemberInfo[]>();
		private static readonly ConcurrentDictionary<string, Type> s_types = new ConcurrentDictionary<string, Type>();

		public static bool IsSimple(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
				|| type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
		}

		/// <summary>Public instance fields that can be set, then public instance properties with a public get and set.</summary>
		public static MemberInfo[] Of(Type type)
		{
			return s_members.GetOrAdd(type, t =>
			{
				// Public fields are written as well as properties here, unlike SharpSerializer,
				// which writes public properties only.
				var l_fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance)
					.Where(f => !f.IsInitOnly && !f.IsLiteral).Cast<MemberInfo>();
				var l_properties = t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null)
					.Cast<MemberInfo>();
				return l_fields.Concat(l_properties).ToArray();
			});
		}

		public static object GetValue(MemberInfo member, object owner)
		{
			return member is FieldInfo l_field ? l_field.GetValue(owner) : ((PropertyInfo)member).GetValue(owner);
		}

		public static void SetValue(MemberInfo member, object owner, object value)
		{
			if (member is FieldInfo l_field)
				l_field.SetValue(owner, value);
			else
				((PropertyInfo)member).SetValue(owner, value);
		}

		public static MemberInfo Find(Type type, string name)
		{
			return Of(type).FirstOrDefault(m => m.Name == name);
		}

		public static string NameOf(Type type)
		{
			return type.AssemblyQualifiedName;
		}

		/// <summary>Finds the type again by name, taking the assemblies by simple name (versions are not compared).</summary>
		public static Type Resolve(string name)
		{
			return s_types.GetOrAdd(name, n =>
			{
				var l_type = Type.GetType(n, LoadAssembly, (assembly, typeName, ignoreCase) =>
					assembly != null ? assembly.GetType(typeName, false, ignoreCase) : Type.GetType(typeName, false, ignoreCase), false);
				if (l_type == null)
					throw new InvalidOperationException("Type " + n + " of the serialized data cannot be found.");
				return l_type;
			});
		}

		private static Assembly LoadAssembly(AssemblyName name)
		{
			var l_loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name);
			return l_loaded ?? Assembly.Load(new AssemblyName(name.Name));
		}

		public static string ToText(object value)
		{
			switch (value)
			{
				case string l_string:
					return l_string;
				case Enum l_enum:
					return Convert.ToString(Convert.ChangeType(l_enum, Enum.GetUnderlyingType(l_enum.GetType())), CultureInfo.InvariantCulture);
				case DateTime l_date:
					return l_date.ToString("o", CultureInfo.InvariantCulture);
				case DateTimeOffset l_dateOffset:
					return l_dateOffset.ToString("o", CultureInfo.InvariantCulture);
				case TimeSpan l_span:
					return l_span.ToString("c", CultureInfo.InvariantCulture);
				case IFormattable l_formattable:
					return l_formattable.ToString(null, CultureInfo.InvariantCulture);
				default:
					return value.ToString();
			}
		}

		public static object FromText(Type type, string text)
		{
			if (type == typeof(string))
				return text;
			if (type.IsEnum)
				return Enum.ToObject(type, Convert.ChangeType(text, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
			if (type == typeof(DateTime))
				return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			if (type == typeof(DateTimeOffset))
				return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			if (type == typeof(TimeSpan))
				return TimeSpan.ParseExact(text, "c", CultureInfo.InvariantCulture);
			if (type == typeof(Guid))
				return Guid.Parse(text);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
