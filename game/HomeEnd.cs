/*
 * Lifts the goal by shakeHeight and lets it settle back, over shakeDuration seconds, to the spot
 * where Shake found it, using the elastic curve of EaseMotionEffect.
 */
using UnityEngine;

/// <summary>
/// The goal at the match end. Shake lifts it and lets it settle back elastically.
/// </summary>
public class HomeEnd : MonoBehaviour
{
    public float shakeHeight = 0.5f;

    public float shakeDuration = 0.6f;

    private Vector3 restPos;

    // -1 while idle.
    private float shakeElapse = -1f;

    public void Reset()
    {
        if (shakeElapse >= 0f)
        {
            transform.localPosition = restPos;
            shakeElapse = -1f;
        }
    }

    public void Shake()
    {
        // A running shake is ended first, which puts the goal back, so a repeated Shake records
        // the true rest position and not a lifted one.
        Reset();
        restPos = transform.localPosition;
        shakeElapse = 0f;
    }

    private void Update()
    {
        if (shakeElapse >= 0f)
        {
            shakeElapse += Time.deltaTime;
            float p = EaseMotionEffect.Interpolate(shakeElapse / shakeDuration, EaseMotionEffect.Elastic, null);
            transform.localPosition = restPos + new Vector3(0f, shakeHeight * (1f - p), 0f);
            if (shakeElapse >= shakeDuration)
            {
                shakeElapse = -1f;
            }
        }
    }
}
