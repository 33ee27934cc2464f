/*
 * Runs one larger NPC fish as a per-frame state machine. Update dispatches on `state` to one of
 * these behaviours: wandering, returning to its area, chasing the player, turning into an attack,
 * or sinking after death. StateChanger sets `state` for the moving, escaping, chasing and attack
 * states; the death methods set it directly. While moving, behaviour depends on `curLevel`, which
 * InitData computes by comparing the NPC's level with the player's. Lower fish flee the player,
 * higher fish may take the chase from the current hunter, and equal fish only wander. InitData has
 * to run before the first active Update, because it sets speed, chase range, the Animation
 * component and level.
 */
using UnityEngine;

public class m_NpcController : MonoBehaviour,INpcAttackControll,IChangeNPCState {
	/// <summary>
	/// Not a true constant: InitData sets it to the character's MoveSpeed times the global fish
	/// speed factor.
	/// </summary>
	private float NPC_MOVESPEED;
	/// <summary>
	/// So large that once a flee vector is added to the unit target direction it dominates; Drive
	/// normalizes the sum before turning.
	/// </summary>
	private const float ESCAPE_WEIGHT = 10000.0f;
	/// <summary>
	/// Used as the wander radius around bornPoint, the leash distance that triggers Escaping, and
	/// the distance scale in the flee weights.
	/// </summary>
	private const float REFRESH_WIDTH = 50.0f;
	private const float ROTATE_SPEED = 280.0f;
	private const float NPC_ATTACK_INTERVAL = 1.0f;
	private float minCheckDis = 2.0f;
	private Vector3 bornPoint;
	private bool escapeFlag = false;
	private float finalSpeed;
	private m_NpcState state = m_NpcState.Moving;
	private SharkLevel curLevel;
	private Vector3 nextPos;
	private float tgtSpeed = 0;
	private float speed = 0;
	private const float CHASE_ROTATE_FACTOR = 20F;
	/// <summary>
	/// Layer mask passed to Physics.Raycast when checking the straight path to a new wander point.
	/// </summary>
	private const int RAY_CAST_LAYER = 0x70200;
	/// <summary>
	/// Seconds a ForceDisChase call keeps this fish from starting a chase.
	/// </summary>
	private const float DIS_CHASE_TIME = 2.0f;
	private Vector3 chasingOriginPos;
	private float chaseRange;
	private FishPool pool;
	private m_CharactorInfo npcInfo;
	private Animation m_Anim;
	private bool isRushEscape=false;
	private Vector3 escapePos;
	private float rushTimer=0;
	private bool isLookAtPlayer=false;
	private float rotateTime;
	private int lastAttackIndex=0;
	private Quaternion originRotation;
	private Quaternion targetRotation;
	private bool isForceDisChase;
	private float disChaseTimer;
	/// <summary>
	/// The body sinks at one unit per second for this long before removal, so it ends about five
	/// units below where it died.
	/// </summary>
	public const float DEAD_BODY_VANISH_TIME = 5.0F;
	private float deadTimer;
	public m_CharactorInfo NpcInfo {
		get {
			return npcInfo;
		}
	}
	void Awake(){
		SetNpcInVisible ();
		// The GameObject name must parse as an integer character ID that indexes the data table;
		// otherwise int.Parse throws.
		SetFishScale (int.Parse(gameObject.name));
	}
	private void SetFishScale(int ID){
		transform.localScale = m_DataManager.Instance._Data_Charactor[ID].ModelScale*Vector3.one;
	}

	private void Update () {
		if(m_GameManager.gameState!=GameState.Run){				//游戏暂停状态
			return;
		}
		StateAction (state);
	}
	/// <summary>
	/// 状态切换(控制鲨鱼移动，逃跑，追逐，暂停，攻击，死亡)
	/// </summary>
	/// <param name="curState">Current state.</param>
	private void StateAction(m_NpcState curState){
		// Pause has no action, so a paused NPC neither moves nor turns.
		switch(curState){
		case m_NpcState.Moving:
			FishMoveAction ();
			break;
		case m_NpcState.Escaping:
			FishEscapeMethod ();
			break;
		case m_NpcState.Chasing:
			ChasingState ();
			break;
		case m_NpcState.Pause:
			break;
		case m_NpcState.Attack:
			RotateToPlayer ();
			break;
		case m_NpcState.Dead:
			DeadAction ();
			break;
		default:
			break;
		}
	}
	//移动，逃离过程中的冲刺计时
	private void RushTimer(){
		if (isRushEscape) {
			rushTimer += Time.deltaTime;
			// A rush lasts until 0.6 s have accumulated, and the 1.5x speed boost applies only
			// during that window. rushTimer restarts from 0 when a flee starts.
			if (rushTimer > m_GameManager.NpcRushEscapeTime) {
				isRushEscape = false;
			}
		}
	}
	//逃离过程
	private void FishEscapeMethod(){
		Vector3 tgtDir = escapePos - transform.position;		//获取当前位置到之前逃跑点的方向矢量
		Vector3 newDir = tgtDir.normalized;
		// Arriving within minCheckDis (2 units) of the escape point hands control back to Moving;
		// speed still eases down on this frame.
		if (tgtDir.magnitude < minCheckDis) {
			tgtSpeed = 0;
			StateChanger (m_NpcState.Moving);
		} else {
			tgtSpeed = NPC_MOVESPEED;
		}
		// Eases speed toward the target by a fraction 2*deltaTime of the gap; at 60 fps that is
		// about 3.3% per frame, so starts and stops are gradual.
		speed = Mathf.Lerp (speed, tgtSpeed, 2.0f * Time.deltaTime);
		RushTimer ();
		if (isRushEscape) {
			finalSpeed = speed * m_GameManager.NpcRushEscapeFactor;
		} else {
			finalSpeed = speed;
		}
		Drive (newDir, finalSpeed);
		// Every movement handler ends with this call, so the shark controller can re-aim at this
		// fish each frame.
		m_SharkController.LockObjChange (transform);
	}
	//检查是否偏离出生点，50m后设置为逃跑目标点
	private void CheckMovingToSwitchEscapingState(){
		// Leash check: once more than 50 units from bornPoint, the fish heads back to a random
		// point on the 50-unit circle around it.
		if (Vector3.Distance (transform.position, bornPoint) > REFRESH_WIDTH) {
			// The offset has y of 0 and is normalized, so escapePos lies at bornPoint's height
			// exactly REFRESH_WIDTH away in the XZ plane.
			escapePos = bornPoint + new Vector3 (UnityEngine.Random.Range (-1f, 1f), 0, UnityEngine.Random.Range (-1f, 1f)).normalized * REFRESH_WIDTH;
			StateChanger (m_NpcState.Escaping);
		}
	}
	//npc移动方法
	public void FishMoveAction() {					//NPC的移动逻辑和鲨鱼的控制逻辑
		Vector3 tgtDir = nextPos - transform.position;								//获取当前位置到目标位置的矢量
		Vector3 newDir = tgtDir.normalized;												//获取当前位置到目标位置的矢量的方向矢量
		// Equal-level fish skip all reaction to the player and only wander.
		if (curLevel != SharkLevel.Equal) {
			float dis = Vector3.Distance (m_SharkController.PlayerTrans.position, transform.position);
			if (curLevel == SharkLevel.Lower) {
				if (dis < m_GameManager.fishEscapeDistance) {
					// escapeFlag makes the rush start once per encounter; it is only cleared when
					// the player is beyond REFRESH_WIDTH.
					if (!escapeFlag) {
						escapeFlag = true;
						isRushEscape = true;
						rushTimer = 0;
					}
					Vector3 flee3D = transform.position - m_SharkController.PlayerTrans.position;
					flee3D.y = 0.0f;
					// The flee weight grows as the player gets closer. For example, dis 10 gives
					// 10000*(40/50)=8000 added along the horizontal away-from-player direction.
					newDir += flee3D.normalized * ESCAPE_WEIGHT * ((REFRESH_WIDTH - dis) / REFRESH_WIDTH);
				} else if (dis < REFRESH_WIDTH) {
					if (escapeFlag) {
						Vector3 flee3D = transform.position - m_SharkController.PlayerTrans.position;
						flee3D.y = 0.0f;
						// After an escape has begun, the weight in this band is 1-(50-dis)/50. For
						// example, dis 30 gives 10000*0.6=6000.
						newDir += flee3D.normalized * ESCAPE_WEIGHT * (1 - (REFRESH_WIDTH - dis) / REFRESH_WIDTH);
					}
				} else {
					// Beyond 50 units the encounter ends, so the next approach triggers a fresh
					// rush.
					if (escapeFlag) {
						escapeFlag = false;
						isRushEscape = false;
					}
				}
				// Runs after the flee logic, so a fleeing fish pushed more than 50 units from
				// bornPoint switches to Escaping.
				CheckMovingToSwitchEscapingState ();
			} else {
				if(m_SharkController.IsMovingState&&dis< chaseRange&& !isForceDisChase){	//如果鲨鱼在移动状态且进行围捕，并且距离足够近
					float hunterDis = m_SharkController.Instance.CurHunterDisToPlayer;
					// A negative hunter distance is treated as "no fish is chasing"; this fish
					// becomes the chaser directly.
					if (hunterDis < 0) {
						StateChanger (m_NpcState.Chasing);
						m_SharkController.Instance.PlayerBeChasedControll(this);
					} else {
						// Takes over only when closer than the current hunter; the old hunter is
						// stopped first so only one fish is registered as chasing.
						if (dis < hunterDis && m_SharkController.Instance.Hunter != null) {
							m_SharkController.Instance.Hunter.StopChasing (false);
							StateChanger (m_NpcState.Chasing);
							m_SharkController.Instance.PlayerBeChasedControll(this);
						}
					}
				}else
					DisChaseTimer();	
			}

		}
			// Reaching the wander target picks a new one; the speed target drops to 0 for this
			// frame.
			if (tgtDir.magnitude < minCheckDis) {
				tgtSpeed = 0;
				FishMovePosChange ();
			} else {
				tgtSpeed = NPC_MOVESPEED;
			}
			speed = Mathf.Lerp (speed, tgtSpeed, 2.0f * Time.deltaTime);
			RushTimer ();
			if (isRushEscape) {
				finalSpeed = speed * m_GameManager.NpcRushEscapeFactor;
			} else {
				finalSpeed = speed;
			}
			Drive (newDir, finalSpeed);
		m_SharkController.LockObjChange (transform);						//如果鲨鱼面对自己，则设置鲨鱼朝向自己
	}
	//移动状态下位置转换
	private void FishMovePosChange(){												//让鱼到达目的地后重新选择目标
		if (pool != null) {							//如果NPC属于随机刷新模式，保持位置在自己的范围内
			nextPos = bornPoint + new Vector3(UnityEngine.Random.Range(-1f,1f),0,UnityEngine.Random.Range(-1f,1f)).normalized * REFRESH_WIDTH;
		} else {								//若NPC属于直接创建并设置目标点，则需要检测路径上是否有阻挡
			nextPos = bornPoint + new Vector3(UnityEngine.Random.Range(-1f,1f),0,UnityEngine.Random.Range(-1f,1f)).normalized * REFRESH_WIDTH;
			Vector3 realDir = nextPos - transform.position;						//计算出鱼到目标地点的方向矢量
			// If the path is blocked, nextPos becomes the current position. The next frame is then
			// within minCheckDis and picks again.
			if (Physics.Raycast (transform.position, realDir.normalized, realDir.magnitude, RAY_CAST_LAYER)) {
				nextPos = transform.position;
			}
		}
	}
	/// <summary>
	/// NPC被动攻击者切换到攻击状态
	/// </summary>
	public void SetNpcAttackState(){						//切换到攻击状态
		StateChanger (m_NpcState.Attack);
		isLookAtPlayer = false;
		rotateTime = 0;
		// The turn interpolates from this fixed starting rotation, not from the current one, so
		// RotateToPlayer progresses linearly with time.
		originRotation = transform.rotation;						
		// For the object named "1003", the target is perpendicular to the direction to the player
		// (a cross product with the fish's up), so it faces sideways.
		if (gameObject.name == "1003") {
			targetRotation = Quaternion.LookRotation (Vector3.Cross (m_SharkController.PlayerTrans.position - transform.position, transform.up));
		} else {
			Vector3 offset = m_SharkController.PlayerTrans.position - transform.position;
			// Zeroing y keeps the attack turn to yaw only.
			offset.y = 0;
			targetRotation = Quaternion.LookRotation (offset);
		} 
	}
	//攻击
	private void RotateToPlayer(){
		if (!isLookAtPlayer) {
			// Once LookAtToAttackTime has elapsed, the rotation is clamped to the target and the
			// attack starts once; isLookAtPlayer stays true until the next SetNpcAttackState.
			if (rotateTime >= m_GameManager.LookAtToAttackTime) {
				rotateTime = m_GameManager.LookAtToAttackTime;
				isLookAtPlayer = true;
				StartAttackMethod ();
			}
			// The lerp factor is elapsed/total. For example, with a 0.5 s turn, 0.25 s in, the
			// fish is halfway between its start and target rotations.
			transform.rotation = Quaternion.Lerp (originRotation, targetRotation, rotateTime / m_GameManager.LookAtToAttackTime);
			rotateTime += Time.deltaTime;
		}
	}
	/// <summary>
	/// 攻击开始
	/// </summary>
	public void StartAttackMethod(){
		m_Anim.CrossFade ("Attack_1", 0.1f);
		// Starting from index 1 lets the first ChangeDifferentAttack pick any of the three
		// attacks.
		lastAttackIndex = 1;
	}
	/// <summary>
	/// Npc攻击动画事件
	/// </summary>
	public void AttackAnimationEvent(){
		// Invoked from the attack animation; each invocation applies one hit, and stray events
		// after death or outside Attack only reset the animation.
		if (state == m_NpcState.Dead) {			//NPC死亡
			m_Anim.CrossFade (AnimationName.DEAD, 0.2f, PlayMode.StopAll);
			return;
		}
		if (state != m_NpcState.Attack) {		//NPC不切换攻击动画状态
			m_Anim.CrossFade (AnimationName.MOVE_NORMAL,0.3f,PlayMode.StopAll);
			return;
		}
		// Damage is AttackValue times the ratio, truncated toward zero and negated. For example,
		// 15*0.5=7.5 becomes -7.
		m_SharkController.Instance.ChangeHpInFight ((int)(-npcInfo.AttackValue*m_FightSceneManager.npcAttackRatio));
		if (m_SharkController.playerInfo.CurHp <= 0) {
			m_Anim.CrossFade (AnimationName.MOVE_NORMAL,0.3f,PlayMode.StopAll);
		}else{
			ChangeDifferentAttack ();
		}
	}
	/// <summary>
	/// 随机切换攻击方式
	/// </summary>
	private void ChangeDifferentAttack(){
		int newAttackIndex;
		bool crossFadeFlag = true;
		// Attacks 2 and 3 are always followed by attack 1. After attack 1, Random.Range(1,4) picks
		// 1, 2 or 3, since the integer upper bound is exclusive.
		if (lastAttackIndex == 2 || lastAttackIndex == 3) {
			newAttackIndex = 1;
		} else {
			newAttackIndex = UnityEngine.Random.Range (1, 4);
			if (newAttackIndex == 1) {
				// Picking 1 again issues no new crossfade.
				crossFadeFlag = false;
			}
		}
		lastAttackIndex = newAttackIndex;
		if (crossFadeFlag) {
			m_Anim.CrossFade ("Attack_" + newAttackIndex, 0.2f, PlayMode.StopSameLayer);
		}
	}
	/// <summary>
	/// NPC被攻击处理
	/// </summary>
	/// <param name="attackValue">Attack value.</param>
	public void BeAtttacked(int attackValue){								//鱼被攻击，血量减少
		npcInfo.CurHp -= attackValue;
		// HP is clamped at 0 before death handling, so the UI never sees a negative value.
		if (npcInfo.CurHp <= 0) {
			npcInfo.CurHp = 0;
			FishDie ();
			m_FightUIController.Instance.fightUI.AttackHide ();
			m_CameraController.Instance.ChangeState (m_CameraController.CameraStates.Idel);
		}
		// Runs on every hit, including the killing one, after death handling.
		m_FightUIController.Instance.fightUI.UpdateNpcHpDynamic (NpcInfo, attackValue);
	}
	//强制非围捕状态的计时
	private void DisChaseTimer(){
		if (isForceDisChase) {
			// The suppression lasts until the accumulated frame time reaches 2 s, then chasing may
			// start again.
			if (disChaseTimer >= DIS_CHASE_TIME) {
				isForceDisChase = false;
			} else {
				disChaseTimer += Time.deltaTime;
			}
		}
	}
	/// <summary>
	/// 强制切换至非围捕状态
	/// </summary>
	public void ForceDisChase(){
		isForceDisChase = true;
		disChaseTimer = 0;
	}
	/// <summary>
	/// 追击状态
	/// </summary>
	private void ChasingState(){
		// Gives up the chase after travelling more than 80 m from where it started. The check
		// compares squared distances, hence the limit squared.
		if (m_Tools.GetDistanceSqr (transform.position, chasingOriginPos) > m_GameManager.fishChasingMaxDistance * m_GameManager.fishChasingMaxDistance) {
			StopChasing (false);
		} else {
			if (!m_SharkController.IsMovingState) {		//鲨鱼不在移动状态
				// When the shark is not moving, the chase survives only if the shark is
				// lock-rushing this fish.
				if (m_SharkController.curState != m_SharkState.LockRush || m_SharkController.targetTrans != this.transform) {
					StopChasing (false);
				}
			}
			if (m_SharkController.IsCloseToAttack(transform)) {		//鲨鱼进入可攻击的距离
				// Snaps the fish onto the line from the player, at exactly the attack distance the
				// shark controller reports for this fish.
				transform.position = m_SharkController.PlayerTrans.position + (transform.position - m_SharkController.PlayerTrans.position).normalized * m_SharkController.AttackDisToNpc(transform);
				// The player is first released from being chased, then put into attack against
				// this fish, and only then does the NPC enter its own attack turn.
				m_SharkController.Instance.PlayerBeChasedControll (null);
				m_SharkController.Instance.SetPlayerToAttackState (this);
				SetNpcAttackState ();
				// The chase can change height, so the wander targets are moved to the current
				// height before moving resumes.
				PosLevelCheck ();
				return;
			} else {
				Vector3 tgtDir = (m_SharkController.PlayerTrans.position - transform.position).normalized;

				transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (tgtDir), Time.deltaTime * CHASE_ROTATE_FACTOR);
				// Translate moves along the fish's own forward axis, which has just been turned
				// toward the player.
				transform.Translate(Vector3.forward * NPC_MOVESPEED * Time.deltaTime);
			}
		}
		// Not reached when the attack starts, because that branch returns early.
		m_SharkController.LockObjChange (transform);
	}
	/// <summary>
	/// 停止追逐玩家
	/// </summary>
	/// <param name="isAttack">是否被玩家打断（用于判定Npc是否移动出屏幕范围）</param>
	public void StopChasing(bool isAttack){					
		StateChanger (m_NpcState.Moving);
		m_SharkController.Instance.PlayerBeChasedControll (null);
		PosLevelCheck ();
		// An off-screen fish whose chase ended by itself is disabled; one interrupted by an attack
		// stays active.
		if(!m_Tools.IsPosInView(transform.position)&&!isAttack){
			SetNpcInVisible ();
		}
	}
	//纠正Npc的Y值
	private void PosLevelCheck(){
		bornPoint.y = transform.position.y;
		nextPos.y = transform.position.y;
	}
	/// <summary>
	/// 切换至输入状态
	/// </summary>
	private void StateChanger(m_NpcState curState){				//状态切换（移动，逃跑，追逐，死亡等等）
		// Pause leaves state unchanged, and Dead is not handled here; SetDeadAction and
		// SetDeadDirectly set it directly.
		switch(curState){
		case m_NpcState.Moving:			//鱼游动状态
			state = m_NpcState.Moving;
			// Only entering Moving changes the animation; the other states keep whatever is
			// playing.
			m_Anim.CrossFade(AnimationName.MOVE_NORMAL,0.3f);
			break;
		case m_NpcState.Escaping:		//逃跑状态
			state = m_NpcState.Escaping;
			break;
		case m_NpcState.Chasing:		//鱼被追赶状态
			// Chase origin for the maximum-distance check in ChasingState.
			chasingOriginPos = transform.position;
			state = m_NpcState.Chasing;
			break;
		case m_NpcState.Pause:			//鱼暂停状态
			break;
		case m_NpcState.Attack:			//鱼攻击状态
			state = m_NpcState.Attack;
			break;
		default:
			break;
		}
	}
	//npc死亡表现
	private void DeadAction(){
		if (deadTimer < DEAD_BODY_VANISH_TIME) {
			transform.position-= Vector3.up*Time.deltaTime;
			deadTimer += Time.deltaTime;
		} else {
			RemoveDeadBody ();
		}
	}
	/// <summary>
	/// 设置鱼死亡表现
	/// </summary>
	private void SetDeadAction(){
		// The death clip plays at double speed.
		m_Anim [AnimationName.DEAD].speed = 2.0f;
		m_Anim.CrossFade (AnimationName.DEAD,0.2f, PlayMode.StopAll);
		deadTimer = 0;
		PoolObj_Blood fishdeadEffect = PoolManager.Instance.GetBloodPool ().GetGameObject ();
		// The blood effect is parented at the fish's origin and scale, so it sinks with the body.
		fishdeadEffect.transform.parent = transform;
		fishdeadEffect.transform.localPosition = Vector3.zero;
		fishdeadEffect.transform.localScale = transform.localScale;
		// Setting Dead last hands the body to DeadAction, which sinks it and then removes it.
		state = m_NpcState.Dead;
	}
	/// <summary>
	/// 设置忽略死亡动画，直接从原地死亡
	/// </summary>
	public void SetDeadDirectly(){
		// Unlike FishDie, there is no sinking phase and the body is removed at once; the rewards
		// and shark bookkeeping are repeated here.
		state = m_NpcState.Dead;
		int addGold=m_GameData.UpdateCoins (npcInfo.GoldReward);
		GoldPool.Instance.ShowGoldEffect (addGold);
		m_FightUIController.Instance.UpdateGold ();
		int fishID = int.Parse (gameObject.name);
		m_TaskManager.Instance.TaskCountAddCheck (fishID);

		m_SharkController.Instance.ClearTargetTransForNpcDead (transform);
		m_FightSceneManager.Instance.CheckEatFishContinue ();
		m_SharkController.Instance.ShowBloodEffect ();
		m_SharkController.Instance.ChangeHpInFight (npcInfo.RecoverHp);

		// Integer division groups IDs by thousands. For example, 8012/1000=8 goes to the factory's
		// task-fish removal, while 1003/1000=1 plays death and is removed via RemoveDeadBody.
		if (fishID / 1000 == 8) {
			m_FightSceneManager.Instance.fishFactory.RemoveDeadTaskFish (this);
		} else {
			m_Anim [AnimationName.DEAD].speed = 2.0f;
			m_Anim.CrossFade (AnimationName.DEAD, 0.2f, PlayMode.StopAll);
			RemoveDeadBody ();
		}
	}
	/// <summary>
	/// 鱼死亡
	/// </summary>
	public void FishDie(){
		SetDeadAction ();
		int addGold=m_GameData.UpdateCoins (npcInfo.GoldReward);
		GoldPool.Instance.ShowGoldEffect (addGold);
		m_FightUIController.Instance.UpdateGold ();
		int fishID = int.Parse (gameObject.name);
		m_TaskManager.Instance.TaskCountAddCheck (fishID);
		
		m_SharkController.Instance.ClearTargetTransForNpcDead (transform);
		m_SharkController.Instance.ChangeHpInFight (npcInfo.RecoverHp);
		// Only this path also sends the shark from its attack back to idle, since FishDie is
		// reached from BeAtttacked during a fight.
		m_SharkController.Instance.AttackEndToIdel ();
		m_FightSceneManager.Instance.CheckEatFishContinue ();
	}
	//Npc死亡后销毁
	public void RemoveDeadBody(){
		// Pooled fish return to their FishPool; fish with no pool go back to the factory's
		// random-fish removal.
		if (pool != null) {
			pool.RemoveFish (this);
		} else {
			m_FightSceneManager.Instance.fishFactory.RemoveRandomFish (this);
		}
	}
	private enum SharkLevel{
		Lower,
		Equal,
		Higher
	}
	// 行进方法
	private void Drive(Vector3 direction,float speed){
		// A zero direction moves and turns nothing, so the fish stops for that frame regardless of
		// speed.
		if (direction.Equals(Vector3.zero)) {
			return;
		}
		Vector3 normalDir = direction.normalized;									//计算新的方向
		// The sign of the cross product's y component tells whether turning about the up axis
		// toward the new direction is positive or negative.
		Vector3 dirCrossValue = Vector3.Cross (transform.forward,normalDir).normalized;	//利用叉乘判定前方矢量旋转到新方向矢量最终是顺时针还是逆时针
		int rotateDir = (dirCrossValue.y > 0) ? 1 : -1;									//顺时针记为1，逆时针记为-1
		float realedRotateSpeed =ROTATE_SPEED * Time.deltaTime;											//旋转速度已乘时间差
		float angle = Vector3.Angle (normalDir, transform.forward);				//计算出前方矢量旋转到新方向矢量所旋转的角度
		// Clamps the step to avoid overshooting. At 280°/s and 60 fps the step is about 4.67°, so
		// a 3° gap is closed in one step of exactly 3°.
		if (realedRotateSpeed > angle) {											//若旋转速度已乘时间差并大于计算出的角度，则表示可以直接转向到新方向上
			realedRotateSpeed = angle;
		}
		// Translation happens before rotation, so each frame moves along the heading held at the
		// start of the frame.
		transform.Translate (Vector3.forward*speed* Time.deltaTime);
		transform.Rotate (rotateDir * Vector3.up*realedRotateSpeed,Space.Self);
	}
	/// <summary>
	/// 用于复用鱼后重置鱼
	/// </summary>
	public void ResetNpc(Vector3 bornPoint,m_CharactorInfo npcInfo,bool randomPos){
		gameObject.SetActiveRecursively (true);
		this.npcInfo = npcInfo;
		float x, y, z;
		if (randomPos) {
			y = bornPoint.y;
			// The random placement is a square up to ±50 units in x and z around bornPoint, at
			// bornPoint's height.
			x = bornPoint.x + UnityEngine.Random.Range (-1f, 1f) * REFRESH_WIDTH;
			z = bornPoint.z + UnityEngine.Random.Range (-1f, 1f) * REFRESH_WIDTH;
		} else {
			y = bornPoint.y;
			x = bornPoint.x;
			z = bornPoint.z ;
		}
		transform.localPosition = new Vector3 (x, y, z);
		transform.localEulerAngles = Vector3.zero;
		string npcName = gameObject.name;
		// Looks for a child named after this object containing "Bone0" or "Bone_0", and applies a
		// different fixed bone rotation for each naming.
		Transform boneTrans = transform.Find (string.Format ("{0}/{1}", npcName, "Bone0"));
		if (boneTrans == null) {
			boneTrans = transform.Find (string.Format ("{0}/{1}", npcName, "Bone_0"));
			boneTrans.localEulerAngles = new Vector3 (0, 90, 0);
		} else {
			boneTrans.localEulerAngles = new Vector3 (0, 90, -90);
		}
		// Setting the target to the current position makes the first Moving frame pick a fresh
		// wander point.
		nextPos = transform.position;
		isLookAtPlayer = false;
		StateChanger (m_NpcState.Moving);
		if(!m_Tools.IsPosInView(transform.position)){
			SetNpcInVisible ();
		}
	}
	/// <summary>
	/// 如果Npc的位置发生移动改变bornpos
	/// </summary>
	public void ChangeBornPoint(Vector3 bornPoint){
		this.bornPoint = bornPoint;
	}
	/// <summary>
	/// 初始化基本数据
	/// </summary>
	/// <param name="pool">Pool.</param>
	/// <param name="npcInfo">Npc info.</param>
	/// <param name="bornPoint">Born point.</param>
	public void InitData(FishPool pool,m_CharactorInfo npcInfo,Vector3 bornPoint){
		this.pool = pool;
		this.npcInfo = npcInfo;
		this.bornPoint = bornPoint;
		// These values must be set before Update runs, since movement, chase range and every
		// animation call depend on them.
		NPC_MOVESPEED = npcInfo.MoveSpeed*m_GameManager.FISH_MOVE_SPEED;
		chaseRange = npcInfo.AttackDistance;
		m_Anim = transform.Find (gameObject.name).GetComponent<Animation> ();
		this.npcInfo = npcInfo;
		// Level is fixed here against the player's level at init time; later changes to the
		// player's level are not seen.
		if (npcInfo.Level > m_SharkController.playerInfo.Level) {
			curLevel = SharkLevel.Higher;
		} else if (npcInfo.Level < m_SharkController.playerInfo.Level) {
			curLevel = SharkLevel.Lower;
		} else {
			curLevel = SharkLevel.Equal;
		}
	}
	public void StopAttack(){
		PosLevelCheck ();
		StateChanger (m_NpcState.Moving);
	}
	/// <summary>
	/// 获取当前状态
	/// </summary>
	/// <value>The state of the current.</value>
	public m_NpcState CurState{
		get{ 
			return state;
		}
	}
	public Transform npcTrans{
		get{
			return transform;
		}
	}
	public m_CharactorInfo NPC_Info{
		get{ 
			return  npcInfo;
		}
	} 
	//设置npc可见
	public void SetNpcVisible(){			
		this.enabled = true;
	}
	//设置Npc不可见
	public void SetNpcInVisible(){
		// Chasing or dead fish keep their script running off-screen, so the chase resolves and the
		// body still sinks and gets removed.
		if (CurState != m_NpcState.Chasing && CurState != m_NpcState.Dead) {		//如果npc不在追击状态且没有死亡，禁用脚本
			this.enabled = false;
		}
		// The instance check lets this run from Awake when no shark controller instance exists.
		if(m_SharkController.Instance!=null){
			if (m_SharkController.curState != m_SharkState.LockRush || m_SharkController.targetTrans != this.transform) {			//如果目标不是自己就不用切换攻击对象
				m_SharkController.Instance.ClearTargetTransForNpcDead (transform);
			}
		}
	}
}
