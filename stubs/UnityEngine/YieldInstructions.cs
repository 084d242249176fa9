// Stand-in for the Unity engine's yield instructions and coroutines (run by Engine.Frame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		Coroutine waiter;   // the coroutine that yielded this one
		object wait;
		int frame, tick;
		double until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
			Engine.coroutines.Add(this);
		}

		// Whether what it waits on has come, in this phase of the frame.
		internal bool Ready(int phase)
		{
			if (!owner || !owner.gameObject.activeInHierarchy)
			{
				Stop();
				return false;
			}
			if (wait is WaitForFixedUpdate)
				return phase == Engine.FixedPhase && Engine.tick > tick;
			if (wait is WaitForEndOfFrame)
				return phase == Engine.EndOfFramePhase && Engine.tick > tick;
			if (phase != Engine.UpdatePhase || Engine.frameCount <= frame)
				return false;
			if (wait is WaitForSeconds)
				return Time.now >= until - 1e-4;
			if (wait is AsyncOperation op)
				return op.isDone;
			if (wait is Coroutine c)
				return c.done;
			if (wait is WWW www)
				www.Wait();   // the frame waits for the network, so a run does not depend on its speed
			return true;
		}

		// Runs to the next yield; a yielded IEnumerator runs nested at once.
		internal void Step()
		{
			while (!done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.ToString());
					Stop();
					return;
				}
				if (done)
					return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count > 0)
						continue;
					Stop();
					if (waiter != null && !waiter.done && waiter.wait == this)
						waiter.Step();   // as the engine, the waiting coroutine goes on at once
					return;
				}
				if (e.Current is IEnumerator inner)
				{
					stack.Push(inner);
					continue;
				}
				wait = e.Current;
				frame = Engine.frameCount;
				tick = Engine.tick;
				if (wait is WaitForSeconds w)
					until = Time.now + w.seconds;
				if (wait is Coroutine c && !c.done)
					c.waiter = this;
				return;
			}
		}

		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}
	}
}
