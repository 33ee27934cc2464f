/*
 * Animates a projector by cycling its material's _ShadowTex through the frames array, one texture
 * every 0.08 seconds, wrapping back to the first.
 */
using UnityEngine;
using System.Collections;

public class m_ProjectorController : MonoBehaviour
{
    public Texture2D[] frames;
    private int frameIndex;
    private Projector projector;
    private Material mat;
    private int textureLength;

    void Start()
    {
        projector = GetComponent<Projector>();
        mat = projector.material;
        textureLength = frames.Length;
    }

    void OnEnable()
    {
        StartCoroutine(ChangeFrame(.08f));
    }

    IEnumerator ChangeFrame(float time)
    {
        WaitForSeconds deltaTime = new WaitForSeconds(time);
        while (true)
        {
            // OnEnable runs before Start, so waiting before the first SetTexture gives Start time
            // to assign mat and textureLength.
            yield return deltaTime;
            mat.SetTexture("_ShadowTex", frames[frameIndex]);
            if (++frameIndex >= textureLength)
            {
                frameIndex = 0;
            }
        }
    }
}
