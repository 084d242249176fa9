/*
 * Exposes Unity's per-object callbacks as assignable delegates, so other code can attach behaviour
 * without subclassing. Each override runs the BaseMono version first, then invokes its delegate if
 * one is set. It also adds delayed calls that run a method after a number of seconds or at the end
 * of the current frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class MonoComponent : BaseMono
{
    /// <summary>
    /// Assigning a field replaces any earlier handler; += chains handlers.
    /// </summary>
    public Action OnFixedUpdate;
    public Action OnUpdate;
    public Action OnGizmos;
    public Action <Collider2D> TriggerEnter2D;
    public Action BecameInvisible;
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (OnFixedUpdate != null)
        {
            OnFixedUpdate();
        }
    }
    public override void Update()
    {
        base.Update();
        if (OnUpdate != null)
        {
            OnUpdate();
        }
    }
    public override void OnTriggerEnter2D(Collider2D c)
    {
        base.OnTriggerEnter2D(c);
        if (TriggerEnter2D != null)
        {
            TriggerEnter2D(c);
        }
    }

    public override void OnBecameInvisible()
    {
        base.OnBecameInvisible();
        if (BecameInvisible != null)
        {
            BecameInvisible();
        }
    }
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        if (OnGizmos != null)
        {
            OnGizmos();
        }
    }

    /// <summary>
    /// 延时调用
    /// </summary>
    /// <param name="time"> 延时时间 ,填0是下一帧</param>
    /// <param name="method"> 要调用的方法</param>
    public void StartCoroutine(float time, Action<object> method)
    {
        // This overload passes null as the method's argument.
        StartCoroutine(WaitForSecondsCoroutineParam(time, method));
    }
	/// <summary>
	/// 延时调用
	/// </summary>
	/// <param name="time">延时时间 ,填0是下一帧</param>
	/// <param name="method">要调用的方法</param>
	/// <param name="param">方法的参数</param>
	public void StartCoroutine(float time, Action<object> method,object param)
	{
		StartCoroutine(WaitForSecondsCoroutineParam(time, method, param));
	}


    /// <summary>
    /// A time of exactly 0 waits for the end of the frame; any other value waits that many seconds.
    /// The method is invoked once when the wait ends.
    /// </summary>
    IEnumerator WaitForSecondsCoroutineParam(float time, Action<object> method, object param = null)
    {

        if (time == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            yield return new WaitForSeconds(time);
        }
        method(param);
    }
}
