/*
 * Shows a floating health-cost number. LabelShow activates the object, sets the text and grows the
 * scale over 0.6 s, while Update moves it along m_Tools.BezierCurve through pos_0, pos_1 and
 * pos_2. When the grow tween finishes, OnTweenFinish plays it in reverse over 0.4 s, and when that
 * finishes it stops the motion and hides the object.
 */
using UnityEngine;

public class m_HealthCost : MonoBehaviour 
{
	const float growTime = 0.6f;
	const float shrinkTime = 0.4f;
	float totalTime;

	Vector3 pos_0 = new Vector3(0,40,0);
	Vector3 pos_1 = new Vector3(60, 140, 0);
	Vector3 pos_2 = new Vector3(80, 0, 0);

	bool isFoward;
	bool isTimerStart;
	float bezierTimer;

	UILabel label;
	TweenScale tweenScale;

	void Awake()
	{
		tweenScale = GetComponent<TweenScale> ();

		label = GetComponent<UILabel> ();

		tweenScale.onFinished.Add(new EventDelegate(OnTweenFinish));
		// 0.6 s of growth plus 0.4 s of shrinking equals this 1 s, so the curve parameter reaches
		// 1 as the shrink ends.
		totalTime = 1;
	}

	void Update()
	{
		BezierPosChange ();		
	}

	void BezierPosChange()
	{
		if(!isTimerStart)
			return;

		// Clamping holds the curve ratio at 1 once more than a second has passed, so the label
		// stops at the curve's last point instead of running past it.
		if(bezierTimer > totalTime)
		{
			bezierTimer = totalTime;
		}

		transform.localPosition = m_Tools.BezierCurve (pos_0, pos_1, pos_2, bezierTimer / totalTime);
		
		bezierTimer += Time.deltaTime;
	}

	/// <summary>
	/// isFoward tells the two tween ends apart: true after the grow step, false after the reverse
	/// step.
	/// </summary>
	void OnTweenFinish()
	{
		if(isFoward)
		{
			isFoward = false;

			tweenScale.duration = shrinkTime;
			tweenScale.PlayReverse(true);
		}
		else
		{
			isTimerStart = false;
			gameObject.active = false;
		}
	}

	public void LabelShow(int hpCost)
	{
		gameObject.active = true;

		label.text = hpCost.ToString();
		tweenScale.duration = growTime;
		isFoward = true;
		isTimerStart = true;
		bezierTimer = 0;
		tweenScale.PlayForward (true);
	}
}
