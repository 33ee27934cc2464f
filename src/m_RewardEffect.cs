/*
 * Plays reward feedback on the game UI: a task-complete banner with three coins flying to a
 * target, and a multiplier badge with a label. TaskFinish picks one of three banner sprites, fades
 * it in and starts three staggered coin coroutines from the given origin to coinTo.
 * RewardMutibleSet shows the sprites for a multiplier count, or fades the value badge out when the
 * count is 0. The alpha tween finish handlers read the tween's value to tell a fade-in from a
 * fade-out: banner and label fade back out after fading in, and each object is deactivated once
 * faded out.
 */
using UnityEngine;
using System;
using System.Collections;

#pragma warning disable 414

public class m_RewardEffect : MonoBehaviour {
	
	const float COIN_MOVE_TIME = 1.0f;
	const int COIN_NUM = 3;
	
	#region Parameters
	
	[SerializeField] Transform coinTo;
	/// <summary>
	/// Start point of the coin flight, set on each TaskFinish call.
	/// </summary>
	Transform coinFrom;
	
	/// <summary>
	/// Set after the first coin effect; later calls stop any coins still in flight before starting
	/// new ones.
	/// </summary>
	bool isCoinEffectShow;
	Transform[] coinsTrans;
	
	TweenPosition taskPosTween;
	TweenPosition multibleLabelPosTween;
	
	TweenAlpha taskAlphaTween;
	TweenAlpha multibleLabelAlphaTween;
	TweenAlpha multibleValueAlphaTween;
	
	GameObject taskPosObj;
	GameObject multibleLabelObj;
	GameObject multibleValueObj;
	
	UISprite taskSprite;
	UISprite multibleValueSprite;
	UISprite multibleLabelSprite;

	#endregion
	
	#region Event
	
	void OnMultibleValueAlphaTweenFinished() {  
		// A value below 0.5 means the tween just played in reverse, so the badge is hidden; after
		// a fade-in it stays shown.
		if(multibleValueAlphaTween.value < 0.5) {  
			multibleValueObj.active = false;
		}
	}
	
	void OnMultibleLabelAlphaTweenFinished() {  
		// Above 0.5 means the fade-in just ended; reversing triggers this handler again, which
		// then hides the label.
		if(multibleLabelAlphaTween.value > 0.5f) {  
			multibleLabelAlphaTween.PlayReverse(true);
		}
		else {  
			multibleLabelObj.active = false;
		}
	}
	
	void OnTaskAlphaTweenTweenFinished() {  
		if(taskAlphaTween.value > 0.5) {  
			taskAlphaTween.PlayReverse(true);
		}
		else {  
			taskPosObj.active = false;
		}
	}
	
	#endregion
	
	#region MonoBehaviour
	
	void Awake() {
		InitData();
	}

	#endregion
	
	#region Init
	
	/// <summary>
	/// Inits the data.
	/// </summary>
	void InitData() {
		taskPosObj = transform.Find("Task_Sprite").gameObject;
		multibleLabelObj = transform.Find("MultibleLabel_Sprite").gameObject;
		multibleValueObj = transform.Find("MultibleValue_Sprite").gameObject;

		taskPosTween = taskPosObj.GetComponent<TweenPosition>();
		multibleLabelPosTween = multibleLabelObj.GetComponent<TweenPosition>();
		taskAlphaTween = taskPosObj.GetComponent<TweenAlpha>();
		multibleLabelAlphaTween = multibleLabelObj.GetComponent<TweenAlpha>();
		multibleValueAlphaTween = multibleValueObj.GetComponent<TweenAlpha>();
		
		taskSprite = taskPosObj.GetComponent<UISprite>();
		multibleValueSprite = multibleValueObj.GetComponent<UISprite>();
		multibleLabelSprite = multibleLabelObj.GetComponent<UISprite>();
		
		taskAlphaTween.onFinished.Add(new EventDelegate(OnTaskAlphaTweenTweenFinished));
		multibleLabelAlphaTween.onFinished.Add(new EventDelegate(OnMultibleLabelAlphaTweenFinished));
		multibleValueAlphaTween.onFinished.Add(new EventDelegate(OnMultibleValueAlphaTweenFinished));
		
		// The size matches the three coins ShowCoinEffect starts; Coin_0 to Coin_2 must
		// exist under this object.
		coinsTrans = new Transform[COIN_NUM];
		for (int i = 0; i < coinsTrans.Length; i++) {
			coinsTrans[i] = transform.Find("Coin_" + i);
		}
	}

	#endregion

	#region Coin Animation

	/// <summary>
	/// Waits delayTime, shows the coin, moves it along the straight line from coinFrom to coinTo
	/// over COIN_MOVE_TIME, then hides it and calls animationDone.
	/// </summary>
	IEnumerator CoinMoveAnimation(Transform target, float delayTime, Action animationDone) {
		yield return new WaitForSeconds(delayTime);
		target.gameObject.active = true;
		float coinTimer = 0.0f;
		// Progress per frame, e.g. 0.25 s puts the coin a quarter of the way; the loop can exit
		// short of 1, so the position is snapped to 1 after it.
		while (coinTimer < COIN_MOVE_TIME) {
			SetCoinPos(target, coinTimer / COIN_MOVE_TIME);
			yield return 0; //to ensure move
			coinTimer += Time.deltaTime;
		}
		SetCoinPos(target, 1.0f);
		target.gameObject.active = false;
		
		if (animationDone != null) {
			animationDone();
		}
	}
	
	/// <summary>
	/// 设置一个coin的位置
	/// </summary>
	/// <param name="coinTrans">Coin trans.</param>
	/// <param name="normalizedTime">Normalized time.</param>
	void SetCoinPos(Transform coinTrans, float normalizedTime) {
		coinTrans.position = Vector3.Lerp(coinFrom.position, coinTo.position, normalizedTime);
	}
	
	void ShowCoinEffect(Action AnimationDoneHandler) {
		
		if (isCoinEffectShow) {
			// StopAllCoroutines also cancels the earlier run's pending done callback, so only the
			// latest handler is called.
			StopAllCoroutines();
		} else {
			isCoinEffectShow = true;
		}
		
		StartCoroutine(CoinMoveAnimation(coinsTrans[0], 0.0f, null));
		StartCoroutine(CoinMoveAnimation(coinsTrans[1], 0.1f, null));
		// The last coin starts 0.2 s late and carries the done callback, so it fires about when
		// all three have arrived.
		StartCoroutine(CoinMoveAnimation(coinsTrans[2], 0.2f, AnimationDoneHandler));
	}

	#endregion

	public void TaskFinish(Action AnimationDoneHandler, Transform coinFrom) {
		this.coinFrom = coinFrom;
		
		// Random.Range with int arguments excludes the upper bound, so this picks Effect_Task_1 to
		// Effect_Task_3.
		taskSprite.spriteName = "Effect_Task_" + UnityEngine.Random.Range(1, 4);
		taskSprite.MakePixelPerfect();
		taskPosObj.active = true;
		taskPosTween.PlayForward(true);
		taskAlphaTween.PlayForward(true);
		
		ShowCoinEffect(AnimationDoneHandler);

		m_AudioManager.Instance.PlayContinueEatRewardEffect();
	}

	public void RewardMutibleSet(int multibleCount) {
		// A count of 0 only fades the value badge out; its finish handler then hides it.
		if (multibleCount == 0) {
			multibleValueAlphaTween.PlayReverse(true);
		} 
		else {
			if (!multibleValueObj.active)
				multibleValueObj.active = true;
			
			multibleLabelObj.active = true;
			// Sprite names are built from the count, e.g. 3 gives Effect_x3 and Effect_x3_Label.
			multibleValueSprite.spriteName = "Effect_x" + multibleCount;
			multibleValueSprite.MakePixelPerfect();
			multibleValueAlphaTween.PlayForward(true);
			
			multibleLabelSprite.spriteName = string.Format("Effect_x{0}_Label", multibleCount);
			multibleLabelSprite.MakePixelPerfect();
			multibleLabelAlphaTween.PlayForward(true);
			multibleLabelPosTween.PlayForward(true);

			m_AudioManager.Instance.PlayContinueEatRewardEffect();
		}
	}
}
