/*
 * Moves this object along the spline held in sc and makes the player follow it. Each Update limits
 * the per-frame z change against lastPostion, then copies the position to the player and eases the
 * player's rotation toward the heading from GetRotation. SetSC must be called before SetStart,
 * GetPoint or GetRotation, since they read sc directly.
 */
using UnityEngine;

public class SplineCtrl : MonoBehaviour {
	
    public DataManager data;
    public MapManager mapMgr;
	private SplineController sc;
	private float percent;
    private bool accelRotate;
    /// <summary>
    /// Position at the end of the previous Update, so the z difference below is measured per frame.
    /// </summary>
    private Vector3 lastPostion = Vector3.zero;

	// Use this for initialization
	void Start () {
	}

	void OnEnable () {
		lastPostion = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        if (mapMgr.GetCurMap() == null) return;
        Vector3 cp = transform.localPosition;
        float deltaZ = (transform.localPosition - lastPostion).z;
        // Example: a z jump of 60 becomes exactly +40 and one of -50 becomes -1; when SpeedMulti
        // is at least 2 and the status is not Coast, a forward jump is limited to +1000.
        if (Mathf.Abs(deltaZ) > 40.0f)
        {
            Vector3 max = new Vector3(0.0f, 0.0f, 40.0f);
            Vector3 min = new Vector3(0.0f, 0.0f, -1.0f);
            if (data.SpeedMulti >= 2.0f && data.status != PlayerStatus.Coast)
            {
                max = new Vector3(0.0f, 0.0f, Mathf.Min(deltaZ, 1000.0f));
            }
            if (deltaZ > 0.0f)
                transform.localPosition = lastPostion + max;
            else
                transform.localPosition = lastPostion + min;
            // Nudges x a small step, scaled by deltaTime twice, back toward the x the object had
            // before the clamp.
            transform.localPosition = Vector3.Lerp(transform.localPosition, transform.localPosition + new Vector3(cp.x - transform.localPosition.x,0,0)*Time.deltaTime*5, Time.deltaTime);
             
            lastPostion = transform.localPosition;
            return;
        }
        lastPostion = transform.localPosition;
		// Without a spline the player is marked as not moving.
		if (!sc) {
			PlayerCtrl.self.setMoveing(false);
			return;
        }
        PlayerCtrl.self.setMoveing(true);

        percent = sc.getPercent();
        if (float.IsNaN(percent)) {
            Debug.Log("Percent is NaN.");
            return;
        }

        Transform t = PlayerCtrl.self.transform;
        t.localPosition = transform.localPosition;
        // A slerp rate of 5 turns slowly, while 55 almost snaps to the heading.
        if (accelRotate) {
            t.localRotation = Quaternion.Slerp(t.localRotation, GetRotation(), 5 * Time.deltaTime);
        } else {
            t.localRotation = Quaternion.Slerp(t.localRotation, GetRotation(), 55 * Time.deltaTime);
        }
	}

	public void SetSC(SplineController s) {
		sc = s;
		if (sc) { 
			sc.Setup(true); 
        }
	}

	public SplineController GetSC() {
		return sc;
	}

    public void SetAccelRotate (bool b) {
        accelRotate = b;
    }

    public void SetStart(float perc = 0) {
		percent = perc;
        lastPostion = sc.getPoint(percent);
	}
	
	public void SetPercent(float per) {
		percent = per;
	}
	
	public float GetPercent() {
		return percent;
	}

	public Vector3 GetPoint() {
		return sc.getPoint(percent);
	}
	
	public Vector3 GetPoint(float per) {
		return sc.getPoint(per);
	}

	public Quaternion GetRotation() {
		Vector3 a = sc.getPoint(percent);
		// The heading comes from a point 0.002 further along the curve.
		Vector3 b = sc.getPoint(percent + 0.002f);
		Vector3 dir = (b - a).normalized;

        Vector3 XZPlaneDir = new Vector3(dir.x, 0, dir.z).normalized;
        float cosYAngle = Vector3.Dot(Vector3.right, XZPlaneDir);
        Vector3 axis = Vector3.Cross(Vector3.right, XZPlaneDir);
        float yAngle = Mathf.Acos(cosYAngle) * Mathf.Rad2Deg;
        float zAngle = Vector3.Angle(dir, XZPlaneDir);

        // Example: a heading along +Z gives yAngle 90 and axis.y -1, so -90, and adding 90 gives
        // yaw 0.
        if (axis.y < 0)
            yAngle = -yAngle;
        // The tilt is negative when the curve climbs.
        if (dir.y > XZPlaneDir.y)
            zAngle = -zAngle;

        // Under the same SpeedMulti and status test as the clamp, the tilt is dropped and only yaw
        // is kept.
        if (data.SpeedMulti >= 2.0f && data.status != PlayerStatus.Coast)
        {
            return Quaternion.Euler(0f, yAngle + 90f, 0f);
        }

        return Quaternion.Euler(zAngle, yAngle + 90f, 0f);
        
	}
}
