using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.DI;

namespace Core.Reflection
{
	public static class ReflectionExtension
	{
		/// <summary>
		/// Releases every [Dispose] field of the object (its base classes' included): an
		/// IDisposable value is disposed, and so is every IDisposable element of a collection.
		/// </summary>
		public static void DisposeAllDisposeMembers(this object owner)
		{
			foreach (var l_field in RuntimeDependencyProvider.GetFields(owner.GetType()))
			{
				if (!l_field.IsDefined(typeof(DisposeAttribute), false))
				{
					continue;
				}

				var l_value = l_field.GetValue(owner);
				if (l_value is IDisposable l_disposable)
				{
					l_disposable.Dispose();
				}
				else if (l_value is IEnumerable l_collection)
				{
					foreach (var l_element in l_collection)
					{
						(l_element as IDisposable)?.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// The instance fields of <typeparamref name="TOwner"/>, in declaration order, whose type
		/// can be assigned to <typeparamref name="TField"/> (whatever they hold now).
		/// </summary>
		public static IEnumerable<FieldInfo> GetAssignableFields<TOwner, TField>(this TOwner owner)
		{
			return RuntimeDependencyProvider.GetFields(typeof(TOwner)).Where(f => typeof(TField).IsAssignableFrom(f.FieldType));
		}

		/// <summary>
		/// The attribute of that type on the object's class, if it has one.
		/// </summary>
		public static bool TryToGetAttributeOfType<T>(this object target, out T attribute) where T : Attribute
		{
			attribute = target.GetType().GetCustomAttribute<T>();
			return attribute != null;
		}
	}
}
