/*
 * Animates a boss gold reward. The panel scales and moves in, and when its move ends the gold
 * sound plays and every coin flies to a target. When the last coin's tween ends, the gold UI
 * updates and the effect hides.
 */
using UnityEngine;

public class m_BossGoldReward : MonoBehaviour
{
		[SerializeField]
		private Transform moveTargetTrans;
		private TweenScale tweenScale;
		private TweenPosition tweenPosition;
		private Transform[] coinTrans;
		private Vector3[] startPos; 
		private TweenPosition[] goldTweens;

		private void Awake ()
		{
				Init ();
		}

		private void Init ()
		{
				// Coins are expected as children named Coin_0 to Coin_n-1. Each one's start
				// position is saved, and its tween destination is set to the target's
				// localPosition.
				Transform rewardCompents = transform.Find ("TweenScale");
				tweenScale = rewardCompents.GetComponent<TweenScale> ();
				tweenPosition = rewardCompents.GetComponent<TweenPosition> ();

				coinTrans = new Transform[rewardCompents.childCount];
				startPos = new Vector3[coinTrans.Length];
				goldTweens = new TweenPosition[coinTrans.Length];
				for (int i = 0; i < coinTrans.Length; i++) {
						coinTrans [i] = rewardCompents.Find ("Coin_" + i);
						startPos [i] = coinTrans [i].localPosition;
						goldTweens [i] = coinTrans [i].GetComponent<TweenPosition> ();
						goldTweens [i].to = moveTargetTrans.localPosition;
				}
				tweenPosition.onFinished.Add(new EventDelegate(GoldShowTweenDone));
				// Needs at least one coin, since Length - 1 indexes the last. The finish depends
				// on that coin's tween alone.
				goldTweens [goldTweens.Length - 1].onFinished.Add (new EventDelegate (OnAllOfTweenDone));
		}

		public void RewardEffectShow ()
		{
				gameObject.SetActiveRecursively (true);
				tweenScale.PlayForward(true);
				tweenPosition.PlayForward (true);
				// Snaps the coins back to their saved start, so a repeat show begins from the same
				// layout.
				SetCoinStartPos ();
		}

		public void SetCoinStartPos ()
		{
				for(int i = 0 ; i < coinTrans.Length ; i++){
						coinTrans[i].localPosition = startPos[i];	
				}
		}
		
		private void GoldShowTweenDone ()
		{
				m_AudioManager.Instance.PlayGoldEffect ();
				for (int i = 0; i < goldTweens.Length; i++) {
						goldTweens [i].PlayForward (true);
				}
		}
		
		private void OnAllOfTweenDone ()
		{
				m_FightUIController.Instance.UpdateGold ();
		gameObject.SetActiveRecursively (false);
		}




}
