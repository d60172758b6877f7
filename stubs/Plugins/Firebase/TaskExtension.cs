// Stands in for the Firebase Unity SDK's task extensions (Firebase.Extensions): a continuation given to
// ContinueWithOnMainThread runs on the engine's main thread, in its player loop, whichever thread the task ends on.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
	public static class TaskExtension
	{
		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
		{
			TaskCompletionSource<bool> l_done = new TaskCompletionSource<bool>();
			task.ContinueWith(t => MainThreadContext.s_Instance.Post(_ =>
			{
				try
				{
					continuation(t);
					l_done.SetResult(true);
				}
				catch (Exception l_e)
				{
					l_done.SetException(l_e);
				}
			}, null));
			return l_done.Task;
		}
	}
}
