/*
 * Each time it is enabled, fades the material's alpha from 0.5 to 0 over 0.3 s and then
 * deactivates its own object, so enabling it again replays the pulse.
 */
using UnityEngine;
using System.Collections;

public class PulseEffect : MonoBehaviour
{
    public MeshRenderer rend;

    void OnEnable()
    {
        StartCoroutine(FadePathLerp());
    }

    private IEnumerator FadePathLerp()
    {
        float fadeTime = 0.3f;
        float normalT = 0.5f;

        float i = 0.0f;
        float rate = 1.0f / fadeTime;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            float newT = Mathf.Lerp(normalT, 0, i);
            rend.material.color = new Color(rend.material.color.r, rend.material.color.g, rend.material.color.b, newT);

            yield return null;
        }
        gameObject.SetActive(false);
    }
}
