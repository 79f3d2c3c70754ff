/*
 * A curve through the children of SplineRoot, taken in name order at their world positions when
 * Setup runs. getPoint reads it by the share of its length, 0 at the first node and 1 at the last,
 * and goes on along the end pieces outside 0..1. While it is set up for following, getPercent
 * tells where on it the player is.
 */
using UnityEngine;
using System.Collections;

public class SplineController : MonoBehaviour {
	public int id = 1;
	public GameObject SplineRoot;
	public eWrapMode WrapMode = eWrapMode.ONCE;

	private Vector3[] points;
	private float[] lengths;
	private bool follow;
	private float percent;

	public void Setup(bool follow = false) {
		this.follow = follow;
		ArrayList nodes = new ArrayList();
		foreach (Transform t in SplineRoot.transform)
			nodes.Add(t);
		nodes.Sort(new GameObjectNameComparer());
		points = new Vector3[nodes.Count];
		lengths = new float[nodes.Count];
		for (int i = 0; i < points.Length; i++) {
			points[i] = ((Transform)nodes[i]).position;
			if (i > 0)
				lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
		}
	}

	public Vector3 getPoint(float percent) {
		if (points.Length < 2)
			return points[0];
		float d = percent * lengths[lengths.Length - 1];
		int i = 1;
		while (i < points.Length - 1 && lengths[i] < d)
			i++;
		float seg = lengths[i] - lengths[i - 1];
		return points[i - 1] + (points[i] - points[i - 1]) * (seg > 0 ? (d - lengths[i - 1]) / seg : 0);
	}

	public Vector3 getPointAtTime(float t) {
		return getPoint(WrapMode == eWrapMode.LOOP ? Mathf.Repeat(t, 1f) : Mathf.Clamp01(t));
	}

	public float getPercent() {
		if (follow && points.Length > 1)
			percent = closestPercent(PlayerCtrl.self.transform.position);
		return percent;
	}

	float closestPercent(Vector3 p) {
		float best = float.MaxValue;
		float at = 0;
		for (int i = 1; i < points.Length; i++) {
			Vector3 seg = points[i] - points[i - 1];
			float k = seg.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(p - points[i - 1], seg) / seg.sqrMagnitude) : 0;
			float dist = Vector3.Distance(p, points[i - 1] + seg * k);
			if (dist < best) {
				best = dist;
				at = lengths[i - 1] + k * seg.magnitude;
			}
		}
		return at / lengths[lengths.Length - 1];
	}
}
