// Stands in for GoKit's AbstractGoTween (global namespace): the time line shared by single tweens, flows and chains.
// A tween that is played on its own is advanced by Go's driver each frame; one inside a flow or chain is moved by it.
// Begin fires when the time first moves, update after each move, complete when the last iteration ends.
using System;

public abstract class AbstractGoTween
{
	private Action<AbstractGoTween> m_onBegin;
	private Action<AbstractGoTween> m_onUpdate;
	private Action<AbstractGoTween> m_onComplete;
	private float m_elapsed;
	private bool m_begun;

	internal AbstractGoTween m_owner;
	internal bool m_unscaledTime;

	public int id { get; set; }
	public GoTweenState state { get; protected set; } = GoTweenState.Paused;
	public float timeScale { get; set; } = 1f;

	/// <summary>The length of one iteration, in seconds.</summary>
	public float duration { get; protected set; }
	/// <summary>-1 repeats for ever.</summary>
	public int iterations { get; protected set; } = 1;
	public GoLoopType loopType { get; protected set; }

	public float totalDuration
	{
		get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; }
	}

	internal bool begun
	{
		get { return m_begun; }
	}

	public void setOnBeginHandler(Action<AbstractGoTween> onBegin)
	{
		m_onBegin = onBegin;
	}

	public void setOnUpdateHandler(Action<AbstractGoTween> onUpdate)
	{
		m_onUpdate = onUpdate;
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		m_onComplete = onComplete;
	}

	/// <summary>Advance with the real time between frames, so the tween still moves while Time.timeScale is 0.</summary>
	public void useUnscaledTime(bool unscaled)
	{
		m_unscaledTime = unscaled;
	}

	/// <summary>Runs from where it stands; a completed tween starts over.</summary>
	public void play()
	{
		if (state == GoTweenState.Destroyed)
			return;
		if (state == GoTweenState.Complete)
			rewind();
		state = GoTweenState.Running;
		if (m_owner == null)
			Go.addTween(this);
	}

	public void pause()
	{
		if (state == GoTweenState.Running)
			state = GoTweenState.Paused;
	}

	/// <summary>Puts the values back where they started and plays from the beginning.</summary>
	public void restart(bool skipDelay = true)
	{
		if (state == GoTweenState.Destroyed)
			return;
		rewind();
		play();
	}

	/// <summary>Jumps to the end (the end of the current pass when it repeats for ever) and completes.</summary>
	public void complete()
	{
		if (state == GoTweenState.Destroyed || state == GoTweenState.Complete)
			return;
		if (iterations < 0)
			iterations = Math.Max(1, (int)Math.Ceiling(duration > 0f ? m_elapsed / duration : 0f));
		state = GoTweenState.Running;
		goToElapsed(totalDuration);
	}

	/// <summary>Stops for good; no handler fires any more.</summary>
	public void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}

	internal void rewind()
	{
		if (m_begun)
			OnRewind();
		m_elapsed = 0f;
		m_begun = false;
		if (state == GoTweenState.Complete)
			state = GoTweenState.Paused;
	}

	internal void update(float deltaTime)
	{
		if (state == GoTweenState.Running)
			goToElapsed(m_elapsed + deltaTime * timeScale);
	}

	/// <summary>Moves to the time since the start (all iterations), applying the values and firing the handlers.</summary>
	internal void goToElapsed(float elapsed)
	{
		if (state == GoTweenState.Destroyed)
			return;
		var l_total = totalDuration;
		m_elapsed = Math.Max(0f, Math.Min(elapsed, l_total));
		if (!m_begun)
		{
			m_begun = true;
			state = GoTweenState.Running;
			OnBegin();
			m_onBegin?.Invoke(this);
		}

		int l_iteration;
		float l_time;
		if (duration <= 0f)
		{
			l_iteration = 0;
			l_time = 0f;
		}
		else if (m_elapsed >= l_total)
		{
			l_iteration = iterations - 1;
			l_time = duration;
		}
		else
		{
			l_iteration = (int)(m_elapsed / duration);
			l_time = m_elapsed - l_iteration * duration;
		}
		if (loopType == GoLoopType.PingPong && l_iteration % 2 == 1)
			l_time = duration - l_time;
		Apply(l_iteration, l_time);
		m_onUpdate?.Invoke(this);

		if (m_elapsed >= l_total && state == GoTweenState.Running)
		{
			state = GoTweenState.Complete;
			m_onComplete?.Invoke(this);
		}
	}

	/// <summary>False once what it moves is gone, so the driver drops it.</summary>
	internal abstract bool isValid();
	internal abstract bool hasTarget(object target);
	protected abstract void OnBegin();
	protected abstract void Apply(int iteration, float time);
	protected abstract void OnRewind();
}
