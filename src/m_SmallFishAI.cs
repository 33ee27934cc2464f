/*
 * Moves one small schooling fish under its m_FishGroups. Each frame FishMoveMethod combines a pull
 * toward the group's targetPosition, a random wobble once near it, and separation and alignment
 * from the group's other active fish, then Drive turns the fish about the up axis and moves it
 * forward. All weights and distances come from the group, and each fish exposes position and its
 * last movement for siblings to read. InitData must set the group before the script is enabled,
 * ResetNpc repositions the fish on reuse, and FishDie pays rewards and removes the fish from its
 * group.
 */
using System;
using UnityEngine;

public class m_SmallFishAI : MonoBehaviour , IChangeNPCState{
	private const float fishRadius = 5;
	private const float RANDOM_DIRECTION_CHANGE_TIME = 1f;//修改此变量值以应对小鱼群无重心问题
	private const float minMoveCheck = 2f;
	private m_CharactorInfo npcInfo;
	private float randomTimer;
	public int groupId;
	private m_NpcState state = m_NpcState.Moving;
	[SerializeField]
	private m_FishGroups curGroup;
	private Vector3 randomDir = Vector3.zero;
	private float tgtSpeed=0;
	private float speed=0;
	public m_NpcState CurState {
		get {
			return state;
		}
	}
	//设置小鱼可见
	public void SetNpcVisible(){
		this.enabled = true;
	}
	//设置小鱼不可见
	public void SetNpcInVisible(){
		this.enabled = false;
		if(m_SharkController.Instance!=null){
			if (m_SharkController.curState != m_SharkState.LockRush || m_SharkController.targetTrans != this.transform) {			//如果目标不是自己就不用切换攻击对象
				m_SharkController.Instance.ClearTargetTransForNpcDead (transform);
			}
		}
	}
	/// <summary>
	/// Overwritten in InitData from the character's MoveSpeed times the global fish speed factor.
	/// </summary>
	public float moveSpeed = 5;
	public float rotateSpeed = 180;

	/// <summary>
	/// Last frame's velocity (direction times speed); other fish sum it for alignment.
	/// </summary>
	private Vector3 myMovement = Vector3.zero;

	public Vector3 position
	{
		get { return transform.position; }
	}

	public Vector3 movement
	{
		get { return myMovement; }
	}
	/// <summary>
	/// 小鱼初始化
	/// </summary>
	/// <param name="bornPoint">Born point.</param>
	public void ResetNpc(Vector3 bornPoint){						//小鱼重置位置，防止被集火攻击后重新开始新的群体
		state = m_NpcState.Moving;
		gameObject.SetActiveRecursively (true);
		// The wider y range spreads fish more vertically. The point is then scaled by a random
		// float from 0 to 5, so fish start within fishRadius of bornPoint.
		Vector3 tgtPos = new Vector3 (UnityEngine.Random.Range (-0.5f, 0.5f), UnityEngine.Random.Range (-1f,1f), UnityEngine.Random.Range (-0.5f, 0.5f)).normalized;
		transform.position = bornPoint+tgtPos * UnityEngine.Random.Range(0,fishRadius);
	}
	/// <summary>
	/// 初始化小鱼属性
	/// </summary>
	/// <param name="group">Group.</param>
	/// <param name="npcInfo">Npc info.</param>
	public void InitData(m_FishGroups group,m_CharactorInfo npcInfo,bool willSmallFishHaveAnimation){
		curGroup = group;
		this.npcInfo = npcInfo;
		moveSpeed = npcInfo.MoveSpeed*m_GameManager.FISH_MOVE_SPEED;
		SetFishScale (int.Parse(gameObject.name));
		if (willSmallFishHaveAnimation) {
			// A random start time in the swim clip keeps school members out of step with each
			// other.
			transform.Find (gameObject.name).GetComponent<Animation> () [AnimationName.MOVE_NORMAL].normalizedTime = UnityEngine.Random.value;
		}
	}
	void Awake(){
		SetNpcInVisible ();
	}
	private void Update () {
		if (state == m_NpcState.Dead || m_GameManager.gameState!=GameState.Run) {		//死亡或游戏暂停状态
			return;
		}
		FishMoveMethod ();
	}
	//设置小鱼的体型
	private void SetFishScale(int ID){
		transform.localScale = m_DataManager.Instance._Data_Charactor[ID].ModelScale*Vector3.one;
	}
	//小鱼状态切换
	private void StateAction(){
		if (state == m_NpcState.Dead) {
			return;
		}
		FishMoveMethod ();
	}
	//小鱼群指向
	private Vector3 GetGroupMovement() {
		var fishList = curGroup.fishList;
		Vector3 separation = Vector3.zero;
		Vector3 alignment = Vector3.zero;
		// The list includes this fish itself; its zero offset adds nothing to separation, but its
		// own movement is added to alignment.
		for (int i = 0;i < curGroup.fishList.Count;i++){
			m_SmallFishAI otherFish = fishList[i];
			if(!otherFish.gameObject.active){
				continue;
			}
			Vector3 fleeVector = position - otherFish.position;

			// The weight 1-d/keepDistance pushes apart when closer than keepDistance and pulls
			// together beyond it. For example, with keepDistance 4, d=2 gives +0.5 and d=8 gives
			// -1.
			separation += fleeVector.normalized * (1 - fleeVector.magnitude / curGroup.keepDistance);
			alignment += otherFish.movement;
		}
		return (separation * curGroup.keepWeight + alignment * curGroup.moveWeight).normalized;
	}
	//小鱼移动方法
	private void FishMoveMethod() {
		Vector3 fleeVector = curGroup.targetPosition - position;
		float dist = fleeVector.sqrMagnitude;
		Vector3 targetVector = fleeVector.normalized * curGroup.targetWeight;

		// Inside targetCloseDistance the pull shrinks in proportion to the remaining distance, and
		// the random wobble keeps the school milling around the target.
		if (dist < curGroup.targetCloseDistance * curGroup.targetCloseDistance)
		{
			targetVector *= fleeVector.magnitude / curGroup.targetCloseDistance;
			targetVector += GetRandomDirection();
		}

		Vector3 movement = (targetVector + GetGroupMovement()).normalized;
		// Within 2 units of the target the speed eases to 0 through the same lerp used for
		// acceleration.
		if (dist < minMoveCheck * minMoveCheck) {
			tgtSpeed = 0;
		} else {
			tgtSpeed = moveSpeed;
		}

		speed = Mathf.Lerp (speed, tgtSpeed, 2.0f * Time.deltaTime);
		Drive (movement, speed);
		m_SharkController.LockObjChange (transform); //如果鲨鱼面对自己，则设置鲨鱼朝向自己
	}
	private Vector3 GetRandomDirection() {													//获取混乱指向
		if (randomTimer < RANDOM_DIRECTION_CHANGE_TIME) {									//由于如果每一次更新都重新计算random的话会出现小鱼无重心问题，所以直接将Update改为1s，1s更新小朝向一次
			randomTimer += Time.deltaTime;
		} else {
			randomTimer = 0;
			randomDir = new Vector3(UnityEngine.Random.Range(-1f,1f),0,UnityEngine.Random.Range(-1f,1f)).normalized * curGroup.randomWeight;
		}
		return randomDir;
	}
	/// <summary>
	/// 小鱼死亡
	/// </summary>
	public void FishDie(){
		state = m_NpcState.Dead;
		m_SharkController.Instance.ChangeHpInFight (npcInfo.RecoverHp);
		int addGold=m_GameData.UpdateCoins (npcInfo.GoldReward);
		GoldPool.Instance.ShowGoldEffect (addGold);
		m_FightUIController.Instance.UpdateGold ();
		// The fish is removed before the group refreshes, so the refresh works from the reduced
		// list.
		curGroup.RemoveSmallFish (this);								//小鱼死亡时从鱼群移除，并重新获取新的兄弟
		curGroup.RefreshFish ();
		int fishID = int.Parse (gameObject.name);
		m_TaskManager.Instance.TaskCountAddCheck (fishID);
		m_AudioManager.Instance.FishChew();
		
		m_SharkController.Instance.ClearTargetTransForNpcDead (transform);
		m_SharkController.Instance.ShowBloodEffect ();
		m_FightSceneManager.Instance.CheckEatFishContinue ();
	}
	/// <summary>
	/// 小鱼的行进方法
	/// </summary>
	/// <param name="direction">Direction.</param>
	/// <param name="speed">Speed.</param>
	private void Drive(Vector3 direction,float speed){								//行进方法
		Vector3 normalDir = direction;						//计算出当前方向矢量
		// Turning ignores the vertical part, so fish only yaw; myMovement still records the full
		// direction.
		normalDir.y = 0;
		Vector3 dirCrossValue = Vector3.Cross (transform.forward,normalDir);	//利用叉乘判定前方矢量旋转到新方向矢量最终是顺时针还是逆时针
		int rotateDir = (dirCrossValue.y > 0) ? 1 : -1;											//顺时针记为1，逆时针记为-1
		float realedRotateSpeed =rotateSpeed * Time.deltaTime;											//旋转速度已乘时间差
		float angle = Vector3.Angle (normalDir, transform.forward);				//计算出前方矢量旋转到新方向矢量所旋转的角度
		if (angle != 0) {													//若角度==0，则不会旋转
			if (realedRotateSpeed > angle) {												//若旋转速度已乘时间差并大于计算出的角度，则表示可以直接转向到新方向上
				realedRotateSpeed = angle;
			}
			transform.Rotate (rotateDir * Vector3.up * realedRotateSpeed, Space.Self);
		}
		// Movement is along the fish's own forward axis after the turn, not along the requested
		// direction.
		transform.Translate (Vector3.forward*speed* Time.deltaTime);						
		myMovement = direction * speed;																//记录当前帧的速度
	}	
}
