/*
 * Flies three coins from coinFrom to coinTo, one second each, started 0, 0.1 and 0.2 seconds
 * apart. When the last coin lands, it calls the caller's handler with the target level. If a new
 * call arrives while an effect is running, the coroutines are stopped, the coins hidden, and the
 * handler fired at once with the interrupted level before the effect restarts.
 */
using UnityEngine;
using System.Collections;

public class m_levelUpEffect : MonoBehaviour {
	
	private const float COIN_MOVE_TIME = 1f;
	private const int COIN_NUM = 3;
	
	[SerializeField]
	private Transform coinTo = null;
	
	[SerializeField]
	private Transform coinFrom = null;

	/// <summary>
	/// Set when an effect starts and cleared only by the coroutine that carries the handler.
	/// </summary>
	private bool isCoinEffectShow = false;
	private Transform[] coinsTrans;
	/// <summary>
	/// The level reported when the effect ends, whether it completes or is interrupted.
	/// </summary>
	private int lastLevel;
	
	
	void Awake() {
		InitData();
	}
	
	private void InitData() {
		coinsTrans = new Transform[COIN_NUM];
		for(int i = 0; i < coinsTrans.Length; i++) {
			// Expects children named Coin_0 to Coin_2 under this transform.
			coinsTrans[i] = transform.Find("Coin_" + i.ToString());
		}
	}
	/// <summary>
	/// 显示拿硬币的动画
	/// </summary>
	/// <param name="AnimationDoneHandler">Animation done handler.</param>
	/// <param name="targetLevel">Target level.</param>
	public void ShowCoinEffect(System.Action<int> AnimationDoneHandler, int targetLevel) {
		if(isCoinEffectShow) {
			StopAllCoroutines();
			for(int i =0 ; i < coinsTrans.Length; i++) {
				coinsTrans[i].gameObject.active = false;
			}
			// Finishes the interrupted run by reporting its level, but through the handler passed
			// to this call, not the one from the earlier call.
			AnimationDoneHandler(lastLevel);
		} else {
			isCoinEffectShow = true;
		}
		lastLevel = targetLevel;
		StartCoroutine(CoinMoveAnimation(coinsTrans[0], 0));
		StartCoroutine(CoinMoveAnimation(coinsTrans[1], 0.1f));
		// Only the third coin carries the handler. Starting 0.2 s late and moving for 1 s, it
		// lands last, about 1.2 s after the call.
		StartCoroutine(CoinMoveAnimation(coinsTrans[2], 0.2f, AnimationDoneHandler));
	}
	
	//从一个点到另一个点的硬币移动
	private IEnumerator CoinMoveAnimation(Transform target, float delayTime, System.Action<int> animationDone = null) {
		yield return new WaitForSeconds(delayTime);
		target.gameObject.active = true;
		float coinTimer = 0;
		while(coinTimer < COIN_MOVE_TIME) {
			// The timer divided by the move time gives the lerp fraction, for example 0.5 s gives
			// the midpoint.
			SetCoinPos(target,coinTimer / COIN_MOVE_TIME);
			// Waits one frame; Time.deltaTime is added after the wait, so the first frame draws
			// the coin at coinFrom.
			yield return 0;
			coinTimer += Time.deltaTime;
		}
		// The loop exits before the fraction reaches 1, so this snaps the coin exactly onto coinTo
		// before hiding it.
		SetCoinPos(target, 1);
		target.gameObject.active = false;
		if(animationDone != null) {
			animationDone(lastLevel);
			isCoinEffectShow = false;
		}
		
		
	}
	/// <summary>
	/// 硬币移动位置
	/// </summary>
	/// <param name="coinTrans">Coin trans.</param>
	/// <param name="normalizedTime">Normalized time.</param>
	private void SetCoinPos(Transform coinTrans, float normalizedTime) {
		// Reads both anchors' world positions on each frame, so a moving coinFrom or coinTo is
		// followed.
		coinTrans.position = Vector3.Lerp(coinFrom.position, coinTo.position, normalizedTime);
	}
}
