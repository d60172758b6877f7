// Stands in for the community ThreadedJob script (global namespace): runs ThreadFunction on a worker thread; WaitFor,
// run as a coroutine, yields each frame until the work is done and then calls OnFinished on the main thread. An
// exception in the work is logged, as the player does.
using System.Collections;
using System.Threading;

public class ThreadedJob
{
	private readonly object m_lock = new object();
	private bool m_isDone;
	private Thread m_thread;

	public bool IsDone
	{
		get
		{
			lock (m_lock)
				return m_isDone;
		}
		private set
		{
			lock (m_lock)
				m_isDone = value;
		}
	}

	public virtual void Start()
	{
		IsDone = false;
		m_thread = new Thread(Run) { IsBackground = true };
		m_thread.Start();
	}

	public IEnumerator WaitFor()
	{
		while (!IsDone)
			yield return null;
		OnFinished();
	}

	protected virtual void ThreadFunction()
	{
	}

	protected virtual void OnFinished()
	{
	}

	private void Run()
	{
		try
		{
			ThreadFunction();
		}
		catch (System.Exception e)
		{
			// As in the player, a worker's exception is logged and does not end the program.
			UnityEngine.Debug.LogException(e);
		}
		finally
		{
			IsDone = true;
		}
	}
}
