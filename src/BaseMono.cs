/*
 * Base MonoBehaviour with a timer kept in releaseTime: IsTimeGetTime starts it, and IsTimeTrigger
 * then checks it against real time or against summed frame deltas. The empty virtual message
 * methods let subclasses override Unity callbacks.
 */
using UnityEngine;

public class BaseMono : MonoBehaviour
{
    //释放时间
    [HideInInspector]
    public float releaseTime;

    /// <summary>
    ///获取时间 
    /// </summary>
    /// <param name="_isTimeScale"></param>
    public void IsTimeGetTime(bool _isTimeScale)
    {
        if (_isTimeScale)
        {
            // Real time does not follow Time.timeScale, so this mode keeps counting when the scale
            // is 0.
            releaseTime = Time.realtimeSinceStartup;
        }
        else
        {
            //如果不相对时间 就赋值0 然后每帧加吴Time.deltaTime 这样逻辑写起来简单
            releaseTime = 0;
        }
    }

    /// <summary>
    ///时间触发器
    ///检测时间是否已经走完 
    /// </summary>
    ///<param name="_isTimeScale">是否相对时间</param>
    /// <param name="time">时间大小</param>
    /// <returns>是否已经到达时间触发</returns>
    public bool IsTimeTrigger(bool _isTimeScale, float time)
    {
        if (_isTimeScale)
        {
            //如果相对时间 检测相对时间时候已经到了
            if ((Time.realtimeSinceStartup - releaseTime) >= time)
            {
                return true;
            }
            return false;
        }
        //如果不是相对时间使用游戏时间
        releaseTime += Time.deltaTime;
        if (releaseTime >= time)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Because they are declared here, Unity calls these on every subclass even when they are not
    /// overridden.
    /// </summary>
    public virtual void Awake()
    {
    }
    public virtual void OnEnable()
    {
    }
    public virtual void OnDisable()
    {
    }
    public virtual void FixedUpdate()
    {
    }

    public virtual void Start()
    {
    }
    public virtual void OnDestroy()
    {
    }
    public virtual void Update()
    {
    }
    public virtual void LateUpdate()
    {
    }
    public virtual void OnTriggerEnter(Collider other)
    {
    }
    public virtual void OnCollisionEnter(Collision collisionInfo)
    {
    }
    public virtual void OnTriggerEnter2D(Collider2D c)
    {
    }
    public virtual void OnBecameInvisible()
    {
    }
    public virtual void OnDrawGizmos()
    {
    }
}
