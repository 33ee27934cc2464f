/*
 * Initializes saved preferences, then polls each frame until waitTime has passed and
 * Platform.GetTimeLeft() turns negative, and only then loads the main scene asynchronously.
 */
using UnityEngine;
using System.Collections;

public class m_InitiateSceneManager : MonoBehaviour
{
    void Start()
    {
        m_PlayerPrefsManager.Init();
        StartCoroutine(LoadSceneAsync(m_LoadingManager.MAIN_SCENE));
    }

    IEnumerator LoadSceneAsync(string name)
    {
        // With waitTime 0, the elapsed check passes from the first frame with nonzero deltaTime.
        float waitTime = 0;
        float curTime = 0;
        while (true)
        {
            yield return 0;
            curTime = curTime + Time.deltaTime;

            if (curTime > waitTime && Platform.GetTimeLeft() < 0)
            {
                break;
            }
        }
            
        Application.LoadLevelAsync(name);
    }
}
