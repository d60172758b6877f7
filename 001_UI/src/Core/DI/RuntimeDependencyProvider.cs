using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Core.Attributes;
using Core.InternalCommunication;
using UnityEngine;

namespace Core.DI
{
	/// <summary>
	/// Gives any object what a CoreBehaviour gets on Awake: its [CoreInject] fields from the
	/// container ([Get] and [Find] fields too, for a component) and its
	/// [CoreRegisterEventHandler] methods subscribed to their events. Fields and methods of base
	/// classes count, private ones included.
	/// </summary>
	public static class RuntimeDependencyProvider
	{
		private const BindingFlags DECLARED_MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>
		/// The handlers each subscribed object has on the bus, so that a second subscribe of the
		/// same object adds nothing and unsubscribe removes exactly those.
		/// </summary>
		private static readonly ConditionalWeakTable<object, List<KeyValuePair<Type, EventHandler>>> _subscribed =
			new ConditionalWeakTable<object, List<KeyValuePair<Type, EventHandler>>>();

		public static void ResolveMyDependencies(this object target)
		{
			foreach (var l_field in GetFields(target.GetType()))
			{
				if (l_field.IsDefined(typeof(CoreInjectAttribute), false))
				{
					l_field.SetValue(target, God.PrayFor(l_field.FieldType));
				}
				else if (target is Component l_component)
				{
					if (l_field.IsDefined(typeof(GetAttribute), false))
					{
						l_field.SetValue(target, l_component.GetComponent(l_field.FieldType));
					}
					else if (l_field.IsDefined(typeof(FindAttribute), false))
					{
						l_field.SetValue(target, UnityEngine.Object.FindObjectOfType(l_field.FieldType));
					}
				}
			}
		}

		public static void SubscribeMyEventHandlers(object target)
		{
			lock (_subscribed)
			{
				if (_subscribed.TryGetValue(target, out _))
				{
					return;
				}

				var l_handlers = new List<KeyValuePair<Type, EventHandler>>();
				for (var l_type = target.GetType(); l_type != null; l_type = l_type.BaseType)
				{
					foreach (var l_method in l_type.GetMethods(DECLARED_MEMBERS))
					{
						var l_attribute = l_method.GetCustomAttribute<CoreRegisterEventHandlerAttribute>(false);
						if (l_attribute == null)
						{
							continue;
						}

						var l_handler = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), target, l_method);
						CoreGameEventsManager.Subscribe(l_attribute.EventType, l_handler, l_attribute.InvokeOnMainThread);
						l_handlers.Add(new KeyValuePair<Type, EventHandler>(l_attribute.EventType, l_handler));
					}
				}
				_subscribed.Add(target, l_handlers);
			}
		}

		public static void UnSubscribeMyEventHandlers(object target)
		{
			lock (_subscribed)
			{
				if (!_subscribed.TryGetValue(target, out var l_handlers))
				{
					return;
				}

				foreach (var l_handler in l_handlers)
				{
					CoreGameEventsManager.Unsubscribe(l_handler.Key, l_handler.Value);
				}
				_subscribed.Remove(target);
			}
		}

		internal static IEnumerable<FieldInfo> GetFields(Type type)
		{
			for (var l_type = type; l_type != null; l_type = l_type.BaseType)
			{
				foreach (var l_field in l_type.GetFields(DECLARED_MEMBERS))
				{
					yield return l_field;
				}
			}
		}
	}
}
