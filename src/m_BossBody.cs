/*
 * When enabled, waits five seconds and swaps the material of each direct child of the first child
 * to the Custom/UnitFade shader. It then lowers their alpha linearly over three seconds and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

public class m_BossBody : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(IEBossDelayVanish(5, 3));
    }

    IEnumerator IEBossDelayVanish(float delayTime, float vanishTime)
    {
        yield return new WaitForSeconds(delayTime);

        Transform skinParent = transform.GetChild(0);

        Material[] mats = new Material[skinParent.childCount];
        Shader unitFadeShader = Shader.Find("Custom/UnitFade");

        for (int i = 0; i < mats.Length; i++)
        {
            mats[i] = skinParent.GetChild(i).GetComponent<MeshRenderer>().material;
            mats[i].shader = unitFadeShader;
        }

        float timer = 0;
        while (timer < vanishTime)
        {
            for (int i = 0; i < mats.Length; i++)
            {
                Color curColor = mats[i].color;
                // Example: at timer 1.5 of 3, alpha is 0.5. The loop ends on the last frame before
                // timer reaches 3, and Destroy follows.
                curColor.a = 1.0f - timer / vanishTime;
                mats[i].color = curColor;
            }
			
            timer += Time.deltaTime;
            yield return 0;
        }

        Destroy(gameObject);
    }

}
