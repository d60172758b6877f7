using System;
using System.Reflection;
using Autofac;
using Core.Attributes;
using UI;

namespace Core.DI
{
	/// <summary>
	/// Holds the game's one container. <see cref="Create"/> is the start's entry into Core; after
	/// it, services are had with <see cref="PrayFor{T}"/> or [CoreInject].
	/// </summary>
	public static class God
	{
		private static readonly object _lock = new object();
		private static IContainer _container;

		/// <summary>
		/// Builds the container, once: the registrations of RegisterAssemblyModule.Load, then
		/// every [CoreRegister] class of the game that Load does not register. Call it on the main
		/// thread before the first scene's behaviours wake; it puts the CoreMainThreadActionsQueue
		/// on the player loop and lets published SceneChangeEvents change scenes. A later call
		/// keeps the container and only puts the queue back on the player loop if the engine was
		/// reset since.
		/// </summary>
		public static void Create()
		{
			lock (_lock)
			{
				if (_container == null)
				{
					var l_builder = new ContainerBuilder();
					RegisterAssemblyModule.Load(l_builder);
					RegisterCoreRegisterClasses(l_builder);
					_container = l_builder.Build();
				}
			}

			_container.Resolve<CoreMainThreadActionsQueue>().AttachToPlayerLoop();
			CoreSceneManager.SubscribeSceneEvents();
		}

		public static T PrayFor<T>()
		{
			return Container.Resolve<T>();
		}

		/// <summary>
		/// A registration keyed by the type's full name (as RegisterAssemblyModule makes them) is
		/// preferred; otherwise the type itself is resolved.
		/// </summary>
		internal static object PrayFor(Type type)
		{
			var l_container = Container;
			return l_container.IsRegisteredWithKey<object>(type.FullName)
				? l_container.ResolveKeyed<object>(type.FullName)
				: l_container.Resolve(type);
		}

		private static IContainer Container
		{
			get
			{
				var l_container = _container;
				if (l_container == null)
				{
					throw new InvalidOperationException("The Core container is not built yet: the start must call God.Create() first.");
				}
				return l_container;
			}
		}

		/// <summary>
		/// PreserveExistingDefaults keeps RegisterAssemblyModule's registration of a class (made
		/// with its constructor's arguments) the one that is resolved.
		/// </summary>
		private static void RegisterCoreRegisterClasses(ContainerBuilder builder)
		{
			foreach (var l_type in typeof(God).Assembly.GetTypes())
			{
				if (l_type.IsClass && !l_type.IsAbstract && l_type.GetCustomAttribute<CoreRegisterAttribute>() != null)
				{
					builder.RegisterType(l_type).AsSelf().Keyed<object>(l_type.FullName).SingleInstance().PreserveExistingDefaults();
				}
			}
		}
	}
}
