/*
 * Tracks hunting tasks for the current shark using eight tasks from m_DataManager's Data_Task.
 * Each task is an int array holding target shark id, hunt count and gold reward at indexes 0, 1
 * and 2. TaskCountAddCheck counts kills whose id matches the current target, updates the progress
 * label, and when the count is reached plays the reward effect and advances the task. The icon and
 * label for the new task are redrawn only when the alpha tween finishes its forward run, after
 * which the tween plays in reverse.
 */
using UnityEngine;

public class m_TaskManager : m_MonoSingleton<m_TaskManager> {
	
	private const int TARGET_SHARK_ID = 0;
	private const int HUNT_COUNT = 1;
	private const int GOLD_REWARD = 2;
	
	private const int Task_LAST_INDEX = 7;
	private const int CIRCULATION_COUNT = 4;
	
	private UISprite sharkIcon;
	private UILabel progressLabel;
	private int curTaskIndex;
	private int[][] tasksInfos;
	private int curCount;
	/// <summary>
	/// Receives the next task's target shark id each time the task advances.
	/// </summary>
	public System.Action<int> updateTaskID;
	
	private TweenAlpha tweenAlpha;
	
	
	public int InitTaskSharkID {
		// The target shark id of the current shark's first task, read straight from the data
		// rather than from tasksInfos.
		get{return m_DataManager.Instance._Data_Task[m_GameData.CurSharkID].Task_0[0];}
	}
	
	protected override void Init ()
	{
		base.Init ();
		InitData();
	}
	
	private void InitData() {
		Transform taskTrans = transform.Find("Task");
		sharkIcon = taskTrans.Find("TargetShark_Sprite").GetComponent<UISprite>();
		progressLabel = taskTrans.Find("Progress_Label").GetComponent<UILabel>();
		tweenAlpha = taskTrans.GetComponent<TweenAlpha>();
		// Registers OnTaskTweenFinished before any task can finish, so every later PlayForward
		// reaches it.
		tweenAlpha.SetOnFinished(OnTaskTweenFinished);
		curTaskIndex = 0;
		curCount = 0;
		SetTaskData(m_GameData.CurSharkID);
		InitTaskUI();
	}
	/// <summary>
	/// 设置tasksInfos
	/// </summary>
	/// <param name="sharkID">Shark ID.</param>
	private void SetTaskData(int sharkID) {
		Data_Task dataTask = m_DataManager.Instance._Data_Task[sharkID];
		// Eight slots, one per task field, matching Task_LAST_INDEX + 1.
		tasksInfos = new int[8][];
		tasksInfos[0] = dataTask.Task_0;
		tasksInfos[1] = dataTask.Task_1;
		tasksInfos[2] = dataTask.Task_2;
		tasksInfos[3] = dataTask.Task_3;
		tasksInfos[4] = dataTask.Task_4;
		tasksInfos[5] = dataTask.Task_5;
		tasksInfos[6] = dataTask.Task_6;
		tasksInfos[7] = dataTask.Task_7;		
	}
	
	public void TaskCountAddCheck(int ID) {
		int[] curTaskInfo = tasksInfos[curTaskIndex];
		// Kills of any other id leave the count and label untouched.
		if(curTaskInfo[TARGET_SHARK_ID] == ID) {
			curCount++;
			UpdateTaskInfo(curTaskInfo);
			// The check is for equality; reaching the count moves the task on and resets curCount
			// to 0 at once, so the count never runs past it.
			if(curCount == curTaskInfo[HUNT_COUNT]) {
				// Copied into a local so the reward callback pays this task's gold even though
				// ChangeTaskToNext switches tasks right after.
				int goldReward = curTaskInfo[GOLD_REWARD];
				m_FightUIController.Instance.rewardEffect.TaskFinish(()=>{
					m_GameData.UpdateTaskBonus(goldReward);
					m_FightUIController.Instance.UpdateGemAndGold();
				},
				sharkIcon.transform);
				m_AudioManager.Instance.PlayTaskDoneEffect();
				ChangeTaskToNext();
			}
		}
	}
	
	private void InitTaskUI() {
		int[] curTask = tasksInfos[curTaskIndex];
		// The icon sprite is named after the target id, for example target 3 gives "Task_3".
		sharkIcon.spriteName = "Task_" + curTask[0].ToString();
		sharkIcon.MakePixelPerfect();
		progressLabel.text = string.Format("{0}/{1}", curCount, curTask[1]);
	}
	
	private void ChangeTaskToNext() {
		if(curTaskIndex == Task_LAST_INDEX) {
			// After the last task, index 7, the index wraps to 8 − 4 = 4, so tasks 4 to 7 repeat
			// forever while tasks 0 to 3 play once.
			curTaskIndex = (Task_LAST_INDEX + 1) - CIRCULATION_COUNT;
		} else {
			curTaskIndex++;
		}
		if(updateTaskID != null) {
			updateTaskID(tasksInfos[curTaskIndex][0]);
		}
		curCount = 0;
		// The label is not redrawn here; the forward run ends in OnTaskTweenFinished, which
		// redraws the UI for the new index.
		tweenAlpha.PlayForward();
	}
	
	private void OnTaskTweenFinished() {
		// Acts only at the end of the forward run, so the reverse run it starts does not trigger
		// another redraw.
		if(tweenAlpha.direction == AnimationOrTween.Direction.Forward) {
			InitTaskUI();
			tweenAlpha.PlayReverse();
		}
	}
	
	public void UpdateTaskInfo(int[] taskInfo) {
		int huntCount = taskInfo[HUNT_COUNT];
		// Uses the curCount field with the given task's hunt count, for example "3/5".
		progressLabel.text = string.Format("{0}/{1}", curCount, huntCount);
	}
}
