/*
 * Shows a floating "+N" label. LabelShow activates it and scales it up over 0.6 s, and the finish
 * callback then reverses the scale over 0.4 s before deactivating it. While active, Update moves
 * the label along a quadratic Bezier curve from pos_0, via control point pos_1, to pos_2 over
 * totalTime (1 s). IsEffectShow stays true from LabelShow until the shrink ends.
 */
using UnityEngine;

public class m_GoldEffect : MonoBehaviour
{
    public bool IsEffectShow
    {
        get { return isTimerStart; }
    }

    private const float growTime = .6f;
    private const float shrinkTime = .4f;
    private float totalTime;

    private bool isFoward;
    private bool isTimerStart;
    private float bezierTimer;
    private UILabel label;
    private TweenScale tweenScale;
    private Vector3 pos_0 = new Vector3(0, 0, 0);
    private Vector3 pos_1 = new Vector3(80, 140, 0);
    private Vector3 pos_2 = new Vector3(120, 0, 0);
    private void Awake()
    {
        tweenScale = GetComponent<TweenScale>();
        label = GetComponent<UILabel>();
        tweenScale.onFinished.Add(new EventDelegate(OnTweenFinish));
        totalTime = 1;
    }
    private void Update()
    {
        BezierPosChange();
    }

    private void BezierPosChange()
    {
        if (!isTimerStart)
        {
            return;
        }
        // Clamping keeps the curve at its end point once 1 s has passed; at 0.5 s the label sits
        // at t = 0.5.
        if (bezierTimer > totalTime)
        {
            bezierTimer = totalTime;
        }
        transform.localPosition = m_Tools.BezierCurve(pos_0, pos_1, pos_2, bezierTimer / totalTime);
        bezierTimer += Time.deltaTime;
    }
    private void OnTweenFinish()
    {
        // Both the grow and the shrink fire this same callback, and isFoward tells which one just
        // ended.
        if (isFoward)
        {
            isFoward = false;
            tweenScale.duration = shrinkTime;
            tweenScale.PlayReverse(true);
        }
        else
        {
            isTimerStart = false;
            gameObject.SetActiveRecursively(false);
        }
    }
    /// <summary>
    /// 成功收益飘字效果
    /// </summary>
    public void LabelShow(int GoldReward)
    {
        gameObject.SetActiveRecursively(true);
        label.text = "+" + GoldReward.ToString();
        tweenScale.duration = growTime;
        isFoward = true;
        isTimerStart = true;
        // Resetting the timer restarts the curve from pos_0 on each call, even mid-animation.
        bezierTimer = 0;
        tweenScale.PlayForward(true);
    }
}
