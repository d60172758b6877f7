using System;
using System.Collections;
using Core.DI;
using Core.InternalCommunication;
using Core.Reflection;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// Base of the game's behaviours. On Awake it is initialized (its [CoreInject], [Get] and
	/// [Find] fields filled, its [CoreRegisterEventHandler] methods subscribed), then OnAwake
	/// runs. When destroyed: BeforeDispose, the handlers are unsubscribed, DisposeMembers
	/// releases its [Dispose] fields, then AfterDispose.
	/// </summary>
	public class CoreBehaviour : MonoBehaviour
	{
		private bool _initialized;
		private bool _disposed;

		private void Awake()
		{
			Initialize();
			OnAwake();
		}

		/// <summary>
		/// Injects and subscribes, once. A method that may run before Awake (on an object not yet
		/// active) calls it itself.
		/// </summary>
		protected virtual void Initialize()
		{
			if (_initialized)
			{
				return;
			}
			_initialized = true;

			RuntimeDependencyProvider.ResolveMyDependencies(this);
			RuntimeDependencyProvider.SubscribeMyEventHandlers(this);
		}

		protected virtual void OnAwake()
		{
		}

		protected virtual void OnDestroy()
		{
			Dispose();
		}

		/// <summary>
		/// Runs once, on destruction or when called first: BeforeDispose, the handlers are
		/// unsubscribed, DisposeMembers, AfterDispose.
		/// </summary>
		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}
			_disposed = true;

			BeforeDispose();
			RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
			DisposeMembers();
			AfterDispose();
		}

		protected virtual void BeforeDispose()
		{
		}

		/// <summary>
		/// Releases the [Dispose] fields.
		/// </summary>
		protected virtual void DisposeMembers()
		{
			this.DisposeAllDisposeMembers();
		}

		protected virtual void AfterDispose()
		{
		}

		protected void Publish<T>(T e) where T : CoreGameEvent
		{
			CoreGameEventsManager.Publish(this, e);
		}

		/// <summary>
		/// Calls the action after <paramref name="delay"/> seconds of game time, unless this
		/// behaviour is destroyed or deactivated first.
		/// </summary>
		protected void InvokeWithDelay(Action action, float delay)
		{
			StartCoroutine(InvokeWithDelayCoroutine(action, delay));
		}

		protected IEnumerator InvokeWithDelayCoroutine(Action action, float delay)
		{
			yield return new WaitForSeconds(delay);
			action();
		}
	}
}
