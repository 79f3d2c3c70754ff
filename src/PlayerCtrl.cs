/*
 * Drives the runner character each frame. Update picks a falling path or a running path from the
 * game state and map mode. Each path builds a local moveDirection vector, converts it to world
 * space and passes it to the CharacterController. ReadGesture turns a press and release into one
 * pending m_gestureId, and applyJump, applyDown and applyTurn each clear it when they use it.
 * Trigger volumes set turn and death state, SetDie and Revive switch the player between dead and
 * normal, and SetStatusChange swaps map modes with their particles and camera. Init must run
 * before the Running state, because it caches tr, controller and sCtrl, which the per-frame code
 * reads.
 */
using UnityEngine;
using System.Collections;

public class PlayerCtrl : MonoBehaviour
{

    /// <summary>
    /// Screen position saved on press; ReadGesture measures the release position against it.
    /// </summary>
    private Vector2 touchBegin = Vector2.zero;
    private bool moveing;
    public DataManager data;
    public MapManager mapMgr;
    private float angleValue = 0.6f;
    /// <summary>
    /// Minimum drag in pixels for a release to count as a swipe; with 10, a 6-pixel drag becomes
    /// Gesture.click.
    /// </summary>
    private float length = 10f;
    public GameObject normal;
    /// <summary>
    /// One model per selectable character, indexed by MainUI.self.selectedId minus one; InitRole
    /// hides every model except the selected one.
    /// </summary>
    public GameObject[] Roles;
    public GameObject skateBrd;
    public BoxCollider boxCollider;
    public GameObject UI_Account;
    public GameObject UI_Playing;
    private Animation ani;
    private MapNode node;
    private MapNode nextNode;
    private SplineCtrl sCtrl;
    private float origYAccel;
    /// <summary>
    /// Both static fields point at the same instance once Start runs; other code here calls through
    /// self.
    /// </summary>
    public static PlayerCtrl getThis;
    public static PlayerCtrl self;
    public static bool isSlide;
    public static int reviveCount;
    public float pitchOffset = 0.1f;//6点钟音效音效变化for循环时增加的数值
    public float maxPitch = 2f;//6点钟音效for循环中音高的最大值
	public bool isPassCloud = false;
	private ModelControl modelControl;
	private Transform tr;
	private CharacterController controller;
    public GameObject swimParticle;
    public GameObject windParticle;
    public ParticleSystem[] magnetParticel;
    public GameObject[] maps;
    public GameObject parachute;
    public AudioClip[] coinTrigger;
    public int coinSoundNum ;
    private int curCoinSoundIndex = 0;//当前播放金币的音效类型
    private float preCoinTime = 0;//保存上一次获得金币的时间
    public float minPitch = 0.7f;//6点钟的改变音效时 刚开始的音高
    /// <summary>
    /// Sets the pitch to minPitch, so the first coin sound plays one pitchOffset above it.
    /// </summary>
    private void Start()
    {
        Application.targetFrameRate = 50;
        coinSoundNum = coinTrigger.Length;
        getThis = this;
        self = this;
        audio.pitch = minPitch;
    }

    /// <summary>
    /// InitRole must come first, because it assigns modelControl and ani, which the later steps
    /// use.
    /// </summary>
    public void Init()
    {
        InitRole();
        // playTime is the speed multiplier ramp: it starts at 1 here and NormalRun and NormalFall
        // raise it slowly toward MaxMultiSpeed.
        playTime = 1f;
        sCtrl = GetComponent<SplineCtrl>();
        // Clears the spline but leaves the spline component enabled, so the run starts free of any
        // spline.
        sCtrl.SetSC(null);
        sCtrl.enabled = true;
        node = mapMgr.GetCurMap().GetComponent<MapNode>();

        invincible = false;

        tr = transform;
        m_gestureId = Gesture.none;
        // -1 means no jump is requested; applyJump launches a jump only while this value is above
        // zero.
        doingJumpTime = -1;
        jumpTime = 0;
        doingJump = false;
        downLastTime = 0;

        reviveCount = 0;
        beforeTurn = false;
        useGravity = true;
        modelControl.canPlayRun = true;
        turnType = TurnType.none;
        m_playerState = PlayerState.normal;
        controller = GetComponent<CharacterController>();
        // Seeds the forward direction from the current facing; applyTurn later replaces it by a
        // 90-degree turned direction.
        SetForwardDirection(tr.forward);
        if (CurMapMode != MapMode.Swim)
        {
            swimParticle.SetActiveRecursively(false);
        }
        else
        {
            swimParticle.SetActiveRecursively(true);
        }
        ShowPlayer();
        DataManager.self.setPlayerNormalMaterial();
        modelControl.DisableRagdoll();

        // The idle pose is skipped when the current map theme is 1.
        if (MapManager.self.GetCurMapTheme() != 1)
            modelControl.playIdle();
    }

    /// <summary>
    /// The hiding loop runs before the zero fallback, so with selectedId 0 it compares against -1
    /// and hides every model; the SetActive call below then shows Roles[0] again.
    /// </summary>
    public void InitRole()
    {
        for (int i = 0; i < Roles.Length; i++)
        {
            if (i != MainUI.self.selectedId - 1)
            {
                Roles[i].SetActiveRecursively(false);
            }
        }
        Debug.LogWarning("MainUI.self.selectedId:" + MainUI.self.selectedId);
        if (MainUI.self.selectedId == 0)
        {
            MainUI.self.selectedId = 1;
        }
        // selectedId must lie in 1..Roles.Length, because this index and the maps and
        // magnetParticel lookups subtract one from it.
        normal = Roles[MainUI.self.selectedId - 1];
        NGUITools.SetActive(normal, true);
        ani = normal.animation;
        modelControl = normal.GetComponent<ModelControl>();
        ani.Play("Run");
    }

    /// <summary>
    /// Starts the sky drop. It resets distance, the fall progress read by getFlyHeight, and widens
    /// the controller radius to 1, which SetStatusChange puts back to 0.5 for other modes.
    /// RotatePlayer(90, 1) pitches the body 90 degrees about its right axis in a single frame.
    /// </summary>
    public void InitFly()
    {
        isFlyInSky = true;
        distance = 0;
        gameObject.GetComponent<CharacterController>().radius = 1f;
        SetStatusChange(MapMode.Fall);
        CameraFollow.self.SetCurAttribute(1);
        RotatePlayer(90f, 1f);
    }

    public void ShowFortuneMap()
    {
        // The fortune map is shown and hidden by scaling it between one and zero, not by
        // deactivating it.
        maps[MainUI.self.selectedId - 1].transform.localScale = Vector3.one;
    }

    public void HideFortuneMap()
    {
        maps[MainUI.self.selectedId - 1].transform.localScale = Vector3.zero;
    }
    
    void LateUpdate()
    {
    }
    /// <summary>
    /// 金币的事件
    /// </summary>
    public void PlayCoinTrigger()
    {
        // The pitch is raised before each play, and the first step that goes past maxPitch drops
        // it to minPitch. With the defaults, successive coins play at 0.8, 0.9 and so on up to
        // about 2, and the next coin plays at 0.7.
        if (PlayerData.self.musicOn)
        {
            // Only the first clip is ever played here; the variety comes from the pitch.
            AudioClip ac = coinTrigger[0];
            audio.pitch += pitchOffset;
            if (audio.pitch > maxPitch)
                audio.pitch = minPitch;
            audio.PlayOneShot(ac);
            // Stamps the coin time so UpdateCoinSound can tell when a coin streak has ended.
            preCoinTime = Time.time;
        }
    }
    /// <summary>
    /// 更新金币的音效  
    /// </summary>
    public void UpdateCoinSound()
    {
        // Called every frame from Update: a gap of more than 0.4 s without a coin resets the
        // pitch, so a new streak starts low.
        if (Time.time - preCoinTime > 0.4f)
        {
            curCoinSoundIndex = 0;
            audio.pitch = minPitch;
        }
    }

    void Update()
    {
        // Running routes to the fall or run physics. Guide only handles sliding and the lateral
        // shift, so the guide can wait for its prompted input.
        if (GameState.Running == GameMaster.gameState)
        {
            if (CurMapMode == MapMode.Fall)
            {
                NormalFall();
            }
            else
            {
                NormalRun();
            }
        }
        else if (GameState.Guide == GameMaster.gameState)
        {
            applyDown();
            if (CurMapMode != MapMode.Horizontal)
                applyShift();
        }
        UpdateCoinSound();//更新金币的音效
        // Gestures are read after movement, so a swipe recognised this frame is applied next
        // frame.
        ReadGesture();
    }

    /// <summary>
    /// Works on mouse-button press and release, which Unity also sends for a single touch. The
    /// larger axis of the drag decides the direction, and ties go vertical. For example, a release
    /// 30 px right and 5 px up has a magnitude of about 30.4, which is at least 10, and |x| &gt;
    /// |y|, so it gives Gesture.right.
    /// </summary>
    void ReadGesture()
    {
        if (Input.GetMouseButtonDown(0))
            touchBegin = Input.mousePosition;
        if (!Input.GetMouseButtonUp(0))
            return;
        // Input.mousePosition has y growing upward, so a positive y is an upward swipe.
        Vector2 move = (Vector2)Input.mousePosition - touchBegin;
        if (move.magnitude < length)
            SetGestureId(Gesture.click);
        else if (Mathf.Abs(move.x) > Mathf.Abs(move.y))
            SetGestureId(move.x > 0 ? Gesture.right : Gesture.left);
        else
            SetGestureId(move.y > 0 ? Gesture.up : Gesture.down);
    }

    public void setMoveing(bool b)
    {
        moveing = b;
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Follows naviSpline by a time parameter that advances by deltaTime * playTime *
    /// naviAcceleration. The forward direction is the step between consecutive spline points. The
    /// accumulated lateral shift and the jump height are added on top of the spline point.
    /// </summary>
    void NaviRun()
    {
        if (naviSpline != null)
        {
            naviTime += Time.deltaTime * playTime * naviAcceleration;
            playTime = 1f;
            playTime = Mathf.Clamp(playTime, 1f, 1.25f);
            print(naviTime);
            naviPos = naviSpline.getPointAtTime(naviTime);
            // The direction is only updated when the point moved, so LookRotation never gets a
            // zero vector from this step.
            if (naviPos != naviPrePos)
            {
                m_forwardDirection = naviPos - naviPrePos;
            }
            tr.position = naviPos;
        }
        m_targetRot = Quaternion.LookRotation(m_forwardDirection, Vector3.up);
        // The lerp factor is m_rotationSpeed * deltaTime: at 50 fps that is 15 * 0.02 = 0.3 of the
        // remaining angle per frame.
        tr.rotation = Quaternion.Lerp(tr.rotation, m_targetRot, m_rotationSpeed * Time.deltaTime);
        print("Horizontal:" + Input.GetAxis("Horizontal") + "Vertical:" + Input.GetAxis("Vertical"));
        // Each input is clamped to ±0.2, so each adds at most 0.2 * 70 = 14 units per second. The
        // total is then held within ±naviMaxShift.
        naviShift += Mathf.Clamp(Input.acceleration.x, -0.2f, 0.2f) * m_shiftSpeed * Time.deltaTime;
        naviShift += Mathf.Clamp(Input.GetAxis("Horizontal"), -0.2f, 0.2f) * m_shiftSpeed * Time.deltaTime;
        naviShift = Mathf.Clamp(naviShift, -naviMaxShift, naviMaxShift);

        tr.position = tr.position + tr.right * naviShift;

        ApplyNaviJump();

        tr.position = tr.position + tr.up * naviJumpHeight;
        naviPrePos = naviPos;
        naviLookPoint = naviPos;
    }

    /// <summary>
    /// The height follows h = jumpSpeed*t + 0.5*g*t². With 12 and -25 it peaks at t = 0.48 s at
    /// 2.88 units and returns to 0 at t = 0.96 s, where the jump ends.
    /// </summary>
    void ApplyNaviJump()
    {
        if (m_gestureId == Gesture.up && !doingJump && naviCanJump)
        {
            doingJump = true;
            jumpTime = 0;
            // -1 cancels any slide still running, so applyAnimation stops holding the slide.
            downLastTime = -1f;
            ActionJump(0);
        }
        if (doingJump)
        {
            jumpTime += Time.deltaTime;
            naviJumpHeight = jumpSpeed * jumpTime + 0.5f * jumpGravity * Mathf.Pow(jumpTime, 2);
        }
        if (naviJumpHeight <= 0 || !naviCanJump)
        {
            naviJumpHeight = 0;
            doingJump = false;
        }
    }

    /// <summary>
    /// Needs naviSpline set; it rewinds the spline time to the start and records that start point
    /// as the previous position.
    /// </summary>
    void NaviReset()
    {
        playTime = 0;
        naviTime = 0;

        naviAcceleration = 0.2f;

        naviPrePos = naviSpline.getPointAtTime(naviTime);
    }

    /// <summary>
    /// distance grows per frame, not per second: 20 * 1 * 1.5 = 30 units a frame at the start. It
    /// is compared with height for the fly readouts.
    /// </summary>
    void NormalFall()
    {
        distance += m_moveSpeed * playTime * 1.5f;
        moveDirection.z = m_moveSpeed * getMultiSpeed();
        moveDirection.y = Mathf.Clamp(m_moveSpeed - slowdownTime * m_moveSpeed, 0f, m_moveSpeed * 0.1f);

        // In Fall mode applyShift assigns both moveDirection.x and moveDirection.y from tilt and
        // axes, after the values set above.
        applyShift();
        modelControl.playFall();
        // The ramp is 0.001 per second here, so playTime needs 500 s to climb from 1 to the
        // default cap of 1.5.
        playTime += Time.deltaTime * 0.001f;
        playTime = Mathf.Clamp(playTime, 1f, MaxMultiSpeed);

        slowdownTime += Time.deltaTime;

        motion = tr.TransformDirection(moveDirection) * Time.deltaTime;

        // The model's lean is smoothed toward the steering input: pitch from y clamped to -10..2
        // and negated, yaw from x clamped to ±5 degrees.
        flyShift_X = Mathf.Lerp(flyShift_X, moveDirection.x, Time.deltaTime);
        flyShift_Y = Mathf.Lerp(flyShift_Y, moveDirection.y, Time.deltaTime);
        normal.transform.localRotation = Quaternion.Euler(-Mathf.Clamp(flyShift_Y, -10f, 2f), Mathf.Clamp(flyShift_X, -5f, 5f), 0f);

        if (canRun)
        {
            // calcMotion runs before Move, so it measures the displacement of the previous frame.
            calcMotion();
            controller.Move(motion);
        }
    }

    /// <summary>
    /// Builds moveDirection in local space: z is forward speed, y comes from jump or gravity, x
    /// from tilt. It then scales the vector by deltaTime into world space and moves the controller.
    /// A side collision records which wall is touching, so the next applyShift limits pushing into
    /// it.
    /// </summary>
    void NormalRun()
    {
        moveDirection.z = m_moveSpeed * getMultiSpeed();
        // The ramp is 0.002 per second, so playTime reaches 1.5 from 1 after 250 s of running.
        playTime += Time.deltaTime * 0.002f;
        playTime = Mathf.Clamp(playTime, 1f, MaxMultiSpeed);
        // A grounded frame ends any jump and zeroes vertical speed. applyJump below can then arm
        // and launch a new jump in the same frame.
        if (controller.isGrounded)
        {
            doingJump = false;
            doingJumpTime = 0;
            normalLookHeight = m_headTransform.position.y;
            moveDirection.y = 0;
        }
        applyTurn();//应用转弯

        if (CurMapMode == MapMode.Normal || CurMapMode == MapMode.Horizontal)
        {
            applyJump();
        }
        if (CurMapMode == MapMode.Swim)
        {
            applyGravity();
        }
        if (CurMapMode != MapMode.Horizontal)
            applyShift();

        applyDown();
        applyAnimation();

        motion = tr.TransformDirection(moveDirection) * Time.deltaTime;
        if (canRun)
        {
            calcMotion();
            CollisionFlags flags = controller.Move(motion);
            // leanWall is reset on every move, so it only reflects contact from the latest Move.
            leanWall = LeanWall.none;
            if ((flags & CollisionFlags.Sides) != 0)
            {
                // The wall side is inferred from the push direction: moving right (x > 0) into a
                // side contact means the wall is on the right.
                leanWall = moveDirection.x > 0 ? LeanWall.right : LeanWall.left;
            }
        }
    }

    /// <summary>
    /// Only the Swim mode uses this. With -25, vertical speed drops by 0.5 per frame at 50 fps
    /// while airborne.
    /// </summary>
    void applyGravity()
    {
        if (controller.isGrounded == false)
        {
            moveDirection.y += jumpGravity * Time.deltaTime;
        }
    }

    /// <summary>
    /// Outside Fall, tilt gives up to ±1 * 0.6 * 70 = ±42 and the keyboard axis up to ±0.2 * 70 *
    /// 1.2 = ±16.8; SwimFlip reverses both signs. In Fall, x is limited to ±9.8 from tilt plus ±14
    /// from keys, and y comes from the accelerometer x offset by 0.3 plus the vertical axis
    /// (-35..70).
    /// </summary>
    void applyShift()
    {
        if (CurMapMode != MapMode.Fall)
        {
            if (CurMapMode == MapMode.SwimFlip)
                moveDirection.x = Mathf.Clamp(Input.acceleration.y, -1f, 1f) * 0.6f * m_shiftSpeed;
            else
                moveDirection.x = Mathf.Clamp(-Input.acceleration.y, -1f, 1f) * 0.6f * m_shiftSpeed;
            if (CurMapMode == MapMode.SwimFlip)
                moveDirection.x -= Mathf.Clamp(Input.GetAxis("Horizontal"), -0.2f, 0.2f) * m_shiftSpeed * 1.2f;
            else
                moveDirection.x += Mathf.Clamp(Input.GetAxis("Horizontal"), -0.2f, 0.2f) * m_shiftSpeed * 1.2f;
        }
        else if (CurMapMode == MapMode.Fall)
        {
            moveDirection.x = Mathf.Clamp(-Input.acceleration.y, -0.2f, 0.2f) * 0.7f * m_shiftSpeed;
            moveDirection.x += Mathf.Clamp(Input.GetAxis("Horizontal"), -0.2f, 0.2f) * m_shiftSpeed;
            moveDirection.y = Mathf.Clamp(Input.acceleration.x + 0.3f, -0.2f, 0.2f) * 0.7f * m_shiftSpeed;
            moveDirection.y += Mathf.Clamp(Input.GetAxis("Vertical"), -0.5f, 1f) * m_shiftSpeed;
        }

        // The first lateral move faster than 1 unit/s on theme 1 while the fly guide shows hides
        // the guide after 2 s.
        if (MapManager.self.GetCurMapTheme() == 1 && UI.self.showFlyGuide && Mathf.Abs(moveDirection.x) > 1f)
        {
            UI.self.showFlyGuide = false;
            StartCoroutine("HideFlyGuide");
        }
        if (GameState.Guide == GameMaster.gameState && GuideUI.self.guideId == 5)
        {
            // Both conditions are leftward inputs: a positive acceleration.y gives a negative x
            // above.
            if (Input.GetAxis("Horizontal") < -0.5f || Input.acceleration.y > 0.5f)
            {
                ContinueGuideGame();
            }
        }

        // Against a left wall, x may not drop below -0.5. Against a right wall, any rightward push
        // becomes 0.5: for example x = 30 becomes 0.5, while x = -20 stays.
        if (CurMapMode != MapMode.Fall)
        {
            if (leanWall == LeanWall.left)
            {
                moveDirection.x = Mathf.Clamp(moveDirection.x, -0.5f, m_shiftSpeed);
            }
            else if (leanWall == LeanWall.right)
            {
                moveDirection.x = moveDirection.x > 0 ? 0.5f : moveDirection.x;
            }
        }
    }
    /// <summary>
    /// Waits 2 s, then clears the fly-guide flag and hides the guide UI.
    /// </summary>
    IEnumerator HideFlyGuide()
    {
        yield return new WaitForSeconds(2f);
        Debug.LogWarning("HideFlyGuide");
        DataManager.self.isFlyGuide = false;
        UI.self.ActiveGuideUI(false);
    }
    /// <summary>
    /// Treats moveDirection.y as a velocity. It is set to jumpSpeed on launch and then to jumpSpeed
    /// + g*t, so with 12 and -25 it crosses zero at t = 0.48 s.
    /// </summary>
    void applyJump()
    {
        if (m_gestureId == Gesture.up)
        {
            // Up or down gestures during the first 0.8 s of a jump are thrown away, so a swipe
            // mid-air is not queued.
            if (doingJump)
            {
                if (jumpTime < 0.8f)
                {
                    m_gestureId = Gesture.none;
                }
            }
            else
            {
                print("doing jump m_gestureId = Gesture.up");
                // Arms a 0.1 s jump request. The launch needs a grounded frame while the request
                // is still above zero.
                doingJumpTime = 0.1f;
            }
        }

        // A down swipe in the first 0.8 s of a jump is dropped; after that it stays pending for
        // applyDown.
        if (m_gestureId == Gesture.down && jumpTime < 0.8f && doingJump)
        {
            m_gestureId = Gesture.none;
        }

        if (controller.isGrounded && doingJumpTime > 0)
        {
            moveDirection.y = jumpSpeed;
            m_gestureId = Gesture.none;
            print("set m_gestureId Gesture.none");
            doingJumpTime = -1;
            jumpTime = 0;
            modelControl.StopJump();
            modelControl.JumpSound();
            doingJump = true;
            // -1 cancels any slide timer so the jump animation wins in applyAnimation.
            downLastTime = -1f;
        }

        // Counts the request window down each frame.
        if (doingJumpTime > 0)
        {
            doingJumpTime -= Time.deltaTime;
        }

        if (doingJump)
        {
            Debug.Log("doingJump");

            jumpTime += Time.deltaTime;
            moveDirection.y = jumpSpeed + jumpGravity * jumpTime;
        }
        else if (controller.isGrounded == false && useGravity == true)
        {
            Debug.Log("userGravity");
            moveDirection.y += jumpGravity * Time.deltaTime;
        }
        else
        {
            moveDirection.y = 0;
        }
    }

    /// <summary>
    /// Writes the pending gesture directly, so it skips SetGestureId's dead and pause check and its
    /// guide handling.
    /// </summary>
    public void forceDoJump()
    {
        m_gestureId = Gesture.up;
    }

    public void forceDoSlide()
    {
        m_gestureId = Gesture.down;
    }

    /// <summary>
    /// A down gesture starts a 0.8 s slide only when no slide is running; a repeat swipe during a
    /// slide is consumed with no effect. applyAnimation counts the timer down and IsSlide reads it.
    /// </summary>
    void applyDown()
    {
        if (m_gestureId == Gesture.down)
        {
            if (downLastTime <= 0)
            {
                Debug.Log("downLastTime:" + downLastTime);
                m_gestureId = Gesture.none;
                downLastTime = 0.8f;
                modelControl.playSlide();
            }
            else
            {
                Debug.Log("downLastTime:" + downLastTime);
                m_gestureId = Gesture.none;
            }
        }
    }

    /// <summary>
    /// A swipe arms turnDirection for 1 s; while beforeTurn is set, that timer is frozen and the
    /// request stays armed. The turn runs once a trigger set turnType and its transform is no more
    /// than 10 units ahead along the forward direction. With acceleration on, the trigger type
    /// picks the side, and a both-way junction goes right.
    /// </summary>
    void applyTurn()
    {
        if (m_gestureId == Gesture.left)
        {
            m_gestureId = Gesture.none;
            turnDirection = -1;
            turnDelayTime = 1f;
        }
        else if (m_gestureId == Gesture.right)
        {
            m_gestureId = Gesture.none;
            turnDirection = 1;
            turnDelayTime = 1f;
        }

        if (!beforeTurn)
        {
            if (turnDelayTime > 0f)
            {
                turnDelayTime -= Time.deltaTime;
            }
            else
            {
                turnDirection = 0;
            }
        }

        if (turnDirection != 0 || data.isAccel)
        {
            if (turnType != TurnType.none)
            {
                // While the turn point is still more than 10 units ahead, the method returns and
                // keeps the armed direction for a later frame.
                if (Vector3.Dot((turnTrans.position - tr.position), m_forwardDirection) > 10f)
                {
                    return;
                }

                if (data.isAccel)
                {
                    if (turnType == TurnType.left)
                        turnDirection = -1;
                    else
                        turnDirection = 1;
                }

                // tr.right is read before the rotation, so the new forward is the current right or
                // left side.
                SetForwardDirection(tr.right * turnDirection);
                tr.Rotate(new Vector3(0, 90 * turnDirection, 0));

                if (turnType == TurnType.both)
                {
                    // At a both-way junction the map manager is told the branch: 1 for a left
                    // turn, 2 for a right turn.
                    if (turnDirection == -1)
                    {
                        mapMgr.Turn(1);
                    }
                    else if (turnDirection == 1)
                    {
                        mapMgr.Turn(2);
                    }
                }
                turnDirection = 0;
                beforeTurn = false;
                turnType = TurnType.none;
            }
        }
    }

    /// <summary>
    /// Clears doingTurn after a 0.02 s delay.
    /// </summary>
    IEnumerator ChangeTurnState()
    {
        yield return new WaitForSeconds(0.02f);
        doingTurn = false;
    }

    /// <summary>
    /// Priority order: Coast, then Swim, then an active slide, then a jump, then the pre-turn lean,
    /// then running. The slide timer keeps counting in Coast and Swim modes. While it is above
    /// zero, no other clip is requested, so the slide animation plays out.
    /// </summary>
    void applyAnimation()
    {
        if (CurMapMode == MapMode.Coast)
        {
            modelControl.playCoast();
            downLastTime -= Time.deltaTime;
        }
        else if (CurMapMode == MapMode.Swim || CurMapMode == MapMode.SwimFlip)
        {
            modelControl.playSwim();
            downLastTime -= Time.deltaTime;
        }
        else if (downLastTime > 0)
        {
            downLastTime -= Time.deltaTime;
        }
        else if (doingJump)
        {
            modelControl.playJump();
        }
        else if (beforeTurn)
        {
            if (turnDirection == -1)
            {
                modelControl.playTurnLeft();
            }
            else if (turnDirection == 1)
            {
                modelControl.playTurnRight();
            }
        }
        else
        {
            modelControl.playRun();
        }
    }

    public bool IsPassCloud
    {
        get { return isPassCloud; }
        set { isPassCloud = value; }
    }
    /// <summary>
    /// True while the slide timer runs; OnTriggerEnter uses it so sliding passes DeadDown
    /// obstacles.
    /// </summary>
    public bool IsSlide()
    {
        if (downLastTime > 0)
        {
            return true;
        }
        return false;
    }

    public void SetGestureId(Gesture _gesture)
    {
        // Input is ignored while the player is dead or paused.
        if (m_playerState == PlayerState.dead || m_playerState == PlayerState.pause)
        {
            return;
        }
        m_gestureId = _gesture;
        if (GameState.Guide == GameMaster.gameState)
        {
            // Guide steps 1 to 4 resume running on up, down, left and right. The gesture stays
            // stored, so it is also applied once running starts again.
            switch (GuideUI.self.guideId)
            {
                case 1:
                    if (m_gestureId == Gesture.up)
                    {
                        ContinueGuideGame();
                    }
                    break;
                case 2:
                    if (m_gestureId == Gesture.down)
                    {
                        ContinueGuideGame();
                    }
                    break;
                case 3:
                    if (m_gestureId == Gesture.left)
                    {
                        ContinueGuideGame();
                    }
                    break;
                case 4:
                    if (m_gestureId == Gesture.right)
                    {
                        ContinueGuideGame();
                    }
                    break;
            }
        }
    }

    void ContinueGuideGame()
    {
        GameMaster.SetState(GameState.Running);
        GuideUI.self.HideGesture();
    }

    /// <summary>
    /// Casts rays down from two points at the top of the capsule, radius * 1.001 to either side;
    /// leftPos lies on the transform's +right side. It returns the slope across them in degrees.
    /// For example, heights 1.0 and 1.2 with radius 0.5 give atan2(0.2, 1.001), about 11.3 degrees.
    /// </summary>
    float AdjustRotation()
    {
        if (data.status != PlayerStatus.Run)
        {
            return 0f;
        }
        CapsuleCollider cap = GetComponent<CapsuleCollider>();
        float distance = cap.radius * 1.001f;
        float height = cap.height;
        Quaternion rotation = transform.rotation;
        Vector3 vUpper = transform.position + new Vector3(0, height, 0f);
        Vector3 leftPos = rotation * Vector3.right * distance + vUpper;
        Vector3 rightPos = rotation * Vector3.right * (-distance) + vUpper;

        float leftHeight = GetHeight(leftPos);
        float rightHeight = GetHeight(rightPos);
        return Mathf.Atan2(rightHeight - leftHeight, 2 * distance) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Returns the drop from v to the first collider within 15 units below, or 0 when nothing is
    /// hit.
    /// </summary>
    float GetHeight(Vector3 v)
    {
        Ray ray = new Ray(v, Vector3.down);
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(ray, out hit, 15f))
        {
            return v.y - hit.point.y;
        }
        return 0;
    }
    
    public void SetForwardDirection(Vector3 forward)
    {
        m_forwardDirection = forward;
    }
    
    /// <summary>
    /// On a non-T road it returns the map's first SplineController. On a T road it returns the one
    /// whose id matches, or null when none matches.
    /// </summary>
    public SplineController GetCurSC(int id = 1)
    {
        if (node.turnType != TurnMode.TRoad)
            return mapMgr.GetCurMap().GetComponent<SplineController>();

        SplineController[] scs = mapMgr.GetCurMap().GetComponents<SplineController>();

        foreach (SplineController sc in scs)
        {
            if (sc.id == id)
                return sc;
        }

        return null;
    }
    
    public SplineController GetNextSC()
    {
        return mapMgr.GetNextMap().GetComponent<SplineController>();
    }
    
    public bool isCanJump()
    {
        if (data.status != PlayerStatus.Glide
            && data.status != PlayerStatus.Fall
            && data.status != PlayerStatus.Coast
            && data.isGrounded == true)
            return true;
        return false;
    }
    
    public bool isCanSlide()
    {
        if (data.status != PlayerStatus.Glide
            && data.status != PlayerStatus.Fall
            && data.status != PlayerStatus.Jump
            && data.status != PlayerStatus.Coast)
            return true;
        return false;
    }
    
    /// <summary>
    /// Sets the standing box (center 0.8, height 1.58), the same shape StartJump restores.
    /// data.time stamps the action, so OnCollisionEnter ignores landings for 0.8 s.
    /// </summary>
    void ActionJump(int mode)
    {
        boxCollider.center = new Vector3(0f, 0.8f, 0f);
        boxCollider.size = new Vector3(0.48f, 1.58f, 0.6f);
        data.isGrounded = false;
        data.status = PlayerStatus.Jump;
        if (mode == 0)//running
        {
            if (!data.isSkate)
            {
                ani["Jump"].speed = 0.8f;
                ani.Play("Jump");
            }
            else
            {
                // The integer Random.Range excludes the upper bound, so r is 1, 2 or 3 with equal
                // chance.
                int r = Random.Range(1, 4);
                if (r == 1)
                {
                    ani["Jump"].speed = 1.05f;
                    ani.Play("Jump");
                }
                else if (r == 2)
                {
                    ani["Jump2"].speed = 1.12f;
                    ani.Play("Jump2");
                }
                else if (r == 3)
                {
                    ani["Jump3"].speed = 1.15f;
                    ani.Play("Jump3");
                }
            }
        }
        else if (mode == 1)
        {
            ani.Rewind("Jump");
            ani.Play("Jump");
        }

        data.time = Time.time;
        StartCoroutine(StartJump());
    }

    /// <summary>
    /// Shrinks the box to half a unit high and 1.6 deep for the slide; StartSlide restores the
    /// standing shape once the clip ends.
    /// </summary>
    void ActionSlide()
    {
        data.status = PlayerStatus.Slide;
        data.time = Time.time;
        if (!data.isSkate)
        {
            ani.Play("Slide");
        }
        else
        {
            ani.Play("Slide");
        }
        boxCollider.center = new Vector3(0f, 0.25f, 0f);
        boxCollider.size = new Vector3(0.48f, 0.5f, 1.6f);
        StartCoroutine(StartSlide());
    }
    
    /// <summary>
    /// Attaches the spline, finds the nearest percent on it, and records the player's sideways and
    /// vertical offset from that point. smoothMove2Spline then eases those offsets to zero.
    /// </summary>
    public void ActionTurn(int id)
    {
        SplineController sc = GetCurSC(id);

        sc.Setup();

        sCtrl.enabled = true;
        sCtrl.SetSC(sc);
        if (node.turnType == TurnMode.TRoad)
        {
            print("ActionTurn");
            mapMgr.Turn(id);
        }

        data.isLTurnAbled = false;
        data.isRTurnAbled = false;

        float times = GetClosest();

        sCtrl.SetPercent(times);

        Vector3 p1 = sc.getPoint(times);
        Vector3 v1 = p1 - transform.position;
        Vector3 v2 = transform.rotation * Vector3.forward;
        v1.y = 0;
        float radians = Vector3.Angle(v1, v2) * Mathf.Deg2Rad;

        // The sign comes from the 2D cross term of forward v2 and the vector v1 to the spline
        // point. |v1| * sin(angle) is the sideways distance. For example, forward (0,0,1) with v1
        // = (3,0,4) gives 5 * 0.6 = 3, and the term is -3, so xOffset is -3.
        if (v2.x * v1.z - v1.x * v2.z > 0)
            data.xOffset = v1.magnitude * Mathf.Sin(radians);
        else
            data.xOffset = -v1.magnitude * Mathf.Sin(radians);
        data.yOffset = (transform.position - p1).y;
        data.time = Time.time;

        StartCoroutine(smoothMove2Spline());
        StartCoroutine(StartTurn());
    }
    
    /// <summary>
    /// Steps forward from the current percent in 0.01 increments until the distance stops
    /// shrinking, then returns the last improving step. For example, distances 5, 3, 4 at t,
    /// t+0.01, t+0.02 return t+0.01. It only searches forward and stops at the first local minimum.
    /// </summary>
    float GetClosest()
    {
        float time = sCtrl.GetPercent();
        Vector3 tarPos = sCtrl.GetPoint(time);
        float shortestLen;

        do
        {
            shortestLen = Vector3.Distance(transform.position, tarPos);
            time += 0.01f;
            tarPos = sCtrl.GetPoint(time);
        }
        while (Vector3.Distance(transform.position, tarPos) < shortestLen);

        return time - 0.01f;
    }
    
    /// <summary>
    /// Enables accelerometer rotation on the spline for 2 s after a turn.
    /// </summary>
    IEnumerator StartTurn()
    {
        sCtrl.SetAccelRotate(true);

        yield return new WaitForSeconds(2f);

        sCtrl.SetAccelRotate(false);
    }
    
    /// <summary>
    /// Polls every frame until the Slide clip stops. It returns to Run only if the status is still
    /// Slide, so a newer action is not overwritten. The standing collider is restored either way.
    /// </summary>
    IEnumerator StartSlide()
    {
        while (ani.IsPlaying("Slide"))
        {
            yield return 1;
        }
        if (data.status == PlayerStatus.Slide)
        {
            data.status = PlayerStatus.Run;
            ani.Play("Run");
        }

        boxCollider.center = new Vector3(0, 0.8f, 0);
        boxCollider.size = new Vector3(0.48f, 1.58f, 0.6f);
    }
    
    /// <summary>
    /// Same pattern as StartSlide; skaters wait on all three jump clips, matching the random choice
    /// in ActionJump.
    /// </summary>
    IEnumerator StartJump()
    {
        if (!data.isSkate)
        {
            while (ani.IsPlaying("Jump"))
            {
                yield return 1;
            }
        }
        else
        {
            while (ani.IsPlaying("Jump") || ani.IsPlaying("Jump2") || ani.IsPlaying("Jump3"))
            {
                yield return 1;
            }
        }
        if (data.status == PlayerStatus.Jump)
        {
            data.status = PlayerStatus.Run;
            ani["Run"].speed = 1.5f;
            ani.Play("Run");
        }

        boxCollider.center = new Vector3(0, 0.8f, 0);
        boxCollider.size = new Vector3(0.48f, 1.58f, 0.6f);
    }

    /// <summary>
    /// Waits until the Fall clip ends or the status changes, and switches to the loop only if the
    /// player is still falling.
    /// </summary>
    IEnumerator StartFall()
    {
        while (ani.IsPlaying("Fall") && data.status == PlayerStatus.Fall)
        {
            yield return 1;
        }
        
        if (data.status == PlayerStatus.Fall)
        {
            ani.CrossFade("FallLoop");
        }
    }

    IEnumerator StartCoast()
    {
        // Non-skaters play Slide2 and switch to Slide2Loop only when the status is Coast after the
        // wait; skaters just yield one frame.
        if (!data.isSkate)
        {
            ani.Play("Slide2");

            while (ani.IsPlaying("Coast") && data.status == PlayerStatus.Fall)
            {
                yield return 1;
            }
            if (data.status == PlayerStatus.Coast)
            {
                ani.CrossFade("Slide2Loop");
            }
        }
        else
        {
            yield return 1;
        }
    }
    
    /// <summary>
    /// Starts PrepareForRoll in parallel, so the ground check runs while JumpDown plays.
    /// </summary>
    IEnumerator StartJumpDown()
    {
        StartCoroutine(PrepareForRoll());
        if (!data.isSkate)
        {
            ani.Play("JumpDown");
            yield return 1;
        }
        else
        {
            yield return 1;
        }
    }

    /// <summary>
    /// After a 0.5 s grace period, it casts 2 units down each frame until ground is found. On a hit
    /// it sets Run, waits 0.5 s, then switches the map mode to Normal.
    /// </summary>
    IEnumerator PrepareForRoll()
    {
        yield return new WaitForSeconds(0.5f);        
        while (true)
        {
            Ray ray = new Ray(transform.position, Vector3.down);
            RaycastHit hit = new RaycastHit();
            
            if (Physics.Raycast(ray, out hit, 2f))
            {
                if (!data.isSkate)
                {
                    ani.Play("Roll");
                }
                rigidbody.useGravity = true;
                data.status = PlayerStatus.Run;
                yield return new WaitForSeconds(0.5f);
                SetStatusChange(MapMode.Normal);
                break;
            }
            yield return 1;
        }
    }
    
    /// <summary>
    /// Fraction of the fall height left: 1 when distance is 0, 0 when distance equals height,
    /// negative beyond.
    /// </summary>
    public float getFlyHeightPercent()
    {
        return (height - distance) / height;
    }

    public string getFlyHeight()
    {
        // Truncates to whole units, so 12.7 left shows as "12"; at zero or below it returns an
        // empty string.
        if ((height - distance) > 0)
            return ((int)(height - distance)).ToString();
        return string.Empty;
    }
    
    /// <summary>
    /// Needs sCtrl to hold a spline, since GetSC() is dereferenced. Gravity is turned on only when
    /// the next map is not a spline map.
    /// </summary>
    public void SetSplineEnd()
    {
        nextNode = mapMgr.GetNextMap().GetComponent<MapNode>();
        if (!nextNode.isSpline)
        {
            rigidbody.useGravity = true;
        }
        sCtrl.GetSC().Setup(false);
        sCtrl.SetSC(null);

        sCtrl.enabled = false;

        print("SetSplineEnd");
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
    }
    
    /// <summary>
    /// Only advances the map manager to its next map.
    /// </summary>
    public void SetSplineStart(Transform tar)
    {
        mapMgr.ChangeMap();
    }
    
    /// <summary>
    /// With acceleration on, it returns 2 once TimeAccel passes 2, else the larger of playTime and
    /// TimeAccel: TimeAccel 1.2 with playTime 1.3 gives 1.3. Horizontal mode maps playTime 1 to
    /// about 0.883 and 1.5 to 0.925.
    /// </summary>
    public float getMultiSpeed()
    {
        if (data.isAccel)
        {
            if (data.TimeAccel > 2f)
            {
                return 2f;
            }
            return Mathf.Max(playTime, data.TimeAccel);
        }
        if (MapMode.Coast == CurMapMode)
        {
            return playTime;
        }
        if (MapMode.Fall == CurMapMode)
        {
            return playTime * 1.2f;
        }
        if (MapMode.Swim == CurMapMode || MapMode.SwimFlip == CurMapMode)
        {
            return playTime * 0.8f;
        }
        if (MapMode.Horizontal == CurMapMode)
        {
            return 0.8f + playTime / 12f;
        }
        return playTime;
    }

    /// <summary>
    /// Without acceleration, it drops spline control and freezes rigidbody rotation. With
    /// acceleration, it turns automatically: both sides open picks 1 or 2 at random (Range(1,3)
    /// excludes 3), only left gives 1, and any other case gives 2.
    /// </summary>
    public void SetMustTurn()
    {
        Debug.LogWarning("set must turn");
        if (!data.isAccel)
        {
            sCtrl.enabled = false;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        }
        else
        {
            if (data.isRTurnAbled && data.isLTurnAbled)
            {
                ActionTurn(Random.Range(1,3));
            }
            else if (data.isLTurnAbled)
            {
                ActionTurn(1);
            }
            else
            {
                ActionTurn(2);
            }
        }
    }

    public enum LeanWall
    {
        none,
        left,
        right
    }

    /// <summary>
    /// SetGestureId ignores input when this is dead or pause, and calcMotion only runs when it is
    /// normal.
    /// </summary>
    private PlayerState m_playerState;
    public MapMode mapMode;
    private MapMode preMapMode;
    public bool invincible;
    /// <summary>
    /// When false, movement is still computed but Move is never called.
    /// </summary>
    bool canRun = true;

    public MapMode CurMapMode
    {
        get { return mapMode; }
        set
        {
            mapMode = value;
        }
    }
    
    /// <summary>
    /// Every mode except Fall puts the radius back to 0.5 and hides the wind particles, and modes
    /// other than Swim and SwimFlip hide the swim particles. The previous mode is kept for the Swim
    /// branch.
    /// </summary>
    public void SetStatusChange(MapMode mode)
    {
        print("set status change mode:" + mode);
        if (mode != MapMode.Fall)
        {
            gameObject.GetComponent<CharacterController>().radius = 0.5f;
            windParticle.SetActiveRecursively(false);
        }
        if (mode != MapMode.Swim && mode != MapMode.SwimFlip)
        {
            swimParticle.SetActiveRecursively(false);
        }
        preMapMode = CurMapMode;
        CurMapMode = mode;

        if (mode == MapMode.Glide)
        {
        }
        else if (mode == MapMode.Fall)
        {
            windParticle.SetActiveRecursively(true);
            CameraFollow.self.startFall();
            CameraFollow.self.setFallTarget(transform);
        }
        else 
        if (mode == MapMode.Coast)
        {

        }
        else
        {
            if (mode == MapMode.Normal)
            {
                ModelControl.self.canPlayRun = true;
                swimParticle.SetActiveRecursively(false);
                windParticle.SetActiveRecursively(false);
                normal.transform.localRotation = Quaternion.identity;
                // Cross(right, up) is the horizontal forward with the current yaw kept, so this
                // removes pitch such as the 90 degrees from InitFly.
                transform.rotation = Quaternion.LookRotation(Vector3.Cross(transform.right, Vector3.up));
            }
            else
            {
                if (CurMapMode == MapMode.Swim)
                {
                    swimParticle.SetActiveRecursively(true);
                    // Entering Swim from SwimFlip adds three map pieces with AddMapToScene(1, 1);
                    // any other entry plays the dive animation.
                    if (preMapMode != MapMode.SwimFlip)
                    {
                        modelControl.playJumpIntoWater();
                    }
                    else
                    {
                        MapManager.self.AddMapToScene(1, 1);
                        MapManager.self.AddMapToScene(1, 1);
                        MapManager.self.AddMapToScene(1, 1);
                    }
                }
                else if (CurMapMode == MapMode.Horizontal)
                {
                    DataManager.self.DisableAccel();
                }
                else if (CurMapMode == MapMode.SwimFlip)
                {
                    DataManager.self.DisableAccel();
                }
            }
        }
    }

    /// <summary>
    /// Forward progress under 0.1 units on three consecutive measured frames kills the player,
    /// which catches being stuck against geometry. Score adds RoundToInt(multiplier / 0.5): 1 gives
    /// 2, 1.3 gives 3, and 1.25 gives 2.5, which rounds to even as 2.
    /// </summary>
    void calcMotion()
    {
        if (m_playerState != PlayerState.normal)
        {
            return;
        }
        // preLocation is refreshed only on frames that reach this point.
        Vector3 moved = tr.position - preLocation;
        preLocation = tr.position;
        float resultZ = Vector3.Dot(tr.forward, moved);
        if (resultZ < 0.1f)
        {
            cantMoveCount++;
            if (cantMoveCount >= 3)
            {
                print("cantMoveCount >= 3");
                SetDie();
                cantMoveCount = 0;
            }
        }
        else
        {
            cantMoveCount = 0;
            data.Distance += Mathf.RoundToInt(Time.deltaTime * data.speed * getMultiSpeed());
            data.Score += Mathf.RoundToInt(getMultiSpeed() / 0.5f);
        }
    }
    
    void OnCollisionEnter(Collision other)
    {
        // Landing on Terrain resets to Run only 0.8 s after the last action stamp and outside
        // slide, coast, die and fall. This keeps the first contacts of a jump from ending it.
        if (other.gameObject.tag == "Terrain" && Time.time > data.time + 0.8f && data.status != PlayerStatus.Slide
            && data.status != PlayerStatus.Coast && data.status != PlayerStatus.Die && data.status != PlayerStatus.Fall)
        {
            data.status = PlayerStatus.Run;
            data.isGrounded = true;
            data.yOffset = 0;
            ani.Play("Run");

            data.time = Time.time;
        }
    }

    /// <summary>
    /// Called once per frame for every collider that is touching rigidbody
    /// </summary>
    /// <param name="other">Other.</param>
    void OnCollisionStay(Collision other)
    {
        // Uses the same 0.8 s delay as OnCollisionEnter before marking the player grounded.
        if (other.gameObject.tag == "Terrain" && Time.time > data.time + 0.8f)
        {
            data.isGrounded = true;
        }
    }

    /// <summary>
    /// Shows the normal model, hides the skateboard, and recaches the animation and ModelControl
    /// from the model.
    /// </summary>
    public void SetPlayerAni()
    {
        NGUITools.SetActive(normal, true);
        NGUITools.SetActive(skateBrd, false);
        ani = normal.animation;
        modelControl = normal.GetComponent<ModelControl>();
        ani.Play("Run");
    }
    
    IEnumerator smoothMove2Spline(int frames = 1)
    {
        // The vertical offset restarts from the current ground drop, replacing the value
        // ActionTurn computed.
        data.yOffset = GetHeight(transform.position);
        // Runs for about 25 steps with a growing lerp factor: i = 0 changes nothing, and the final
        // step near 1 brings both offsets to about zero.
        for (float i = 0; i <= 1f; i += 0.04f)
        {
            data.xOffset = Mathf.Lerp(data.xOffset, 0, i);
            data.yOffset = Mathf.Lerp(data.yOffset, 0, i);
            yield return frames;
        }
    }
//    smooth the player's position to the new location(usually the position of a specific point of a specific SplineController)
    public IEnumerator smoothMove(Vector3 v)
    {
        // Spline following is switched off for the move. Only x and z are lerped, over about 25
        // frames, and y is left to the other motion code.
        sCtrl.enabled = false;
        int steps = 25;
        Vector3 oldPos = transform.position;
        Vector3 target = Vector3.zero;

        for (float i = 0; i <= 1f; i += 1f / steps)
        {
			target = Vector3.Lerp(oldPos, v, i);
			transform.position = new Vector3(target.x, transform.position.y, target.z);
            yield return 1;
        }
    }

    public void Revive()
    {
        GameMaster.SetState(GameState.Running);
        m_playerState = PlayerState.normal;
        // Life restarts at 2. The component is re-enabled, because SetDie disabled it, which
        // stopped Update.
        data.Life = 2;
        modelControl.DisableRagdoll();
        modelControl.setRevivePose();
        MapManager.self.EnableMapCollider();
        CameraFollow.self.SetFollow(true);
        enabled = true;
        beforeTurn = false;

        // Respawns beside the current map's StartPoint: 8 units along its right in Fall, 10 in
        // Swim, 3 otherwise, turned 90 degrees in yaw from it. SwimFlip keeps the current
        // position.
        if (mapMode == MapMode.Fall)
        {
            GameObject mapAtScene = MapManager.self.getCurMapAtScene();
            Transform tar = mapAtScene.GetComponent<MapNode>().StartPoint;
            gameObject.transform.position = tar.position  + tar.right * 8f;
            gameObject.transform.rotation = tar.rotation * Quaternion.Euler(0f, 90f, 0f);
        }
        else if (mapMode == MapMode.Swim)
        {
            GameObject mapAtScene = MapManager.self.getCurMapAtScene();
            Transform tar = mapAtScene.GetComponent<MapNode>().StartPoint;
            gameObject.transform.position = tar.position + tar.right * 10f;
            gameObject.transform.rotation = tar.rotation * Quaternion.Euler(0f, 90f, 0f);
        }
        else if (mapMode == MapMode.SwimFlip)
        {

        }
        else
        {
            GameObject mapAtScene = MapManager.self.getCurMapAtScene();
            Transform tar = mapAtScene.GetComponent<MapNode>().StartPoint;
            gameObject.transform.position = tar.position  + tar.right * 3f;
            gameObject.transform.rotation = tar.rotation * Quaternion.Euler(0f, 90f, 0f);
        }
    }

    public void SetDie()
    {
        // Ignored while invincible or already dead, so repeated hits in the same run trigger a
        // single death.
        if (invincible) return;
        if (m_playerState != PlayerState.dead)
        {
            GameMaster.SetState(GameState.GameOver);
            m_playerState = PlayerState.dead;
            Adunion4Unity.Instance.showInterstitialAd("gamegift");
            turnType = TurnType.none;
            print("SetDie");
            data.ClearPropAttrib();
            data.status = PlayerStatus.Die;
            data.SaveData();
            data.setPlayerNormalMaterial();
            modelControl.playDie();
            modelControl.playDieSound();
            // The ragdoll is enabled only on themes 1, 2, 4 and 6.
            if (MapManager.self.GetCurMapTheme() == 1 || MapManager.self.GetCurMapTheme() == 2 || MapManager.self.GetCurMapTheme() == 6 || MapManager.self.GetCurMapTheme() == 4)
            {
                modelControl.EnableRagdoll();
            }
            MapManager.self.DisableMapCollider();
            SoundManager.self.pauseBackSound();

            // Coroutines keep running after a MonoBehaviour is disabled, so ShowUI still fires
            // even though enabled is set false below.
            StartCoroutine(ShowUI());

            sCtrl.enabled = false;

            enabled = false;

            swimParticle.SetActiveRecursively(false);
        }
    }

    public void ShowMagnetParticle(bool show)
    {
        // One magnet particle system per role, indexed by selectedId minus one like Roles.
        magnetParticel[MainUI.self.selectedId - 1].enableEmission = show;
    }

    /// <summary>
    /// The player stays invincible until the open animation ends in OpenParachute_cor. The
    /// fly-guide flag is cleared and 0 is stored under isFlyGuide in PlayerPrefs.
    /// </summary>
    public void OpenParachute()
    {
        invincible = true;
        parachute.SetActiveRecursively(true);
        StartCoroutine("OpenParachute_cor");
        self.isPassCloud = true;
        DataManager.self.isFlyGuide = false;
        PlayerPrefs.SetInt("isFlyGuide", 0);
    }

    public void EndFlyMotion()
    {
        modelControl.PlayEndFly();
    }

    /// <summary>
    /// Invincibility set here is cleared only by Init or at the end of OpenParachute_cor.
    /// </summary>
    public void JumpIntoSky()
    {
        invincible = true;
        modelControl.playJumpIntoSky();
    }

    public bool isFlyInSky = false;

    public bool isFly()
    {
        return isFlyInSky;
    }

    IEnumerator OpenParachute_cor()
    {
        isFlyInSky = false;
        parachute.animation.Play("open");
        // Waits exactly the length of the open clip before hiding the parachute.
        yield return new WaitForSeconds(parachute.animation["open"].length);
        invincible = false;
        parachute.SetActiveRecursively(false);
    }

    public void HidePlayer()
    {
        // The renderer is only toggled while the model is active.
        if(normal.active)
            normal.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
    }

    public void ShowPlayer()
    {
        if(normal.active)
        normal.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
    }

    /// <summary>
    /// Two seconds after death, the run guide on theme 5 revives the player and re-enters Guide
    /// with a gesture hint for the current map's turn type. Otherwise the revive screen is shown.
    /// </summary>
    IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(2f);
        if (DataManager.self.isRunGuide && MapManager.self.GetCurMapTheme() == 5)
        {
            Revive();
            GameMaster.SetState(GameState.Guide);
            SoundManager.self.playBackSound();
            UI.self.ShowGuideGesture(MapManager.self.GetCurMap().GetComponent<MapNode>().turnType, true);
        }
        else
        {
            NGUITools.SetActive(UI_Playing, false);
            UI.self.ActiveReviveUI(true);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("turn_box"))
        {
            // Re-entering the same trigger is ignored. Any turn_box, even one with an unknown
            // name, becomes turnTrans, which applyTurn measures the distance to.
            if (other.transform == turnTrans)
                return;
            if (other.name.Equals("turn_both"))
                turnType = TurnType.both;
            else if (other.name.Equals("turn_left"))
                turnType = TurnType.left;
            else if (other.name.Equals("turn_right"))
                turnType = TurnType.right;
            else if (other.name.Equals("before_turn"))
                beforeTurn = true;
            turnTrans = other.transform;
            return;
        }
        if (other.CompareTag("end"))
        {
            // The revive transform is the end trigger's first child when it has one, else the
            // trigger itself.
            if (other.transform.GetChildCount() > 0)
                reviveTrans = other.transform.GetChild(0);
            else
                reviveTrans = other.transform;
            return;
        }
        if (other.CompareTag("Dead") && data.isEnableObstacle())
        {
            print("OnTriggerEnter:" + other);
            self.SetDie();
        }
        else if (other.CompareTag("DeadDown") && !IsSlide() && data.isEnableObstacle())
        {
            self.SetDie();
        }
    }

    public void createAwardSpard()
    {
        // Spawns the effect 1 unit ahead and 1.8 up, parented to the player so it follows the
        // motion.
        GameObject go = (GameObject)Instantiate(awardSpark, (transform.position + transform.forward * 1f + transform.up * 1.8f), Quaternion.identity);
        go.transform.parent = transform;
    }

    /// <summary>
    /// Splits the angle into equal per-frame steps: 90 degrees over 3 frames rotates 30 degrees a
    /// frame about the right axis.
    /// </summary>
    public void RotatePlayer(float angle, float frams)
    {
        rotatFrams = frams;
        StartCoroutine("RotatePlayerSmooth", angle);
    }

    float rotatFrams = 1;

    IEnumerator RotatePlayerSmooth(float angle)
    {
        for (int i = 0; i < rotatFrams; i++)
        {
            self.transform.Rotate(Vector3.right, angle / rotatFrams);
            yield return 1;
        }
    }

    #region 传感器相关
    /// <summary>
    /// Scales all tilt and keyboard lateral input, in both applyShift and NaviRun.
    /// </summary>
    float m_shiftSpeed = 70f;
    public GameObject awardSpark;
    float naviMaxShift = 2f;
    float m_rotationSpeed = 15f;
    #endregion

    #region 导航相关
    Vector3 naviPos;
    Vector3 naviPrePos;
    Vector3 naviLookPoint;
    /// <summary>
    /// Static, so the spline is shared across instances and set from outside this class.
    /// </summary>
    public static SplineController naviSpline;
    #endregion

    #region 跨越障碍转弯跳转相关
    /// <summary>
    /// Forward direction used by NaviRun for facing and by applyTurn to measure the distance to the
    /// turn trigger.
    /// </summary>
    Vector3 m_forwardDirection;
    float naviShift;
    Quaternion m_targetRot;
    float naviTime = 0.5f;
    float naviAcceleration = 0.2f;
    bool naviCanJump = true;
    #endregion

    #region 跳跃相关
    /// <summary>
    /// Launch speed and gravity: together they give an apex at 0.48 s and a total airtime of 0.96
    /// s.
    /// </summary>
    public float jumpSpeed = 12f;
    public float jumpGravity = -25f;
    float naviJumpHeight;
    bool doingJump = false;
    float jumpTime = 0;
    /// <summary>
    /// Seconds of slide left; zero or below means no slide, and -1 is used to cancel one.
    /// </summary>
    float downLastTime = 0;
    /// <summary>
    /// Seconds spent in the current fall; NormalFall adds deltaTime each frame.
    /// </summary>
    public float slowdownTime;
    #endregion

    #region 飞行模式下的横纵移动相关
    float flyShift_X = 0;
    float flyShift_Y = 0;
    #endregion

    public bool useGravity = true;
    /// <summary>
    /// Total fall height that distance is measured against by getFlyHeight and getFlyHeightPercent.
    /// </summary>
    float height = 86959f;
    float distance;//飞行模式飞了多远
    /// <summary>
    /// Speed multiplier ramp, kept between 1 and MaxMultiSpeed in the run and fall paths.
    /// </summary>
    float playTime;
    /// <summary>
    /// Local-space velocity: x lateral, y vertical, z forward; TransformDirection turns it into
    /// world motion.
    /// </summary>
    Vector3 moveDirection = Vector3.forward;//水平移动标志
    LeanWall leanWall = LeanWall.none;
    public float m_moveSpeed = 20f;
    public float m_swimSpeed = 10f;
    public float MaxMultiSpeed = 1.5f;
    Vector3 motion;
    float m_accelerationSpeed = 1f;
    float accelerationLastTime = 0f;
    float normalLookHeight;
    public Transform m_headTransform;
    Gesture m_gestureId;
    /// <summary>
    /// Jump request window: -1 means none, above zero means armed until it counts down.
    /// </summary>
    float doingJumpTime;
    /// <summary>
    /// -1 left, 1 right, 0 no turn armed.
    /// </summary>
    int turnDirection = 0;
    bool canTurn = false;
    /// <summary>
    /// Set by turn_box triggers; applyTurn resets it to none after turning.
    /// </summary>
    TurnType turnType;
    float turnDelayTime = 0f;
    Transform turnTrans;
    bool doingTurn = false;
    Transform reviveTrans;

    #region 飞行模式相关变量
    /// <summary>
    /// Consecutive measured frames with under 0.1 units of forward progress; the third one kills
    /// the player.
    /// </summary>
    int cantMoveCount;
    #endregion
    /// <summary>
    /// Position at the last calcMotion call, so the difference is one frame of travel.
    /// </summary>
    private Vector3 preLocation;//记录玩家每帧的位置

    /// <summary>
    /// Set by the before_turn trigger: it freezes the turn countdown and selects the turn
    /// animation.
    /// </summary>
    bool beforeTurn = false;
}
