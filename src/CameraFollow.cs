/*
 * Moves a chase camera behind the target each LateUpdate while the game is running, paused or in
 * guide mode, easing its height, distance, yaw shift and look-ahead toward the selected
 * CameraAttribute entry. Init or SetCameraAttribue pick an entry by index, and SetCurAttribute
 * does so only when the level index changes; each starts a coroutine that blends fog, background
 * colour and far clip plane. Static ShakeCamera stores a start time and length, which LateUpdate
 * turns into isShake to jitter the look point. Fall mode parks the camera above a stored
 * fallTarget, and StartAnim swings the camera round the target at scene start and then clears
 * invincibility.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Per-level camera and render settings, stored in attributes and chosen by level index.
/// </summary>
[System.Serializable]
public class CameraAttribute
{
	public float distance = 10f;
	public float height = 5f;
	public Vector2 offset = new Vector2(0f, 2f);
	public float targetHeight;	
	public float targetForward;	
	
	/// <summary>
	/// Degrees subtracted from the target's yaw to give the camera's wanted yaw.
	/// </summary>
	public float shift;
	public bool fog = true;
	public float fogStart;
	public float fogEnd = 60f;
	public Color fogColor = new Color(0.6f, 0.6f, 0.6f, 1f);
	public float cameraFarValue = 100f;
	public Material skybox;
}


public class CameraFollow : MonoBehaviour
{
	public bool isSpline;

    public Transform target;
	public CameraAttribute[] attributes;
	public float transitionSpeed = 2f;
	
	public float distance = 10f;
    public float height = 5f;
    public Vector2 lookatOffset;
	private float curFogStart;
	   private float curFogEnd = 100;   
	private Color curFogColor;
	   private float curCameraFar = 100;   
	
	private CameraAttribute curAttribute;
	private Skybox sky;


	/// <summary>
	/// With startShakeTime at 0 and this default of 2, isShake stays true until Time.time passes 2
	/// seconds.
	/// </summary>
	private static float shakeTime = 2f;
	private DataManager data;
	/// <summary>
	/// Set in Start, so static access works only after Start has run; the last instance to start
	/// wins.
	/// </summary>
	public static CameraFollow self;
    public static bool isShake;
	public static bool isStartAnim;

    public Vector3 fallTarget;
    // Use this for initialization
    void Start () {
        self = this;
		data = DataManager.self;
		// LateUpdate dereferences target, so without one the component disables itself.
		if(!target)
        {
            enabled = false;
        }
        positionTrans = transform;
		sky = GetComponent<Skybox>();
    }

    public void SetCurAttribute(int level)
    {
        // After Init(n), curSceneId is n, so SetCurAttribute(n) returns without reapplying
        // anything.
        if (curSceneId == level)
        {
            return;
        }
        print("SetCurAttribute:" + level);
        // Unlike SetCameraAttribue, the index is not range-checked, so level must be valid for
        // attributes.
        curAttribute = attributes[level];
        curHeight = curAttribute.height;
        curDistance = curAttribute.distance;
        StartCoroutine(SetRenderSetting());
        curSceneId = level;
    
       
            // These set only the targets; LateUpdate eases curShift and curTargetForward toward
            // them.
            shift = curAttribute.shift;
            targetForward = curAttribute.targetForward;
            if (curAttribute.skybox)
            {
                sky.material = curAttribute.skybox;
            }
            else
            {
                sky.material = null;
            }
    }

    /// <summary>
    /// Gates LateUpdate; changed by SetFollow and set back to true by Init.
    /// </summary>
    bool isFollow = true;
    float changeSpeed = 1f;
    public bool isLookup = true;
    private float targetWantedHeight;
    private float currentHeight;
    public float curShift;
    public float curHeight;
    private float wantedHeight;
    public float curDistance;
    private float currentDistance;
    private Vector3 lookPosition;
    private float wantedRotationAngleX;
	public float curTargetForward;
	public float targetForward;
	public int curSceneId = 2;
	public float shift = 0;
	
    private float xAngle;
    private float currentRotationAngleX;
    private float wantedRotationAngle;
    private float currentRotationAngle;
    private Quaternion currentRotation;
    private Quaternion m_targetRot;
    private float yAngle;
    private float yVelocity = 0f;
    private float xVelocity = 0f;
    public Transform positionTrans;
    // Update is called once per frame
    void LateUpdate()
    {
        if (!isFollow)
        {
            return;
        }
	  // Example: ShakeCamera(0.5f) called at Time.time 10 keeps isShake true until 10.5.
	  if(Time.time - startShakeTime > shakeTime){
		isShake = false;
	  } else {
		isShake = true;
	  }

        // In other states the camera is left where it is.
        if (GameMaster.gameState == GameState.Running || GameMaster.gameState == GameState.Pause || GameMaster.gameState == GameState.Guide)
        {
            NormalFollow();
        }
    }

    private void NormalFollow()
    {
        // Eases a fraction deltaTime times changeSpeed of the remaining gap each frame, about 1/60
        // at 60 fps.
        targetWantedHeight = Mathf.Lerp(targetWantedHeight, curAttribute.targetHeight, Time.deltaTime * changeSpeed);

        wantedHeight = target.position.y + curHeight; // Use to change up/down position of camera

        // Coast and Horizontal snap to the wanted height; other modes ease from the camera's
        // current y.
        if (PlayerCtrl.self.CurMapMode == MapMode.Coast || PlayerCtrl.self.CurMapMode == MapMode.Horizontal)
		{
            currentHeight = wantedHeight;
        }
		else
		{
            currentHeight = positionTrans.position.y;
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, Time.deltaTime * changeSpeed);
        }

        curShift = Mathf.Lerp(curShift, shift, Time.deltaTime * 2f);
		curTargetForward = Mathf.Lerp(curTargetForward, targetForward, Time.deltaTime * 2f);
        // Distance eases twice as fast as height.
        currentDistance = Mathf.Lerp(currentDistance, curDistance, Time.deltaTime * changeSpeed * 2f);

        // Example: target yaw 90 and curShift 10 give a wanted yaw of 80.
        wantedRotationAngle = target.eulerAngles.y - curShift;
        currentRotationAngle = positionTrans.eulerAngles.y;

        if (PlayerCtrl.self.CurMapMode == MapMode.Coast)
		{
            yAngle = wantedRotationAngle;
        }
		else if (PlayerCtrl.self.CurMapMode == MapMode.Horizontal)
		{
            // The raw difference is not wrapped, so 359 against 1 counts as far apart and takes
            // the LerpAngle path.
            if (Mathf.Abs(currentRotationAngle - wantedRotationAngle) < 0.5f)
            {
                yAngle = wantedRotationAngle;
            }
			else
			{
                yAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, Time.deltaTime);
            }
        }
		else
		{
            // yVelocity persists between frames so the damping stays continuous.
            yAngle = Mathf.SmoothDampAngle(currentRotationAngle, wantedRotationAngle, ref yVelocity, 0.2f);
        }


        wantedRotationAngleX = target.eulerAngles.x;
        currentRotationAngleX = positionTrans.eulerAngles.x;
        xAngle = Mathf.SmoothDampAngle(currentRotationAngleX, wantedRotationAngleX, ref xVelocity, 0.1f);

        // Pitch copies the target exactly and only yaw is smoothed; roll is always zero.
        currentRotation = Quaternion.Euler(wantedRotationAngleX, yAngle, 0f);

        if (PlayerCtrl.self.CurMapMode == MapMode.Fall)
		{
            // x and z stay fixed at fallTarget while y tracks currentDistance above the falling
            // target.
            positionTrans.position = new Vector3(fallTarget.x, target.position.y + currentDistance, fallTarget.z);
            lookPosition = target.position + target.transform.up * targetWantedHeight;

            if (isShake)
            {
                // The integer Random.Range returns -3 to 2, giving an offset of up to 0.09 along
                // right plus up.
                lookPosition += (target.transform.right + target.transform.up) * Random.Range(-3, 3) * 0.03f;
            }
		}
		else
		{
			// In spline mode the position is not set here; only the look direction is updated.
			if(!isSpline)
			{
				// Example: curTargetForward 0 and distance 10 put the camera 10 units back along
				// the smoothed rotation before its y is replaced by currentHeight.
				positionTrans.position = target.position + target.transform.forward * curTargetForward -currentRotation * Vector3.forward * currentDistance;
	            positionTrans.position = new Vector3(positionTrans.position.x, currentHeight, positionTrans.position.z);
			}

            lookPosition = target.position + target.transform.up * targetWantedHeight + target.transform.forward * curTargetForward;

            if (isShake || DataManager.self.isShakeCamera())
            {
                lookPosition += (target.transform.right + target.transform.up) * Random.Range(-3, 3) * 0.05f;
            }
			if(!isSpline)
			{
            	// Using the target's up lets the camera roll with the target; spline mode uses
            	// world up.
            	positionTrans.LookAt(lookPosition, target.transform.up);
			}
			else
			{
				positionTrans.LookAt(lookPosition);
			}
        }
    }


    /// <summary>
    /// The default sceneId of 1 skips the opening swing animation.
    /// </summary>
    public void Init(int sceneId = 1)
    {
        curSceneId = sceneId;
        isFollow = true;
		
        isStartAnim = true;
		isSpline = false;
		
		curShift = 0f;
		targetForward = 0f;
		
		SetCameraAttribue(curSceneId);
        // Snapping here stops LateUpdate from zooming in from the previous scene's distance.
        currentDistance = curDistance;
        if (sceneId != 1)
        {
            StartCoroutine(StartAnim());
        }
    }

    public void SetCameraAttribue(int index)
    {
        // An out-of-range index leaves the previous attribute and render settings untouched.
        if(index<0 || index >= attributes.Length){
				return;
        }
        curAttribute = attributes[index];
        print("curAttribute:" + curAttribute);
        curHeight = curAttribute.height;
       
        curDistance = curAttribute.distance;
	
           shift = curAttribute.shift;
            // Animates the distance and height fields that StartAnim reads.
            StartCoroutine(SetDistanceAndHeight(curAttribute.distance, curAttribute.height));
            if (curAttribute.skybox)
            {
                sky.material = curAttribute.skybox;
            }
            else
            {
                sky.material = null;
            }
        StartCoroutine(SetRenderSetting());
    }

    public void SetCameraPos(Vector3 pos)
    {
        positionTrans.position = pos;
    }

    public void SetCameraRotation(Quaternion rot)
    {
        positionTrans.rotation = rot;
    }

    /// <summary>
    /// t rises by 0.1 per frame, because a yielded float waits one frame, so a transitionSpeed of 2
    /// runs 21 frames before the final snap.
    /// </summary>
    IEnumerator SetRenderSetting()
    {
        float t = 0;
        while (t <= transitionSpeed)
        {
            curFogStart = Mathf.SmoothDamp(curFogStart, curAttribute.fogStart, ref fogRef, 0.2f);
            curFogEnd = Mathf.SmoothDamp(curFogEnd, curAttribute.fogEnd, ref fogEndRef, 0.2f);
            // The colour moves 0.1 / transitionSpeed of the gap per frame, which is 0.05 when
            // transitionSpeed is 2.
            curFogColor = Color.Lerp(curFogColor, curAttribute.fogColor, 0.1f / transitionSpeed);
			curCameraFar = Mathf.SmoothDamp(curCameraFar, curAttribute.cameraFarValue, ref farRef, 0.2f);
			
			RenderSettings.fog = curAttribute.fog;
			RenderSettings.fogStartDistance = curFogStart;
            RenderSettings.fogEndDistance = curFogEnd;
			RenderSettings.fogColor = curFogColor;
			// Keeping the clear colour equal to the fog colour hides the edge at the far plane.
			camera.backgroundColor = curFogColor;
			camera.farClipPlane = curCameraFar;
			
            yield return 0.1f;
            t += 0.1f;
        }
        // Smoothing may not have reached the targets, so the exact values are applied at the end.
        curFogStart = curAttribute.fogStart;
        curFogEnd = curAttribute.fogEnd;
        curFogColor = curAttribute.fogColor;
		
		curCameraFar = curAttribute.cameraFarValue;
		
		RenderSettings.fog = curAttribute.fog;
		RenderSettings.fogStartDistance = curFogStart;
        RenderSettings.fogEndDistance = curFogEnd;
        RenderSettings.fogColor = curFogColor;
		camera.backgroundColor = curFogColor;
		camera.farClipPlane = curCameraFar;
    }

    private float fogRef, fogEndRef, farRef;

	IEnumerator SetDistanceAndHeight(float d, float h){ 
		float oldDis = distance;
        float oldHeight = height;
        float t = 0;
	    // Eleven steps from 0 to 1; the 1.01 limit lets the accumulated float still run the t near
	    // 1 step.
	    while (t <= 1.01f)
		{
	        distance = Mathf.Lerp(oldDis, d, t);
	        height = Mathf.Lerp(oldHeight, h, t);
            yield return 1;
            t += 0.1f;
        }
	}

    IEnumerator StartAnim()
    {
        float time = 0;
        while (time <= 1f)
        {
            // Over about 51 frames the camera orbits 180 degrees from in front of the target to
            // behind it, rising from 0 to height.
            transform.position = target.position + (target.rotation * Quaternion.Euler(0, 180 * time / 1f, 0) * Vector3.forward) * distance + new Vector3(0, Mathf.Lerp(0, height, time / 1f), 0);
            // The look point rises and shifts toward 40 percent of lookatOffset.
            Vector3 lookat = target.position + target.rotation * Vector3.up * Mathf.Lerp(0, lookatOffset.y * 0.4f, time / 1f) + target.rotation * Vector3.right * Mathf.Lerp(0, lookatOffset.x * 0.4f, time / 1f);
            transform.LookAt(lookat);
            yield return 1;
            time += 0.02f;
        }
        // Holds for 2.5 seconds before the player loses invincibility.
        yield return new WaitForSeconds(2.5f);
        isStartAnim = false;
        PlayerCtrl.self.invincible = false;
    }

    public void SetFollow(bool b)
    {
        isFollow = b;
    }

	/// <summary>
	/// Static so any script can start a shake; a new call replaces the current start time and
	/// length.
	/// </summary>
	public static void ShakeCamera(float time){
		startShakeTime = Time.time;
		shakeTime = time;
	}

	private static float startShakeTime;
	
    public void startFall()
    {
        fallTarget = target.position;
    }

    public void setFallTarget(Transform target)
    {
	  // Map theme 1 only points the camera nearly straight down and leaves fallTarget unchanged.
	  if(MapManager.self.GetCurMapTheme() == 1){
		positionTrans.rotation = Quaternion.Euler(85, 90, 0);
		return;
	  }
        fallTarget = target.position;
        Quaternion newRot = PlayerCtrl.self.transform.rotation;
        // Adds 3 degrees of pitch to the player's rotation.
        newRot *= Quaternion.Euler(3f, 0, 0);
        positionTrans.rotation = newRot;
    }
    public void SetSplineCamera(bool spline)
    {
        isSpline = spline;
    }
    public void FlashScreen()
        {
            StartCoroutine("showScreenFlash");
        }
        /// <summary>
        /// Makes the player invincible for the 1.5 seconds the flash is shown.
        /// </summary>
        IEnumerator showScreenFlash()
        {
            PlayerCtrl.self.invincible = true;
            screenFlash.SetActiveRecursively(true);
            TweenPosition[] tweens = screenFlash.GetComponentsInChildren<TweenPosition>();
            foreach (TweenPosition tween in tweens)
            {
                // Resetting before enabling replays each tween from its start on every flash.
                tween.Reset();
                tween.enabled = true;
            }
            yield return new WaitForSeconds(1.5f);
            PlayerCtrl.self.invincible = false;
            screenFlash.SetActiveRecursively(false);
        }
        public GameObject screenFlash;



	
}
