using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Threading;
using Core.Attributes;
using Development.Logging;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// Runs work on the player loop: actions and coroutines enqueued from any thread are started,
	/// in the order they came, on the next frame's Update of a hidden object that survives scene
	/// loads. The main thread is the thread that runs the player loop (before the first frame, the
	/// thread that created the queue).
	/// </summary>
	[CoreRegister]
	public class CoreMainThreadActionsQueue
	{
		private readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();
		private int _mainThreadId;
		private Runner _runner;

		/// <summary>
		/// The queue of the running game; null until the container has created it.
		/// </summary>
		internal static CoreMainThreadActionsQueue Instance { get; private set; }

		/// <summary>
		/// True on the main thread, and on any thread while there is no queue to hand work to.
		/// </summary>
		internal static bool IsMainThread
		{
			get
			{
				var l_instance = Instance;
				return l_instance == null || Thread.CurrentThread.ManagedThreadId == l_instance._mainThreadId;
			}
		}

		public CoreMainThreadActionsQueue()
		{
			_mainThreadId = Thread.CurrentThread.ManagedThreadId;
			AttachToPlayerLoop();
			Instance = this;
		}

		/// <summary>
		/// Gives the queue a new hidden object when the old one is gone (the engine was reset).
		/// Main thread only.
		/// </summary>
		internal void AttachToPlayerLoop()
		{
			if (_runner != null)
			{
				return;
			}
			var l_gameObject = new GameObject(nameof(CoreMainThreadActionsQueue));
			UnityEngine.Object.DontDestroyOnLoad(l_gameObject);
			_runner = l_gameObject.AddComponent<Runner>();
			_runner.Queue = this;
		}

		public void Enqueue(Action action)
		{
			_actions.Enqueue(action);
		}

		public void Enqueue(IEnumerator coroutine)
		{
			_actions.Enqueue(() => _runner.StartCoroutine(coroutine));
		}

		/// <summary>
		/// Starts the coroutine once <paramref name="delay"/> seconds of game time have passed.
		/// </summary>
		public void EnqueueWithDelay(IEnumerator coroutine, float delay)
		{
			Enqueue(Delayed(new WaitForSeconds(delay), coroutine));
		}

		/// <summary>
		/// Starts the coroutine one frame later than <see cref="Enqueue(IEnumerator)"/> would.
		/// </summary>
		public void EnqueueWithFrameDelay(IEnumerator coroutine)
		{
			Enqueue(Delayed(null, coroutine));
		}

		private static IEnumerator Delayed(object wait, IEnumerator coroutine)
		{
			yield return wait;
			while (coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
		}

		/// <summary>
		/// Runs what is queued now; work enqueued meanwhile waits for the next frame.
		/// </summary>
		private void RunQueued()
		{
			_mainThreadId = Thread.CurrentThread.ManagedThreadId;
			for (int l_count = _actions.Count; l_count > 0 && _actions.TryDequeue(out var l_action); l_count--)
			{
				try
				{
					l_action();
				}
				catch (Exception l_exception)
				{
					CoreLogger.Log(this, "Queued action failed: " + l_exception, LogLevel.Error);
				}
			}
		}

		private class Runner : MonoBehaviour
		{
			public CoreMainThreadActionsQueue Queue;

			private void Update()
			{
				// The device's back button (Escape in the engine) reaches the game as a HardwareBackButtonEvent.
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					InternalCommunication.CoreGameEventsManager.Publish(this, new UI.HardwareBackButtonEvent());
				}
				Queue?.RunQueued();
			}
		}
	}
}
