/*
 * On enable, fades two sprites from transparent up to targetAlpha while Update spins them in
 * opposite directions. After waitTime, if fadeObject is set, it fades them back to zero and
 * destroys the object; otherwise they stay visible and spinning.
 */
using UnityEngine;
using System.Collections;

public class TotemWinEffect : MonoBehaviour {

    public SpriteRenderer winBackOne;
    public SpriteRenderer winBackTwo;
    public float targetAlpha;
    public float fadeInTime;
    public float fadeOutTime;
    public float waitTime;
    public bool fadeObject;
    /// <summary>
    /// Spin speed in degrees per second: the first sprite turns at 50 and the second at half that,
    /// 25, in the opposite direction.
    /// </summary>
    float rate = 50f;

    void OnEnable () {
        StartCoroutine(FadeIn(fadeInTime));
	}

    void DisableSprites()
    {
        if (fadeObject)
        {
            StartCoroutine(FadeOut(fadeOutTime));
        }
    }

    void Update()
    {
        winBackOne.gameObject.transform.Rotate(Vector3.forward * Time.deltaTime * rate);
        winBackTwo.gameObject.transform.Rotate(Vector3.back * Time.deltaTime * (rate * 0.5f));
    }

    public IEnumerator FadeIn(float time)
    {
        // index rises by 1/time per second, so time 0.5 adds 2 per second and ends in about half a
        // second. Lerp clamps its t value, so the last frame sets exactly targetAlpha. A time of 0
        // gives an infinite rate and ends after one frame.
        float degradeRate = 1.0f / time;
        float index = 0;

        while (index < 1.0f)
        {
            index += degradeRate * Time.deltaTime;
            float lerp = Mathf.Lerp(0, targetAlpha, index);

            Color newcol = new Color(1f, 1f, 1f, lerp);
            winBackOne.color = newcol;
            winBackTwo.color = newcol;

            yield return null;
        }

        yield return new WaitForSeconds(waitTime);

        DisableSprites();
    }

    public IEnumerator FadeOut(float time)
    {
        float degradeRate = 1.0f / time;
        float index = 0;

        while (index < 1.0f)
        {
            index += degradeRate * Time.deltaTime;
            float lerp = Mathf.Lerp(targetAlpha, 0, index);

            Color newcol = new Color(1f, 1f, 1f, lerp);
            winBackOne.color = newcol;
            winBackTwo.color = newcol;

            yield return null;
        }

        // Destroys the whole GameObject, not only the sprites.
        Destroy(gameObject);
    }
}
