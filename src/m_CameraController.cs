/*
 * Singleton for the main camera that runs three steps every frame. It swaps background and fog
 * colour when the camera crosses the water surface, moves the camera's local position by state,
 * then applies any pending shake rotation. In Moving, the camera slides toward cameraQuickPosition
 * as a smoothed copy of the shark's speed rises. Idel eases it back to where it started, and
 * Attack moves it to a battle point offset by the player's scale. Start reads the shark singleton
 * and the water surface, so both must be in place by then.
 */
using UnityEngine;

public class m_CameraController : m_MonoSingleton<m_CameraController>
{
    public enum CameraStates
    {
        Idel,
        Moving,
        Attack
    }
    /// <summary>
    /// 回归时间
    /// </summary>
    const float BACK_TIMER = 0.5f;

    /// <summary>
    /// 加速度
    /// </summary>
    const float moveAccelerate = 24f;

    /// <summary>
    /// 攻击时间
    /// </summary>
    const float FIGHT_CHANGE_TIME = 0.5f;

    /// <summary>
    /// 表层层数
    /// </summary>
    const int SCENE_FAR_LAYER = 16;
    const int SCENE_NORMAL_LAYER = 17;
    const int SCENE_CLOSE_LAYER = 18;
    const int SCENE_NPC_LAYER = 12;

    /// <summary>
    /// 远看层选择距离
    /// </summary>
    const float FAR_CULL_DIS = 240;
    const float NORMAL_CULL_DIS = 220;
    const float CLOSE_LAYER_CULL_DIS = 150;
    const float NPC_LAYER_CULL_DIS = 220;

    /// <summary>
    /// Full-speed end of the Moving track; the camera lerps toward it as the speed ratio nears 1.
    /// </summary>
    Vector3 cameraQuickPosition = new Vector3(0, 0, -2);
    Vector3 cameraOriginPosition;
    Vector3 cameraTempPos;

    /// <summary>
    /// Starting as Moving makes the ChangeState(Moving) call in Start return early, without
    /// touching timer or cameraTempPos.
    /// </summary>
    CameraStates state = CameraStates.Moving;

    bool isFightBackToNormal = false;
    /// <summary>
    /// 计时器
    /// </summary>
    float timer = 0;

    [SerializeField]
    Transform waterSurface;
    /// <summary>
    /// shark主体
    /// </summary>
    m_SharkController shark;
    /// <summary>
    /// 最大的间隔距离
    /// </summary>
    float maxDistance;
    /// <summary>
    /// 相机轨道中的当前速度比
    /// </summary>
    float curMove = 0f;

    /// <summary>
    /// Battle offset for a player of scale 1; ChangeState shifts it for other scales.
    /// </summary>
    readonly Vector3 standardCameraBattlePos = new Vector3(0f, 0f, 1.5f);
    Vector3 targetCameraBattlePos;

    /// <summary>
    /// 最大允许速度
    /// </summary>
    float maxSpeed;

    /// <summary>
    /// Returns true whatever the state.
    /// </summary>
    public bool IsRushingNow { get { return true; } }
    /// <summary>
    /// 是否在水下
    /// </summary>
    bool isUnderWater = false;

    /// <summary>
    /// 水面高度
    /// </summary>
    float waterHeight;

    Camera m_mainCamera;

    /// <summary>
    /// 水上颜色
    /// </summary>
    readonly Color ColorUpWater = new Color(0.62352943f, 0.75686276f, 0.8039216f);
    /// <summary>
    /// 水下颜色
    /// </summary>
    readonly Color ColorUnderWater = new Color(0.07450981f, 0.43137255f, 0.7529412f); 
    /// <summary>
    /// 震动效果需要的参数
    /// 震动时长，震动渐变时间，震动颠动次数，是否有偏移量
    /// </summary>
    public float shakeDeltaTime = 0.02f;
    float shakeTimer;
    /// <summary>
    /// Upper bound, in degrees, of the random rotation added at each shake step.
    /// </summary>
    float shakeRatio = 1f;
    public int shakeTimes = 5;
    int shakeCount;
    bool shakeBackToNomalFlag;
    public float shakePosResetTime = 0.1f;
    Quaternion shakeEndRotation;

    void Start()
    {
        SetCameraCull();
        // cameraOriginPosition is captured before any state has moved the camera; maxDistance
        // below depends on it.
        cameraOriginPosition = transform.localPosition;
        m_mainCamera = GetComponent<Camera>();
        waterHeight = waterSurface.position.y;

        cameraTempPos = transform.localPosition;
        shark = m_SharkController.Instance;
        ChangeState(CameraStates.Moving);
        // Distance between the two ends of the track, used to turn the current offset into a 0 to
        // 1 ratio.
        maxDistance = Vector3.Distance(cameraOriginPosition, cameraQuickPosition);
        maxSpeed = shark.maxSpeed;
    }

    void Update()
    {
        ChangeSkyBoxOrSolidColorWithHeight();
        StateAction();
        ShakeEffectUpdate();
    }

    void StateAction()
    {
        switch (state)
        {
            case CameraStates.Idel:
                BackToIdelAction();
                break;
            case CameraStates.Moving:
                MovingAction();
                break;
            case CameraStates.Attack:
                AttackAction();
                break;
            default:
                break;
        }
    }



    public void ChangeState(CameraStates state)
    {
        // Re-entering the current state is ignored, so a transition in progress is not restarted.
        if (this.state == state) return;

        this.state = state;
        timer = 0;

        // The new state lerps from where the camera is now instead of jumping.
        cameraTempPos = transform.localPosition;

        if (state == CameraStates.Attack)
        {
            // Example: player scale 1.4 gives (0, 0.2, 1.5 - 0.4) = (0, 0.2, 1.1). Larger players
            // move the camera back and up.
            targetCameraBattlePos = standardCameraBattlePos
                - (m_SharkController.PlayerTrans.localScale.x - 1f) * Vector3.forward
                + (m_SharkController.PlayerTrans.localScale.x - 1f) / 2f * Vector3.up;
        }
    }

    /// <summary>
    /// 回归到目标点
    /// </summary>
    void BackToIdelAction()
    {
        if (transform.localPosition != cameraOriginPosition)
        {
            // The clamp holds normalizedTime at 1 once BACK_TIMER has passed.
            if (timer > BACK_TIMER)
            {
                timer = BACK_TIMER;
            }

            // Runs before the lerp, so curMove reflects the previous frame's position. A later
            // Moving state then continues from a matching speed.
            ChangeCurMoveByPosChange();

            // Squaring makes the return start slow and speed up: at 0.25 of 0.5 seconds the camera
            // has covered a quarter of the way.
            float normalizedTime = Mathf.Pow(timer / BACK_TIMER, 2f);
            transform.localPosition = Vector3.Lerp(cameraTempPos, cameraOriginPosition, normalizedTime);
            timer += Time.deltaTime;

        }

    }
    /// <summary>
    /// 根据位置关系改变轨道速度
    /// </summary>
    void ChangeCurMoveByPosChange()
    {
        // Inverts the squared mapping in MovingAction: halfway along the track gives sqrt(0.5),
        // about 0.71 of maxSpeed.
        float moveRatio = Vector3.Distance(transform.localPosition, cameraOriginPosition) / maxDistance;
        float ratio = Mathf.Sqrt(moveRatio);
        curMove = ratio * maxSpeed;
    }

    /// <summary>
    /// Move动作处理
    /// </summary>
    void MovingAction()
    {
        // A positive local z lies outside the Moving track, so the camera first eases back to
        // origin using the timer and start point set by ChangeState.
        if (transform.localPosition.z > 0f)
        {
            BackToIdelAction();
            return;
        }

        if (curMove == shark.curSpeed)
        {
            return;
        }

        // Climbs or falls at 24 per second until it equals the shark's speed.
        if (curMove < shark.curSpeed)
        {
            curMove += Time.deltaTime * moveAccelerate;

            if (curMove >= shark.curSpeed)
            {
                curMove = shark.curSpeed;
            }
        }
        else
        {
            curMove -= Time.deltaTime * moveAccelerate;

            if (curMove <= shark.curSpeed)
            {
                curMove = shark.curSpeed;
            }
        }


        // Squaring keeps the camera near origin at low speed: half of maxSpeed moves it a quarter
        // of the way. Vector3.Lerp clamps any ratio above 1.
        float ratio = Mathf.Pow(curMove / maxSpeed, 2f);

        transform.localPosition = Vector3.Lerp(cameraOriginPosition, cameraQuickPosition, ratio);
    }

    void AttackAction()
    {
        if (timer > FIGHT_CHANGE_TIME)
        {
            timer = FIGHT_CHANGE_TIME;
        }
        // Linear, unlike the squared return: after 0.25 s the camera is halfway to the battle
        // point.
        float normalizedTime = timer / FIGHT_CHANGE_TIME;

        transform.localPosition = Vector3.Lerp(cameraTempPos, targetCameraBattlePos, normalizedTime);

        timer += Time.deltaTime;

    }
    /// <summary>
    /// 水面高度
    /// </summary>
    public float WaterHeight { get { return waterHeight; } }
    /// <summary>
    /// 根据相机的高度来决定渲染SkyBox或者Solid Color,作为水上水下反射假象
    /// </summary>
    void ChangeSkyBoxOrSolidColorWithHeight()
    {
        // The 0.1 margin means a camera at or just above the surface still counts as underwater.
        if ((transform.position.y - waterHeight) > 0.1f)
        {
            // Colours are written only on a crossing, not every frame.
            if (isUnderWater)
            {
                m_mainCamera.backgroundColor = ColorUpWater;
                isUnderWater = false;

                RenderSettings.fogColor = ColorUpWater;
            }
        }
        else
        {
            if (isUnderWater == false)
            {
                m_mainCamera.backgroundColor = ColorUnderWater;
                isUnderWater = true;

                RenderSettings.fogColor = ColorUnderWater;
            }
        }
    }
    public void SetCameraShakeEffect()
    {
        shakeTimer = 0;
        // Five steps by default, each fired once shakeTimer exceeds shakeDeltaTime.
        shakeCount = shakeTimes;
        shakeBackToNomalFlag = false;
    }
    private void ShakeEffectUpdate()
    {
        ShakeEffect();
        // 恢复初始位置
        ShakeBackToNormal();
    }
    private void ShakeEffect()
    {
        if (shakeCount > 0)
        {
            if (shakeTimer > shakeDeltaTime)
            {
                Vector3 vec = Random.insideUnitSphere;
                vec.z = 0f;
                vec.Normalize();
                // The random axis has no z part, so each step nudges only the X and Y Euler
                // angles, by up to shakeRatio degrees.
                transform.eulerAngles = transform.eulerAngles + vec * Random.Range(-shakeRatio, shakeRatio);
                if (shakeCount == 1)
                {
                    // On the last step the rotation is recorded for ShakeBackToNormal, which
                    // reuses the shakeTimer reset just below.
                    shakeBackToNomalFlag = true;
                    shakeEndRotation = transform.localRotation;
                }
                shakeTimer = 0;
                --shakeCount;
            }
            else
            {
                shakeTimer += Time.deltaTime;
            }
        }
    }
    private void ShakeBackToNormal()
    {
        if (shakeBackToNomalFlag)
        {
            // Once shakePosResetTime passes, the timer is clamped and the flag cleared, so this
            // last lerp lands exactly on zero rotation.
            if (shakeTimer > shakePosResetTime)
            {
                shakeBackToNomalFlag = false;
                shakeTimer = shakePosResetTime;
            }
            else
            {
                shakeTimer += Time.deltaTime;
            }
            // Eases back to identity local rotation, not to any rotation held before the shake.
            transform.localRotation = Quaternion.Lerp(shakeEndRotation, Quaternion.Euler(Vector3.zero)
                , shakeTimer / shakePosResetTime);
        }
    }

    Vector3 ChangePosElementBelow180(Vector3 pos)
    {
        // Maps each Euler component above 180 into the -180 to 180 range, for example 350 to -10.
        if (pos.x > 180)
        {
            pos.x -= 360;
        }
        if (pos.y > 180)
        {
            pos.y -= 360;
        }
        if (pos.z > 180)
        {
            pos.z -= 360;
        }
        return pos;
    }

    void SetCameraCull()
    {
        // One entry per Unity layer. Entries left at 0 use the camera's far clip plane, so only
        // the four scene and NPC layers are culled sooner.
        float[] distance = new float[32];
        Camera targetCamera = GetComponent<Camera>();
        distance[SCENE_FAR_LAYER] = FAR_CULL_DIS;
        distance[SCENE_NORMAL_LAYER] = NORMAL_CULL_DIS;
        distance[SCENE_CLOSE_LAYER] = CLOSE_LAYER_CULL_DIS;
        distance[SCENE_NPC_LAYER] = NPC_LAYER_CULL_DIS;
        targetCamera.layerCullDistances = distance;
    }
}
