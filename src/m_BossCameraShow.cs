/*
 * A trigger that runs a short boss reveal when a boss is present whose ID differs from the last
 * one shown here. It pauses the game, runs a black flicker, moves a child camera from StartPoint
 * to EndPoint over one second and holds for two. A second flicker then resumes the game and hides
 * that camera.
 */
using UnityEngine;
using System.Collections;

public class m_BossCameraShow : MonoBehaviour 
{
    const float CameraTime = 1.0f;
    const float waitShowTime = 2.0f;

    int curBossID;
    float timer = 0;

    Transform startTrans;
    Transform endTrans;
    Transform camTrans;

    void Awake()
    {
        InitData();
    }

    void OnTriggerEnter(Collider other)
    {
        // Storing the boss ID makes later entries for the same boss do nothing.
        if (m_BossRefresh.HaveBossNow && curBossID != m_BossRefresh.curBossID)
        {
            curBossID = m_BossRefresh.curBossID;
            m_GameManager.gameState = GameState.Pause;
            m_BlackBoardUI.Instance.BlackFlicker(new EventDelegate.Callback(PlayBossCameraEffect), true);
        }
    }

    void PlayBossCameraEffect()
    {
        StartCoroutine(IEBossCameraSet());
    }

    IEnumerator IEBossCameraSet()
    {
        camTrans.gameObject.active = true;
        timer = 0;

        while (timer < CameraTime)
        {
            CameraPosSet(timer/CameraTime);

            timer += Time.deltaTime;

            yield return 0;
        }
        // Forcing the end pose at 1 puts the camera exactly on EndPoint, since the loop exits with
        // timer somewhere past one second.
        timer = CameraTime;
        CameraPosSet(1);
        yield return new WaitForSeconds(waitShowTime);
        m_BlackBoardUI.Instance.BlackFlicker(new EventDelegate.Callback(BackToNormalState), false);
    }

    void BackToNormalState()
    {
        m_GameManager.gameState = GameState.Run;
        camTrans.gameObject.active = false;
    }
    
    /// <summary>
    /// Position and Euler angles are interpolated separately; a normalizedTime of 0.5 puts the
    /// camera halfway between the two child points.
    /// </summary>
    void CameraPosSet(float normalizedTime)
    {
        camTrans.localPosition = Vector3.Lerp(startTrans.localPosition, endTrans.localPosition, normalizedTime);
        camTrans.localEulerAngles = Vector3.Lerp(startTrans.localEulerAngles, endTrans.localEulerAngles, normalizedTime);
    }

    private void InitData()
    {
        startTrans = transform.Find("StartPoint");
        endTrans = transform.Find("EndPoint");
        camTrans = transform.Find("Camera");
    }
}
