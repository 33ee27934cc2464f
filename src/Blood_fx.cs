/*
 * Spawns a blood particle prefab under a parent transform, inactive and zeroed in local space, and
 * plays it on demand. Each ParticleShow activates the object, plays the particles and starts a
 * timer that stops emission after two seconds.
 */
using UnityEngine;
using System.Collections;

public class Blood_fx : MonoBehaviour
{
    const float VANISH_TIME = 2f;
    private ParticleSystem particle;

    private void Awake()
    {
        InitState();
    }
    private void InitState()
    { 
        particle = gameObject.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// 延时停止粒子播放
    /// </summary>
    IEnumerator DelayVanish()
    {
        yield return new WaitForSeconds(VANISH_TIME);
        particle.Stop();
    }

    public void ParticleShow()
    {
        particle.gameObject.SetActiveRecursively(true);
        particle.Play();
        // The coroutine was started by name, so stopping it by name first leaves only one timer
        // running; repeated hits push the stop to two seconds after the latest show.
        StopCoroutine("DelayVanish");
        StartCoroutine("DelayVanish");
    }

    public static Blood_fx GetBloodFx(Transform parent)
    {
        GameObject bloodFX = Instantiate(m_ResourcesManager.LoadPrefab("Blood")) as GameObject;

        bloodFX.active = false;

        Transform tran = bloodFX.transform;

        tran.parent = parent;

        tran.localPosition = Vector3.zero;
        tran.localEulerAngles = Vector3.zero;
        tran.localScale = Vector3.one;

        return bloodFX.GetComponent<Blood_fx>();
    }
}
