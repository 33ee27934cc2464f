/*
 * Drives the player's shark as a singleton state machine. Update runs the logic for the current
 * m_SharkState: steering, speed and energy in the moving states, and turning toward a victim in
 * Attack. It then clamps pitch, drains HP over time and advances the post-attack delay timer,
 * while FixedUpdate alone moves the shark during LockRush. Fight UI events subscribed in
 * InitiateData (attack, lock, speed-up, escape, revive) switch states, and LockObjChange and
 * LockTagetCheck keep the static targetTrans only while it stays inside a central viewport box and
 * within chase depth. A lock press either bites empty water or rushes the target, and on arrival
 * RushToNpc kills weak or small prey at once or starts a bite-by-bite fight driven by animation
 * events through SetPlayerToAttackState.
 */
using UnityEngine;
using System;
public class m_SharkController : m_MonoSingleton<m_SharkController> {
	/// <summary>
	/// Subtracted from m_FightSceneManager.MoveMaxHeight to give maxHeight, the ceiling that
	/// GetVelocityChange keeps the shark under.
	/// </summary>
	private const float z_offset = 0.5f;
	//限制向前最高仰角
	private const float Eular_X = 60f;
	//发射时，旋转到目标的速度
	private const float BASE_ROTATE_SPEED_UP = 120f;

	//Y轴角速度上限
	private const float ROTATE_Y_MAX = 120f;
	//X轴角速度上限
	private const float ROTATE_X_MAX = 120f;

	//摄像机推进时候到游戏最小场景最小距离
	private const float distanceBetweenPlayerAndScene = 2f;
	/// <summary>
	/// Largest camera-space depth (the z of WorldToViewportPoint) at which a target can be locked
	/// or stay locked.
	/// </summary>
	private const float PLAYER_CHASE_DIS = 30f;

	//锁定左右最大范围
	private const float BORDER_LEFT = 0.1f;
	/// <summary>
	/// The borders are viewport fractions from 0 to 1, so a target must lie strictly between x 0.1
	/// and 0.9 and y 0.2 and 0.8 to be locked.
	/// </summary>
	private const float BORDER_RIGHT = 0.9f;
	//锁定上下最大范围
	private const float BORDER_UP = 0.8f;
	private const float BORDER_DOWN = 0.2f;
	//动作回到standard的速度
	private const float BACK_TO_STANDARD_SPEED = 20f;
	
	//损失血量的间隔
	private const float LOSE_HP_TIME = 1f;
	//加速滑条消耗时间
	private const float MAX_SPEED_UP_TIME = 13f;
	/// <summary>
	/// SpeedUpMethod starts a speed-up only when more than 13 × 0.3 = 3.9 seconds of energy remain.
	/// </summary>
	private const float speedupPercent = 0.3f;

	/// <summary>
	/// With steering input, PlayerMove lowers the target speed by the larger input component times
	/// this ratio: input (0.8, 0.2) near the border gives a factor of 1 − 0.8 × 0.5 = 0.6, and away
	/// from it 1 − 0.8 × 0.25 = 0.8.
	/// </summary>
	private const float BORDER_MOVE_RATIO = 0.5f;
	private const float NORMAL_MOVE_RATIO = 0.25f;
	/// <summary>
	/// The rotate ratios scale the 120 degrees-per-second turn caps, so normal steering turns at
	/// most 36 degrees per second.
	/// </summary>
	private const float BORDER_ROTATE_RATIO = 1f;
	private const float NORMAL_ROTATE_RATIO = 0.3f;
	/// <summary>
	/// Multiplies the target speed in MovingFast and sets maxSpeed, so curSpeed is clamped to at
	/// most 2.5 times normalSpeed in PlayerMove and RushToNpc.
	/// </summary>
	public const float MOVING_FAST_RATIO = 2.5f;
	/// <summary>
	/// Distance of mouthBone from the jaw bone, scaled by the shark's localScale.x in InitBloodFx.
	/// </summary>
	private const float HOLD_POINT_OFFSET_WITH_MOUTH = 0.2f;

	/// <summary>
	/// These three fields drive the delayed return to MovingIdel that IdleDelayToMove arms and
	/// IdleToMoveTimerUpdate advances.
	/// </summary>
	private bool isStartAttackToNormalTimer = false;
	private float attackToNormalTimer;
	private float attackToNormalDelayTime;

	/// <summary>
	/// Snapshot of moveDir taken when a delay with a process handler starts; it is blended toward
	/// zero while the delay runs.
	/// </summary>
	private Vector2 moveDirForLerp;
	/// <summary>
	/// Steering input: x yaws around world up and y pitches around the local right axis.
	/// SetMoveDirection only writes it in a moving state.
	/// </summary>
	private Vector2 moveDir = Vector2.zero;

	//留个猎人接口，猎人只负责在玩家被追击的时候更新，停止时候恢复等
	private m_NpcController hunter = null;
	/// <summary>
	/// Set through PlayerBeChasedControll; PlayerDead tells it to stop chasing.
	/// </summary>
	public m_NpcController Hunter { get { return hunter; } }

	private float maxHeight;

	//加速时候的速度
	private const float ACCELERATED_SPEED = 50f;

	/// <summary>
	/// curRotateSpeed_x pairs with moveDir.x and yaw, and curRotateSpeed_y pairs with moveDir.y and
	/// pitch. Each ramps toward its cap and resets to zero when its input is zero.
	/// </summary>
	private float curRotateSpeed_x;
	private float curRotateSpeed_y;

	/// <summary>
	/// Static so the static helpers IsCloseToAttack and AttackDisToNpc can use it; they depend on
	/// InitiateData having run.
	/// </summary>
	private static Transform playerTrans;
	public static Transform PlayerTrans { get { return playerTrans; } }

	/// <summary>
	/// Static because the static LockObjChange projects candidates through it.
	/// </summary>
	private static Camera mainCam;

	/// <summary>
	/// Created in SetPlayerProperty; damage, healing and attack values all read or write this
	/// shared object.
	/// </summary>
	public static m_CharactorInfo playerInfo = null;

	/// <summary>
	/// Child named after the current shark ID; RotateToTarget eases its local rotation back to
	/// identity.
	/// </summary>
	private Transform bodyTrans;
	public Transform bloodPointTrans;

	private m_Animator animator;
	public m_PlayerController playerController;

	/// <summary>
	/// Receives the same move direction as the animator so the model offset follows the steering.
	/// </summary>
	private m_SharkOffset sharkOffset;

	/// <summary>
	/// 玩家进攻npc的数据，达成死亡条件就会调用相应方法
	/// </summary>
	private INpcAttackControll attackNpc;

	private const float SPEED_ROTATE_1 = 5f;

	public m_FightUI fightUI;

	public static Action LockGuideHandler;
	/// <summary>
	/// Static so other code and the static IsMovingState can read the state without the instance.
	/// </summary>
	public static m_SharkState curState;

	/// <summary>
	/// Gates RushToNpc; set when a lock rush starts and cleared once the target is reached.
	/// </summary>
	private bool isRushing;
	public float normalSpeed;
	public float maxSpeed;
	/// <summary>
	/// Ramped at ACCELERATED_SPEED units per second toward a target speed, and zeroed when an
	/// attack delay starts.
	/// </summary>
	public float curSpeed;

	/// <summary>
	/// The pose fields below are captured in SetPlayerToAttackState and interpolated by
	/// RotateToTarget.
	/// </summary>
	private bool isLookAtTarget;
	private float rotateTime;
	/// <summary>
	/// willAttack queues another bite, isAttackNow marks a bite animation in progress, and
	/// npcWillLoseHp lets one press deal damage once.
	/// </summary>
	private bool willAttack;
	private bool isAttackNow;
	private bool npcWillLoseHp;
	private Quaternion originRotation;
	private Quaternion targetRotation;
	private Vector3 originPos;
	private Vector3 targetPos;

	private Transform mouthBone;
	private Blood_fx blood_Fx;
	private ParticleSystem attackFx;
	private ParticleSystem speedFx;
	/// <summary>
	/// Turned off on low quality so PlayAttackFx skips the disabled particle system.
	/// </summary>
	private bool willShowAttackFx = true;

	/// <summary>
	/// Speed-up energy in seconds; it starts full and ranges from 0 to MAX_SPEED_UP_TIME.
	/// </summary>
	private float speedupRemainTime = MAX_SPEED_UP_TIME;
	/// <summary>
	/// Layer mask passed to the movement raycasts in GetVelocityChange.
	/// </summary>
	private int moveRayLayer = 459008;

	/// <summary>
	/// The base Awake runs first for the singleton. InitiateData must run before SetPlayerProperty,
	/// and the game is then marked as running.
	/// </summary>
	protected override void Awake () {
		base.Awake();
		InitiateData();
		SetPlayerProperty();
		m_GameManager.gameState = GameState.Run;
	}

	private void Update () {
        if (m_GameManager.gameState != GameState.Run)
            return;

		
        // Order matters: movement comes first, then MoveLimit clamps the resulting pitch, and the
        // delay timer runs last, so a switch to MovingIdel takes effect next frame.
        StateAction();
		MoveLimit();
		HpLoseContinue();

		IdleToMoveTimerUpdate();
	}

	private void FixedUpdate() {
		if(m_GameManager.gameState != GameState.Run)
			return;
		
		// The lock rush moves with fixedDeltaTime here rather than in StateAction, and it feeds a
		// zero direction to the offset and animator while it runs.
		if(curState == m_SharkState.LockRush) {
			RushToNpc();
			sharkOffset.MoveOffset(Vector2.zero, true);
			animator.MoveWeightChange(Vector2.zero, true);
			MoveLimit();
		}
	}

    /// <summary>
    /// Passing null clears the hunter, after which CurHunterDisToPlayer reports −1.
    /// </summary>
    public void PlayerBeChasedControll(m_NpcController hunter)
    {
        
	    this.hunter = hunter;
    }

    /// <summary>
    /// Returns −1 as a sentinel when no hunter is set; otherwise it returns the world distance
    /// between the two transforms.
    /// </summary>
    public float CurHunterDisToPlayer {
        get {
            if(hunter == null) {
				return -1f;
			}
			return Vector3.Distance(this.transform.position, hunter.transform.position);
        }
    }
	
	private void InitiateData(){
		
		maxHeight = m_FightSceneManager.MoveMaxHeight - z_offset;

		animator = GetComponent<m_Animator>();
		// Must come after GetComponent because entering MovingIdel plays an animator transition.
		SetSharkState(m_SharkState.MovingIdel);

		sharkOffset = m_FightSceneManager.Instance.sharkOffset;

		playerTrans = transform;

		//摄像机
		mainCam = Camera.main;

		//UI
		fightUI = m_FightUIController.Instance.fightUI;
		// These handlers connect the fight UI buttons to this controller; the shark acts only
		// through these callbacks and the state machine.
		fightUI.AttackHandler += PlayerAttackMethod;
		fightUI.AttackCDHandler += SetWillAtttack;
		bodyTrans = transform.Find(m_GameData.CurSharkID.ToString());

		m_FightUIController.Instance.revivePopup.reviveHandler += PlayerRevive;

		Data_PlayerInfo playerInfoData = m_DataManager.Instance._Data_PlayerInfo[m_GameData.CurSharkID];
		// Per-tick drain: ValueLose times the max HP at m_GameData.CurSharkLevel. HpLoseContinue
		// adds it up and subtracts whole points.
		loseHpValue = playerInfoData.ValueLose * playerInfoData.HelthValue[m_GameData.CurSharkLevel];

		fightUI.EscapeHandler += SetPlayerEscape;

		//锁定npc事件
		fightUI.lockHandler += LockNpc;
		fightUI.speedUpHandler += SpeedUpMethod;

		// Must be found before InitBloodFx, which passes it to Blood_fx.GetBloodFx.
		bloodPointTrans = transform.Find("BloodPoint");

		InitBloodFx();
		InitAttackFx();
		InitSpeedFx();

	}

	/// <summary>
	/// Builds a fresh playerInfo at full HP from the data tables, using the level stored in player
	/// prefs for the current shark ID.
	/// </summary>
	private void SetPlayerProperty() {
		//when game start，we need get data from pp
		int sharkId = m_GameData.CurSharkID;
		int sharkLevel = m_PlayerPrefsManager.GetSharkLevel(sharkId);
		Data_PlayerInfo playerInfoData = m_DataManager.Instance._Data_PlayerInfo[m_GameData.CurSharkID];
		Data_Charactor sharkData = m_DataManager.Instance._Data_Charactor[sharkId];

		playerInfo = new m_CharactorInfo();
		playerInfo.AttackValue = playerInfoData.AttackValue[sharkLevel];

		playerInfo.MaxHp = playerInfoData.HelthValue[sharkLevel];
		playerInfo.CurHp = playerInfo.MaxHp;

		playerInfo.Level = sharkData.Level;

		playerInfo.MoveSpeed = playerInfoData.Speed;
		// normalSpeed is the cruising target speed; maxSpeed caps every speed ramp in this class.
		normalSpeed = m_GameManager.FISH_MOVE_SPEED * playerInfo.MoveSpeed;
		maxSpeed = normalSpeed * MOVING_FAST_RATIO;
	}

	/// <summary>
	/// Refreshes attack and max HP after a level change and shifts current HP by the change in max
	/// HP. For example, with MaxHp 100 and CurHp 60, a new max of 120 gives CurHp 80. It neither
	/// clamps nor updates the HP slider.
	/// </summary>
	public void UpdatePlayerProperty() {
		//when game start，we need get data from pp
		int sharkId = m_GameData.CurSharkID;
		int sharkLevel = m_PlayerPrefsManager.GetSharkLevel(sharkId);
		Data_PlayerInfo playerInfoData = m_DataManager.Instance._Data_PlayerInfo[m_GameData.CurSharkID];

		playerInfo.AttackValue = playerInfoData.AttackValue[sharkLevel];

		var tempHpDelta = playerInfoData.HelthValue[sharkLevel] - playerInfo.MaxHp;
		playerInfo.MaxHp = playerInfoData.HelthValue[sharkLevel];
		playerInfo.CurHp = playerInfo.CurHp+tempHpDelta;
		
	}

	/// <summary>
	/// eulerAngles.x runs from 0 to 360. Values in (60, 180) are pulled back to 60, and values in
	/// [180, 300) are pulled back to 300, which is −60. The angles are rebuilt from x and y only,
	/// so roll is reset to zero whenever a clamp happens.
	/// </summary>
	private void MoveLimit() {
		float x_Angle = transform.eulerAngles.x;
		if(x_Angle > Eular_X && x_Angle < 180f) {
			transform.eulerAngles = (Vector3.right * Eular_X) + Vector3.up * transform.eulerAngles.y;
		}else if(x_Angle >= 180f && x_Angle < 300f) {
			transform.eulerAngles = Vector3.right * 300f + Vector3.up * transform.eulerAngles.y;
		}
	}

	private void StateAction() {
		switch(curState) {
		case m_SharkState.MovingIdel:
			PlayerMove(0);
			LockTagetCheck();
			// Energy refills in the idle and normal states, and only idle runs the coasting yaw
			// from RotateUpdate.
			SpeedUpTimeUp();
			RotateUpdate();
			break;
		case m_SharkState.MovingNormal:
			PlayerMove(1);
			LockTagetCheck();
			SpeedUpTimeUp();
			break;
		case m_SharkState.MovingFast:
			PlayerMove(MOVING_FAST_RATIO);
			LockTagetCheck();
			// MovingFast drains energy and drops to MovingNormal when it runs out.
			SpeedUpTimeDown();
			break;
		case m_SharkState.Attack:
			// During Attack the shark only turns and slides into place; the neutral direction
			// sends the animator and offset back to their rest pose.
			RotateToTarget();

			sharkOffset.MoveOffset(Vector2.zero,false);
			animator.MoveWeightChange(Vector2.zero,false);
			break;
		// AttackIdel waits for the delay timer to restore MovingIdel. LockRush is handled in
		// FixedUpdate, and other states such as Dead do nothing here.
		case m_SharkState.AttackIdel:

			break;
		default:
			break;
		}
	}

	
	/// <summary>
	/// Only Attack, AttackIdel and MovingIdel change curState, and MovingIdel also plays the
	/// attack-to-idle transition. Any other value leaves the state as it is, but StopRotate always
	/// runs and cancels any coasting yaw.
	/// </summary>
	public void SetSharkState(m_SharkState state) {
		switch(state) {
		case m_SharkState.Attack:
			curState = m_SharkState.Attack;
			break;
		case m_SharkState.AttackIdel:
			curState = m_SharkState.AttackIdel;
			break;
		case m_SharkState.MovingIdel:
			curState = m_SharkState.MovingIdel;
			animator.AttackToMoveIdle();
			break;
		default:
			break;
		}

		StopRotate();
	}

	/// <summary>
	/// attack动画事件调用
	/// </summary>
	public void AttackEndToIdel() {
		// Called from an animation event; it returns to MovingIdel after 0.4 seconds.
		IdleDelayToMove(0.4f);
	}

	/// <summary>
	/// Same 0.4-second delay, but it also blends the move animation and offset from the current
	/// steering toward zero.
	/// </summary>
	public void AttackEndToIdelWithDirTo0() {
		IdleDelayToMove(0.4f,null,ChangeMoveAnimationByNormalizedTime);
	}

	/// <summary>
	/// Example: with a snapshot of (1, 0) and normalizedTime 0.5, the animator and offset receive
	/// (0.5, 0).
	/// </summary>
	private void ChangeMoveAnimationByNormalizedTime(float normalizedTime) {
		Vector2 tempDir = Vector2.Lerp(moveDirForLerp, Vector2.zero, normalizedTime);
		animator.MoveWeightChange(tempDir, false);
		sharkOffset.MoveOffset(tempDir,false);
	}

	/// <summary>
	/// attack动画事件调用
	/// </summary>
	public void AttackEndToIdelImmediatly() {
		// A zero delay still switches on the second frame, because the timer must become strictly
		// greater than zero.
		IdleDelayToMove(0f);
	}

	private Action attackEndHandler;
	private Action<float> attackEndProcessHandler;

	/// <summary>
	/// Zeroes the speed and arms the timer. The moveDir snapshot is taken only when a process
	/// handler will use it, and passing null clears any earlier handlers.
	/// </summary>
	private void IdleDelayToMove(float time,Action attackEndHandler = null,Action<float> processHandler = null) {
		curSpeed = 0f;
		attackToNormalTimer = 0f;
		attackToNormalDelayTime = time;
		isStartAttackToNormalTimer = true;
		this.attackEndHandler = attackEndHandler;
		attackEndProcessHandler = processHandler;
		if(processHandler != null) {
			moveDirForLerp = this.moveDir;
		}
	}

	/// <summary>
	/// Each frame before the delay has passed, the process handler gets timer / delay and the timer
	/// advances. Once the timer exceeds the delay, the state becomes MovingIdel, the camera goes
	/// idle, and the handlers fire with a final progress of 1. With a 0.4-second delay at 0.1
	/// seconds per frame, progress reads 0, 0.25, 0.5, 0.75 and then 1.
	/// </summary>
	private void IdleToMoveTimerUpdate() {
		if(isStartAttackToNormalTimer) {
			if(attackToNormalTimer > attackToNormalDelayTime) {
				isStartAttackToNormalTimer = false;
				SetSharkState(m_SharkState.MovingIdel);
				m_CameraController.Instance.ChangeState(m_CameraController.CameraStates.Idel);

				if(attackEndHandler != null) {
					attackEndHandler();
				}
				if(attackEndProcessHandler != null) {
					attackEndProcessHandler(1f);
				}
			}else {
				if(attackEndProcessHandler != null) {
					attackEndProcessHandler(attackToNormalTimer/attackToNormalDelayTime);
				}
				attackToNormalTimer += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Input outside the moving states is ignored, so steering cannot change during attacks or
	/// rushes.
	/// </summary>
	public void SetMoveDirection(Vector2 dir) {
		if(IsMovingState) {
			this.moveDir = dir;
		}
	}

	/// <summary>
	/// Player move offset 0, attack not clear the value
	/// </summary>
	public void ClearMoveDir() {
		this.moveDir = Vector2.zero;
	}

	private void ResetMoveDir() {
		this.moveDir = Vector2.zero;
	}

	public void ShowModel() {
		gameObject.SetActiveRecursively(true);
	}

	public void HideModel() {
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Does nothing once HP is at zero or below. Damage always plays the blood overlay and camera
	/// shake, but HP changes only outside test mode.
	/// </summary>
	public void ChangeHpInFight(int deltaHp) {
		if(playerInfo.CurHp <= 0) {
			return;
		}

		if(deltaHp < 0) {
			m_FightUIController.Instance.bloodEffect.StartBloodEffect();
			m_CameraController.Instance.SetCameraShakeEffect();
		}

		if(m_GameManager.Instance.IsTestMode) {
			return;
		}
		ChangeHp(deltaHp);

	}

	/// <summary>
	/// Changes the HP.
	/// </summary>
	/// <param name="deltaHp">Delta hp,minus number means npc bite the player.</param>
	private void ChangeHp(int deltaHp) {
		// Clamped to between 0 and MaxHp. For example, CurHp 5 with delta −8 becomes 0 and calls
		// PlayerDead; healing cannot exceed MaxHp.
		playerInfo.CurHp = Mathf.Clamp(playerInfo.CurHp + deltaHp, 0, playerInfo.MaxHp);
		m_FightUIController.Instance.UpdateHpSlider(playerInfo.CurHp);
		if(playerInfo.CurHp == 0) {
			PlayerDead();
		}
	}

	/// <summary>
	/// Player's hp is 0, set dead of player
	/// </summary>

	public void PlayerDead() {
		// Sets the Dead state, which no Update branch handles, so the shark stops moving until it
		// is revived.
		m_FightUIController.Instance.fightUI.AttackHide();
		curState = m_SharkState.Dead;
		// A living opponent is told to stop attacking; a dead one has its body removed.
		if(attackNpc != null) {
			//need update attack noc since npc
			if(attackNpc.NPC_Info.CurHp != 0) {
				attackNpc.StopAttack();
		}
			else {
				attackNpc.RemoveDeadBody();
			}
		}
		animator.DieAnimationShow();

		m_FightSceneManager.Instance.ResetContinueEatReference();

		if(hunter != null) {
			hunter.StopChasing(false);
		}

		// Shows the revive popup when a revive is available, otherwise the result popup.
		if(m_FightUIController.Instance.revivePopup.CanRevive) {
			//Update ui,evievPopup
			m_FightUIController.Instance.revivePopup.PopupShow();
		}else {
			//Update ui,resultPopUp
			m_FightUIController.Instance.resultPopUp.PopupShow();
		}
		m_AudioManager.Instance.ChangeGameBgm(m_AudioManager.GameBgm.Water);

		playerController.StopTouchState();

	}

    /// <summary>
    /// SetSharkState must come before SetSharkMoveState, because Dead is not a moving state and
    /// SetSharkMoveState returns early outside the moving states.
    /// </summary>
    public void PlayerRevive()
    {
		playerController.StopTouchState();
		ClearMoveDir();
		SetSharkState(m_SharkState.MovingIdel);
		SetSharkMoveState(m_SharkState.MovingIdel);
		animator.DeathToNormalMove();

		m_CameraController.Instance.ChangeState(m_CameraController.CameraStates.Moving);

		// Revival restores full HP and makes the last opponent drop its chase.
		playerInfo.CurHp = playerInfo.MaxHp;
		if(attackNpc != null) {
			attackNpc.ForceDisChase();
		}

		m_FightUIController.Instance.UpdateHpSlider(playerInfo.CurHp);
    }

	/// <summary>
	/// Arms a zero-delay return to MovingIdel, hides the attack UI, releases the opponent and drops
	/// any lock.
	/// </summary>
	private void SetPlayerEscape() {
		////attack npc because attack end delay,while you click escape it will be a little bit wrong.
		AttackEndToIdelImmediatly();
		m_FightUIController.Instance.fightUI.AttackHide();
		if(attackNpc != null) {
			//show escape
			attackNpc.StopAttack();
			attackNpc.ForceDisChase();
		}

		// Passing targetTrans itself always clears the lock.
		ClearTargetTransForNpcDead(targetTrans);
	}

	/// <summary>
	/// The shark is in range when its distance to the NPC is no more than the scale-aware reach
	/// from AttackDisToNpc.
	/// </summary>
	public static bool IsCloseToAttack(Transform npcTrans) {
		var dis = Vector3.Distance(playerTrans.position, npcTrans.position);		
		float attackDis = AttackDisToNpc(npcTrans);
		return dis <= attackDis;
	}

	/// <summary>
	/// The reach grows with both scales: HalfAttackDis times the NPC's x scale, plus HalfAttackDis
	/// times the player's x scale, plus a fixed AttackDisIgnoreScale. A bigger NPC can therefore be
	/// bitten from farther away.
	/// </summary>
	public static float AttackDisToNpc(Transform npcTrans) {
		return npcTrans.localScale.x * m_GameManager.HalfAttackDis + m_GameManager.HalfAttackDis * playerTrans.localScale.x + m_GameManager.AttackDisIgnoreScale;
	}

	/// <summary>
	/// Drains one unit per second. At zero it clamps and falls back to MovingNormal, and the UI
	/// gets the remaining fraction from 0 to 1.
	/// </summary>
	private void SpeedUpTimeDown() {
		speedupRemainTime -= Time.deltaTime;
		if(speedupRemainTime < 0) {
			speedupRemainTime = 0;
			SetSharkMoveState(m_SharkState.MovingNormal);
		}
		fightUI.UpdateSpeedEnegyRatio(speedupRemainTime/MAX_SPEED_UP_TIME);
	}

	/// <summary>
	/// Refills one unit per second, capped at MAX_SPEED_UP_TIME.
	/// </summary>
	private void SpeedUpTimeUp() {
		speedupRemainTime += Time.deltaTime;
		speedupRemainTime = Mathf.Min(speedupRemainTime, MAX_SPEED_UP_TIME);
		fightUI.UpdateSpeedEnegyRatio(speedupRemainTime/MAX_SPEED_UP_TIME);
	}

	//if speedupremainTime < 30%,er just... do nothing
	private void SpeedUpMethod() {
		// Works as a toggle. From idle or normal it starts a speed-up only above the 30%
		// threshold; from fast it falls back to normal or idle depending on whether touch input is
		// active.
		if(curState == m_SharkState.MovingNormal || curState == m_SharkState.MovingIdel) {
			if(speedupRemainTime > MAX_SPEED_UP_TIME*speedupPercent) {
				SetSharkMoveState(m_SharkState.MovingFast);
				fightUI.SpeedMaskConrtoll(true);
				PlayAttackFx();
			}
		}else if(curState == m_SharkState.MovingFast) {
			if(playerController.IsMovingNow) {
				SetSharkMoveState(m_SharkState.MovingNormal);
			}else {
				SetSharkMoveState(m_SharkState.MovingIdel);
			}
		}
	}

	/// <summary>
	/// Ignored while rushing or attacking, so repeated presses cannot restart an engagement.
	/// </summary>
	private void LockNpc() {
		if(curState == m_SharkState.LockRush || curState == m_SharkState.Attack || curState == m_SharkState.AttackIdel) {
			return;
		}

		// With no locked target, the shark bites empty water and then returns to idle over 0.4
		// seconds.
		if(targetTrans == null) {
			animator.NormalAttackAnimShow();
			playerController.StopTouchState();

			AttackEndToIdelWithDirTo0();
			SpeedFxStateSet(false);

			isRushing = false;
			if(curState == m_SharkState.MovingFast) {
				m_AudioManager.Instance.ChangeGameBgm(m_AudioManager.GameBgm.Water);
			}
			curState = m_SharkState.AttackIdel;
		}else {
			playerController.StopTouchState();
			moveDir = Vector2.zero;
			isRushing = true;
			// SetSharkMoveState runs while the state is still a moving state, since it returns
			// otherwise; it starts the speed effects before the state becomes LockRush.
			SetSharkMoveState(m_SharkState.MovingFast);
			curState = m_SharkState.LockRush;
		}

		if(fightUI.IsPressedSpeedUp) {
			fightUI.SpeedMaskConrtoll (false);
		}
	}

	//rush to target
	private void RushToNpc() {
		if(!isRushing)
			return;

		// Turns toward the target by at most 120 degrees per second. With a fixed step of 0.02
		// seconds, that is 2.4 degrees per step, never overshooting because of Mathf.Min.
		var dir = (targetTrans.position - transform.position).normalized;
		var angle = Vector3.Angle(this.transform.forward, dir);
		var axis = Vector3.Cross(transform.forward, dir).normalized;
		var angleDelta = Mathf.Min(angle, BASE_ROTATE_SPEED_UP*Time.fixedDeltaTime);
		transform.Rotate(axis * angleDelta, Space.World);
		//rush back to 0
		Vector3 temp = transform.localEulerAngles;
		temp.z = 0f;
		transform.localEulerAngles = temp;
		
		// Until in range, speed grows by 50 units per second and is pulled back to maxSpeed if it
		// passes it, and the shark moves straight along dir.
		if(!IsCloseToAttack(targetTrans)) {
			if(curSpeed < maxSpeed)
				curSpeed += Time.fixedDeltaTime * ACCELERATED_SPEED;
			else if(curSpeed > maxSpeed)
				curSpeed = maxSpeed;
			transform.Translate(dir * curSpeed * Time.fixedDeltaTime, Space.World);
		}
		else {
			//成功吃到npc
			m_AudioManager.Instance.ChangeGameBgm(m_AudioManager.GameBgm.Water);

			// A target whose name starts with '8' is killed outright, either as an m_SmallFishAI
			// or through its m_NpcController.
			if(targetTrans.name[0] == '8') {
				animator.NormalAttackAnimShow();
				m_SmallFishAI tempFish = targetTrans.GetComponent<m_SmallFishAI>();
				if(tempFish != null)
					tempFish.FishDie();
				else
					targetTrans.GetComponent<m_NpcController>().SetDeadDirectly();
				AttackEndToIdel();
				isRushing = false;

				SpeedFxStateSet(false);
				SetNpcUnlock();
			}
			else {
				//success lock
				//clear forward,becase npc's position is y equals 0
				transform.position = targetTrans.position + (transform.position - targetTrans.position).normalized * AttackDisToNpc(targetTrans);

				// The name prefix before the first '_' decides whether the target is handled as a
				// boss.
				if(targetTrans.name.Split('_')[0] == "Boss") {
					var tempBoss = targetTrans.GetComponent<m_BossController>();
					SetPlayerToAttackState(tempBoss);
					tempBoss.SetNpcAttackState();
					isRushing = false;
				}
				else {
					var tempNpc = targetTrans.GetComponent<m_NpcController>();
					// An NPC whose HP is below one bite dies instantly. For example, CurHp 30
					// against AttackValue 40 dies in one bite, while 40 against 40 starts a fight.
					if(tempNpc.NpcInfo.CurHp < playerInfo.AttackValue) {
						animator.NormalAttackAnimShow();
						AttackEndToIdel();
						tempNpc.SetDeadDirectly();
						isRushing = false;

						SpeedFxStateSet(false);
						SetNpcUnlock();
						m_AudioManager.Instance.FishChew();
					}
					else {
						SetPlayerToAttackState(tempNpc);
						tempNpc.SetNpcAttackState();
						isRushing = false;
					}
				}
			}
		}
	}

	public float moveDirFloat { get { return moveDir.x; } }

	public static bool IsMovingState {
		get {
			return curState == m_SharkState.MovingIdel || curState == m_SharkState.MovingNormal || curState == m_SharkState.MovingFast;				
		}
	}

	/// <summary>
	/// Returns the frame displacement after sliding along surfaces hit by a raycast against
	/// moveRayLayer, starting 2 units behind the shark and reaching 6 units past the step. If the
	/// step would cross maxHeight, the shark is clamped to the ceiling, vertical motion is dropped
	/// and only the horizontal part of the normal is removed. Each slide recurses with times + 1,
	/// and a hit at times 3 returns zero. A zero velocity returns zero at once.
	/// </summary>
	public Vector3 GetVelocityChange(Vector3 direction, float velocity, int times) {
		Vector3 velocity_Vector = direction * velocity;
		if(velocity == 0) {
			return Vector3.zero;
		}

		if(transform.position.y + velocity_Vector.y > maxHeight) {
			//检测到y值出界之后 重新计算最大y值情况下的轨迹
			var temp_Position = transform.position;
			temp_Position.y = maxHeight;
			transform.position = temp_Position;
			velocity_Vector.y = 0;
			Ray ray = new Ray(transform.position - transform.forward * 2, new Vector3(direction.x,0,direction.z).normalized);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, velocity_Vector.magnitude + 6f, moveRayLayer)) {
				var normalizeNormal = hit.normal;
				normalizeNormal.y = 0;
				var dotVelocity = Vector3.Dot(normalizeNormal, velocity_Vector);
				velocity_Vector -= dotVelocity * normalizeNormal;
				if(times > 2) {
					return Vector3.zero;
				}
				velocity_Vector = GetVelocityChange(velocity_Vector.normalized, velocity_Vector.magnitude, times + 1);
			}
		}else {
			//ray
			Ray ray = new Ray(transform.position - transform.forward * 2, direction.normalized);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, velocity + 6f, moveRayLayer)) {
				var normal = hit.normal;
				var dotVelocity = Vector3.Dot(normal, velocity_Vector);
				velocity_Vector -= dotVelocity * normal;

				if(transform.position.y + velocity_Vector.y > maxHeight) {
					//collide angle need change to prevent
					Vector3 normalizeVector = new Vector3(1, 0, -normal.x/normal.z).normalized;
					Vector3 axis = Vector3.Cross(normal, normalizeVector).normalized;
					velocity_Vector = (velocity_Vector.x - velocity_Vector.y / axis.y * axis.x) / normalizeVector.x * normalizeVector;
				}

				if(times > 2) {
					return Vector3.zero;
				}
				velocity_Vector = GetVelocityChange(velocity_Vector.normalized, velocity_Vector.magnitude, times + 1);

			}
			
		}

		return velocity_Vector;
	}

	private void PlayerMove(float moveModeRatio) {
		var isBorder = playerController.IsBorderSpeedChange;
		float ratio = isBorder ? BORDER_MOVE_RATIO : NORMAL_MOVE_RATIO;
		// The multiplier is 0 in idle, 1 in normal and 2.5 in fast. Example: normalSpeed 10 with
		// input x 0.4 gives 10 × (1 − 0.4 × 0.25) = 9 in normal.
		float targetSpeed = normalSpeed * (1f - Mathf.Max(Mathf.Abs(moveDir.x), Mathf.Abs(moveDir.y)) * ratio) * moveModeRatio;
		// Speed steps toward the target by 50 units per second and can overshoot it by one frame's
		// step; the clamp keeps it between 0 and maxSpeed.
		if(curSpeed != targetSpeed) {
			var speedTrand = targetSpeed - curSpeed;
			if(speedTrand > 0) {
				curSpeed += Time.deltaTime * ACCELERATED_SPEED;
			}else {
				curSpeed -= Time.deltaTime * ACCELERATED_SPEED;
			}
		}
		curSpeed = Mathf.Clamp(curSpeed, 0f, maxSpeed);
		// The per-frame displacement along forward passes through surface sliding and the height
		// ceiling before it is applied.
		Vector3 velocity_Vector = GetVelocityChange(transform.forward, curSpeed * Time.deltaTime,0);
	
		transform.Translate(velocity_Vector,Space.World);

		//角速度更新
		var ratioRotate = isBorder ? BORDER_ROTATE_RATIO : NORMAL_ROTATE_RATIO;
		var max_Y = ROTATE_Y_MAX * ratioRotate;
		var max_X = ROTATE_X_MAX * ratioRotate;
		// Each turn speed ramps at 120 degrees per second toward its cap, and the cap can drop
		// when leaving the border, in which case it ramps down. Releasing the input resets that
		// axis to zero.
		if(moveDir.y == 0) {
			curRotateSpeed_y = 0;
		}else {
			if(curRotateSpeed_y < max_Y) {
				curRotateSpeed_y = Mathf.Min(curRotateSpeed_y + ROTATE_Y_MAX * Time.deltaTime, max_Y);
			}else if(curRotateSpeed_y > max_Y) {
				curRotateSpeed_y = Mathf.Max(curRotateSpeed_y - ROTATE_Y_MAX * Time.deltaTime, max_Y);
			}
			// Pitch turns about the local right axis with the sign of moveDir.y inverted.
			transform.Rotate(-moveDir.y * Vector3.right * curRotateSpeed_y * Time.deltaTime);
		}

		if(moveDir.x == 0) {
			curRotateSpeed_x = 0;
		}else{
			if(curRotateSpeed_x < max_X) {
				curRotateSpeed_x = Mathf.Min(curRotateSpeed_x + ROTATE_X_MAX * Time.deltaTime, max_X);
			}else if(curRotateSpeed_x > max_X) {
				curRotateSpeed_x = Mathf.Max(curRotateSpeed_x - ROTATE_X_MAX * Time.deltaTime, max_X);
			}
			// Yaw turns about world up, so steering sideways does not tilt the heading.
			transform.Rotate(moveDir.x * Vector3.up * curRotateSpeed_x * Time.deltaTime, Space.World);
		}

		animator.MoveWeightChange(moveDir, false);
		sharkOffset.MoveOffset(moveDir, false);
	}

	/// <summary>
	/// when ui btn up，changed to idle state
	/// </summary>
	/// <param name="IdelDir">Idel dir.</param>
	public void SetSharkMoveState(m_SharkState state,float IdelDir = 0) {
		if(!IsMovingState) {
			return;
		}

		switch(state) {
		case m_SharkState.MovingNormal:
			//speed effect
			if(fightUI.IsPressedSpeedUp) {
				fightUI.SpeedMaskConrtoll (false);
			}
			curState = m_SharkState.MovingNormal;
			SpeedFxStateSet(false);
			
			animator.SetMoveAnimationChangeEachOther(1);
			//camera
			m_CameraController.Instance.ChangeState(m_CameraController.CameraStates.Moving);
			//偶发
			StopRotate();
			break;
		case m_SharkState.MovingFast:
			if(curState == m_SharkState.MovingNormal || curState == m_SharkState.MovingIdel) {
				curState = m_SharkState.MovingFast;
				SpeedFxStateSet(true);
				m_AudioManager.Instance.ChangeGameBgm(m_AudioManager.GameBgm.speedUp);

				animator.SetMoveAnimationChangeEachOther(2);
				//camera
				m_CameraController.Instance.ChangeState(m_CameraController.CameraStates.Moving);
				//偶发
				StopRotate();
			}
			break;
		case m_SharkState.MovingIdel:
			//speed effect
			if(fightUI.IsPressedSpeedUp) {
				fightUI.SpeedMaskConrtoll (false);
			}
			curState = m_SharkState.MovingIdel;
			SpeedFxStateSet(false);
		
			if(IdelDir >= 0) {
				animator.SetMoveAnimationChangeEachOther(0);
			}else {
				animator.SetMoveAnimationChangeEachOther(3);
			}
			//camera
			m_CameraController.Instance.ChangeState(m_CameraController.CameraStates.Idel);
			m_AudioManager.Instance.ChangeGameBgm(m_AudioManager.GameBgm.Water);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Captures the start pose and a level end pose that RotateToTarget blends over
	/// ROTATE_STOP_TIME. The end position keeps the 3D distance but sets the shark level with the
	/// NPC: an NPC 3 units higher and 4 units away horizontally gives dis 5, placing the shark 5
	/// units away horizontally at the NPC's height.
	/// </summary>
	public void SetPlayerToAttackState(INpcAttackControll attackTarget) {
		attackNpc = attackTarget;
		SetSharkState(m_SharkState.Attack);
        SetNpcUnlock();

		isLookAtTarget = false;

		rotateTime = 0;
		originRotation = transform.rotation;
		Vector3 dirXy = (attackTarget.npcTrans.position - transform.position);
		dirXy.y = 0;
		dirXy.Normalize();
		targetRotation = Quaternion.LookRotation(dirXy);

		originPos = transform.position;
		float dis = Vector3.Distance(attackTarget.npcTrans.position, transform.position);
		targetPos = attackTarget.npcTrans.position - dirXy * dis;

		animator.AttackToMoveNormal();
		

		m_CameraController.Instance.ChangeState(m_CameraController.CameraStates.Attack);
        //attack npc because attack end delay,while you click escape it will be a little bit wrong.
		//不断地发射
        ResetMoveDir();
		//double task
		playerController.StopTouchState();
		//speedEffect set false
		SpeedFxStateSet(false);
		m_AudioManager.Instance.CheckIsSpeedUpAndSetNormalWhileAttack();

		isAttackNow = false;
	}

	/// <summary>
	/// Blends rotation and position linearly for 0.5 seconds. On the frame after the time is
	/// reached, it snaps to the end pose, shows the attack UI for attackNpc and stops. The body
	/// rotation lerps from its current value, so it converges faster than the linear blend.
	/// </summary>
	private void RotateToTarget() {
		if(!isLookAtTarget) {
			if(rotateTime >= ROTATE_STOP_TIME) {
				transform.rotation = Quaternion.Lerp(originRotation, targetRotation, 1);
				bodyTrans.localRotation = Quaternion.Lerp(bodyTrans.localRotation, Quaternion.identity, 1);
				transform.localPosition = Vector3.Lerp(originPos, targetPos, 1);
				rotateTime = ROTATE_STOP_TIME;
				fightUI.AttackShow(attackNpc);
				isLookAtTarget = true;

			}else {
				var normalizedTime = rotateTime / ROTATE_STOP_TIME;
				transform.rotation = Quaternion.Lerp(originRotation, targetRotation, normalizedTime);
				bodyTrans.localRotation = Quaternion.Lerp(bodyTrans.localRotation, Quaternion.identity, normalizedTime);
				transform.localPosition = Vector3.Lerp(originPos, targetPos, normalizedTime);
				rotateTime += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Subscribed to the UI attack-cooldown event; it queues a follow-up bite for the next
	/// animation event.
	/// </summary>
	public void SetWillAtttack() {
		willAttack = true;
	}

	/// <summary>
	/// attack btn handler
	/// </summary>
	private void PlayerAttackMethod() {
		if(!isAttackNow) {
			animator.AttackAnimShow();
			isAttackNow = true;
			npcWillLoseHp = true;
		} else {
			willAttack = true;
			npcWillLoseHp = true;
			if(!animator.isAnimationPlaying) {
				PlayerAttackAnimationEvent();
			}
		}
	}

	/// <summary>
	/// Runs at the impact frame of each bite. When the game is finished it ends the bite animation.
	/// </summary>
	public void PlayerAttackAnimationEvent() {
		m_CameraController.Instance.SetCameraShakeEffect();
		PlayAttackFx();
		//animation playend to callback
		if(m_GameManager.gameState == GameState.Finish) {
			animator.AttackToMoveNormal();
			isAttackNow = false;
		}

		if(curState == m_SharkState.Attack) {
			// A dead opponent ends the bite sequence without dealing more damage.
			if(attackNpc.NPC_Info.CurHp <= 0) {
				animator.AttackToMoveIdle();
				return;
			}
			// Damage and blood are applied at most once per press, because the flag is cleared
			// here.
			if(npcWillLoseHp) {
				attackNpc.BeAtttacked(playerInfo.AttackValue);
				
				ShowBloodEffect();

				npcWillLoseHp = false;
			}
			// A queued press chains another bite while the game runs; otherwise the attack
			// animation ends and isAttackNow resets.
			if(willAttack && m_GameManager.gameState == GameState.Run) {
				animator.AttackAnimShow();
				willAttack = false;
			} else {
				animator.AttackToMoveNormal();
				isAttackNow = false;
			}
		}
	}

	public Vector3 mouthPoint { get { return mouthBone.position; } }

	/// <summary>
	/// Creates mouthBone under the jaw bone found by path, offset by the scaled hold distance, and
	/// parents the blood effect to it with a zero local pose.
	/// </summary>
	private void InitBloodFx() {
		var mouthTrans = transform.Find(m_GameData.CurSharkID.ToString() + "/Bone0/Bone1/Bone_tou/Bone_zui");
		mouthBone = new GameObject("mouthBone").transform;
		mouthBone.parent = mouthTrans;
		mouthBone.localEulerAngles = Vector3.zero;
		mouthBone.localScale = Vector3.one;
		mouthBone.localPosition = Vector3.zero;
		mouthBone.localPosition += -transform.right * transform.localScale.x * HOLD_POINT_OFFSET_WITH_MOUTH;
		blood_Fx = Blood_fx.GetBloodFx(bloodPointTrans);
		blood_Fx.transform.parent = mouthBone;
		blood_Fx.transform.localPosition = Vector3.zero;
		blood_Fx.transform.localScale = Vector3.one;
		blood_Fx.transform.localEulerAngles = Vector3.zero;
	}

	public void ShowBloodEffect() {
		blood_Fx.ParticleShow();
	}

	/// <summary>
	/// The effect is parented to the shark, turned 180 degrees and given the shark's scale; on low
	/// quality it is disabled and flagged off.
	/// </summary>
	private void InitAttackFx() {
		var attackFxObj = Instantiate(m_ResourcesManager.LoadPrefab("Attack_Fx")) as GameObject;
		attackFx = attackFxObj.GetComponent<ParticleSystem>();
		attackFx.transform.parent = transform;
		attackFx.transform.localPosition = Vector3.zero;
		attackFx.transform.localEulerAngles = Vector3.up * 180;
		attackFx.transform.localScale = transform.localScale;
		if(QualityManager.CurrentQuality == Quality.Low) {			
			attackFx.gameObject.SetActiveRecursively(false);
			willShowAttackFx = false;
		}
	}

	/// <summary>
	/// Skips the effect when disabled, and does not restart it while it is still playing.
	/// </summary>
	private void PlayAttackFx() {
		if(willShowAttackFx && !attackFx.isPlaying)
			attackFx.Play();
	}

	public void SpeedFxStateSet(bool willShow) {
		if(willShow){
			speedFx.Play();
		} else{
			speedFx.Stop();
		}
	}

	private void InitSpeedFx() {
		var fxObj = Instantiate(m_ResourcesManager.LoadPrefab("Speed_Fx")) as GameObject;
		speedFx = fxObj.GetComponent<ParticleSystem>();
		var trans = fxObj.transform;
		trans.parent = transform;
		trans.localPosition = new Vector3(0,0,-0.2f);
		trans.localEulerAngles = Vector3.up * 180;
		trans.localScale = transform.localScale;
	}

	/// <summary>
	/// Static lock shared with the static lock helpers; null means nothing is locked.
	/// </summary>
	public static Transform targetTrans = null;

	/// <summary>
	/// Clears the lock only when the given transform is the current target, so the death of another
	/// NPC leaves the lock intact.
	/// </summary>
	public void ClearTargetTransForNpcDead(Transform target) {
		if(targetTrans == target) {
			targetTrans = null;
		}
	}

	/// <summary>
	/// Viewport depth of the current lock; a new candidate must be closer than this to take over.
	/// </summary>
	private static float disToNpc = 0;
	/// <summary>
	/// every frame check finished
	/// </summary>
	private void LockTagetCheck() {
		if(targetTrans == null) {
			return;
		}
		var angleForTarget = mainCam.WorldToViewportPoint(targetTrans.position);
		if(angleForTarget.x <= BORDER_LEFT || angleForTarget.x >= BORDER_RIGHT ||
			angleForTarget.y >= BORDER_UP || angleForTarget.y <= BORDER_DOWN ||
			angleForTarget.z <= 0 || angleForTarget.z >= PLAYER_CHASE_DIS) {
			targetTrans = null;
			SetNpcUnlock();
			disToNpc = angleForTarget.z;
		}else {
			disToNpc = angleForTarget.z;
		}
	}

    private static void SetNpcLock(Transform parent) {
		if(LockGuideHandler != null) {
			LockGuideHandler();
		}
	    m_FightSceneManager.Instance.LockShow(parent);
	}

	private static void SetNpcUnlock() {
	    m_FightSceneManager.Instance.LockHide();
	}

    /// <summary>
    /// Only in moving states. With no lock, any candidate inside the box is locked. With a lock, a
    /// candidate replaces it only if it is nearer. For example, a lock at depth 12 yields to a
    /// candidate at 8 but not to one at 15, and re-offering the current target just refreshes its
    /// depth.
    /// </summary>
    public static void LockObjChange(Transform trans)
    {
        if(!IsMovingState)
            return;

		if(targetTrans == null) {
			var angleForTarget = mainCam.WorldToViewportPoint(trans.position);
			if(angleForTarget.x > BORDER_LEFT && angleForTarget.x < BORDER_RIGHT &&
				angleForTarget.y < BORDER_UP && angleForTarget.y > BORDER_DOWN &&
				angleForTarget.z > 0 && angleForTarget.z < PLAYER_CHASE_DIS) {
				targetTrans = trans;
                SetNpcLock(targetTrans);
				disToNpc = angleForTarget.z;
			}
		}else {
			var angleForTarget = mainCam.WorldToViewportPoint(trans.position);
			if(angleForTarget.x > BORDER_LEFT && angleForTarget.x < BORDER_RIGHT &&
				angleForTarget.y < BORDER_UP && angleForTarget.y > BORDER_DOWN &&
				angleForTarget.z > 0 && angleForTarget.z < PLAYER_CHASE_DIS &&
				angleForTarget.z < disToNpc) {
				//if lock really need change renew
				if(targetTrans != trans) {
                    targetTrans = trans;
					SetNpcLock(targetTrans);
				}
				disToNpc = angleForTarget.z;
			}
		}
	}

	private float hpLoseTimer = 0;
	private float loseHpValue = 0;
	private float curLoseHpSum = 0f;
	/// <summary>
	/// Only in moving states and outside test mode. Fractional loss accumulates and whole points
	/// are subtracted. For example, a drain of 0.4 per tick gives 0.4, 0.8, then 1.2, so 1 HP is
	/// lost and 0.2 is carried over. Each tick comes once the timer reaches one second, one frame
	/// later.
	/// </summary>
	private void HpLoseContinue() {
		if(m_GameManager.Instance.IsTestMode || !IsMovingState) {
			return;
		}
		if(hpLoseTimer < LOSE_HP_TIME) {
			hpLoseTimer += Time.deltaTime;
		}else {
			curLoseHpSum += loseHpValue;
			if(curLoseHpSum >= 1f) {
				var wholeHp = (int)curLoseHpSum;
				curLoseHpSum -= wholeHp;
				ChangeHp(-wholeHp);
			}
			hpLoseTimer = 0f;
		}
	}

	private float rotateStopRatio = 0;

	//旋转衰减
	public void CheckAndSetRotateAttenuationIfStopMove() {
		if(curState == m_SharkState.MovingFast || curState == m_SharkState.MovingNormal) {
			stopRotateSpeed = Mathf.Abs(curRotateSpeed_x * moveDir.x);
			rotateDir = moveDir.x > 0 ? 1 : -1;
			isRotate = true;
			if(stopRotateSpeed > STOP_QUICK_SPEED) {
				rotateStopRatio = 1.0f;
			}else {
				rotateStopRatio = 0.4f;
			}
		}
	}

	private float curRotateTime = 0;
	/// <summary>
	/// Runs only in MovingIdel. It slows the coasting yaw each frame and stops it once the speed
	/// drops below zero. For example, 60 degrees per second at ratio 1 stops after about 0.5
	/// seconds.
	/// </summary>
	public void RotateUpdate() {
		if(curState == m_SharkState.MovingIdel && isRotate) {
			if(stopRotateSpeed < 0) {
				stopRotateSpeed = 0;
				isRotate = false;
			}else {
				stopRotateSpeed -= BASE_ROTATE_SPEED_UP * Time.deltaTime * rotateStopRatio;
				transform.Rotate(rotateDir * Vector3.up * stopRotateSpeed * Time.deltaTime, Space.World);
			}
		}
	}

	private float stopRotateSpeed;
	private bool isRotate = false;
	/// <summary>
	/// Sign of the coasting yaw, taken from moveDir.x when steering was released.
	/// </summary>
	private int rotateDir; //-1 left

	//停止旋转的秒数
	private const float ROTATE_STOP_TIME = 0.5f;
	//急停动画旋转速度
	private const float STOP_QUICK_SPEED = 50f;

	/// <summary>
	/// Called on every state change through SetSharkState and on most move-state changes, so
	/// coasting yaw never carries over into them.
	/// </summary>
	public void StopRotate() {
		isRotate = false;
	}
}
