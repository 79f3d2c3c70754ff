/*
 * Moves a transform's local position from one point to another as an NGUI tween. Begin starts the
 * tween from wherever the object is now.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Position")]
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Transform mTrans;

	/// <summary>
	/// Cached transform component.
	/// </summary>

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public Vector3 position { get { return cachedTransform.localPosition; } set { cachedTransform.localPosition = value; } }
	/// <summary>
	/// This is a linear blend: a factor of 0 gives from, 1 gives to, and 0.5 gives the midpoint.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { cachedTransform.localPosition = from * (1f - factor) + to * factor; }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenPosition Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		// The current position is read before to is set, so the tween starts where the object
		// already is and doesn't jump.
		comp.from = comp.position;
		comp.to = pos;
		return comp;
	}
}
