// Stands in for NGUI 2's tweens: UITweener and TweenAlpha, TweenScale, TweenRotation.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float mFactor;

    public void Reset()
    {
        mFactor = 0f;
    }

    internal override void EngineTick(float dt)
    {
        // The factor only rises linearly to 1, once, and then the tween disables itself; NGUI also
        // has loop and ping-pong styles, easing and a start delay.
        mFactor = duration > 0f ? Mathf.Min(1f, mFactor + dt / duration) : 1f;
        bool finished = mFactor >= 1f;
        OnUpdate(mFactor, finished);
        if (finished)
            enabled = false;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
            comp = go.AddComponent<T>();
        comp.Reset();
        comp.duration = duration;
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null)
            w.alpha = Mathf.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
    }
}
