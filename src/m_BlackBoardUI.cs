/*
 * Drives a full-screen fade overlay with one TweenAlpha. Each public call activates the overlay,
 * blocks the back button, can enable a collider that swallows clicks, and replaces the tween's
 * finish listeners. Forward play fades to black and reverse play fades back. The back button is
 * re-enabled when the fade completes, and a reverse fade also hides the overlay.
 */
using UnityEngine;

public class m_BlackBoardUI : m_MonoSingleton<m_BlackBoardUI>
{
#region field
		private TweenAlpha alphaTween;
		private bool isPlayingFoward;
		private EventDelegate.Callback FlickCallback;
		private BoxCollider backCollider;
		/// <summary>
		/// Sets the seconds for each half of a flicker, so a full flicker takes 0.6 s.
		/// </summary>
		private float pingPongTimeOnce =0.3f;
#endregion

		protected override void Awake ()
		{
				base.Awake ();
		
		}

		protected override void Init ()
		{
				// Expects a child named TweenAlpha that carries a BoxCollider. That collider is
				// what blocks input during fades.
				alphaTween = transform.Find ("TweenAlpha").GetComponent<TweenAlpha> ();
				backCollider = alphaTween.GetComponent<BoxCollider> ();
		}

		private void OnFinishedSet (EventDelegate.Callback callBack)
		{
				if (callBack != null)
						alphaTween.onFinished.Add (new EventDelegate (callBack));

		}

		private void OnFinishClear ()
		{
				alphaTween.onFinished.Clear ();
		}
		public void NormalToBlack (EventDelegate.Callback callBack, float duration, bool colliderEnabled = true)
		{
				gameObject.SetActiveRecursively (true);
				BackListenerDisable ();
				alphaTween.duration = duration;
				alphaTween.PlayForward (true);
				
				backCollider.enabled = colliderEnabled;
				// Clearing first stops a listener from an earlier fade firing here. The caller's
				// callback is added ahead of the back-button re-enable.
				OnFinishClear ();
				OnFinishedSet (callBack);
				OnFinishedSet (BackListnerEnable);
		}

		public void BlackToNormal (EventDelegate.Callback callBack, float duration, bool colliderEnabled = true)
		{
				gameObject.SetActiveRecursively (true);
				BackListenerDisable ();
				alphaTween.duration = duration;
				alphaTween.PlayReverse (true);
				
				backCollider.enabled = colliderEnabled;
				OnFinishClear ();
				OnFinishedSet (callBack);
				OnFinishedSet (BackListnerEnable);
				// Hides the overlay after a fade back to normal. NormalToBlack leaves it shown.
				OnFinishedSet (BlackBoardDisable);
		}

		public void BlackFlicker (EventDelegate.Callback callBack, bool colliderEnabled = true)
		{

				gameObject.SetActiveRecursively (true);
				BackListenerDisable ();
				FlickCallback = callBack;
				OnFinishClear ();
				alphaTween.PlayForward (true);
				alphaTween.duration = pingPongTimeOnce;
				backCollider.enabled = colliderEnabled;
				// OnFlickFinished stays registered for both halves, because nothing clears it
				// between the forward and reverse plays.
				OnFinishedSet (OnFlickFinished);
				isPlayingFoward = true;
		}
		
		private void OnFlickFinished ()
		{
				// On the first finish (fully black), starts the reverse and runs the caller's
				// callback while the screen is covered. On the second finish, it restores the back
				// button and hides the overlay.
				if (isPlayingFoward) {
						isPlayingFoward = false;
						alphaTween.PlayReverse (true);
						if (FlickCallback != null) {
								FlickCallback ();
						}
			
				} else {
						BackListnerEnable ();
						BlackBoardDisable ();
				}
			
		}
		
		
		private void BackListnerEnable ()
		{
				m_BackListener.CanUseBackBtn = true;
		}
		
		private void BackListenerDisable ()
		{
				m_BackListener.CanUseBackBtn = false;
		}

		private void BlackBoardDisable ()
		{
				gameObject.SetActiveRecursively (false);
		}
}
