/*
 * Gives the camera a constant jitter: a coroutine picks a random offset up to MaxShakeDistance
 * times ShakeIntensity at random intervals, and each frame the camera's local position eases
 * toward the current offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    public Transform CameraTransform;

    public float ShakeIntensity = 1.0f;
    public float MaxShakeDistance = 0.05f;
    public float MinShakeWaitTime = 0.05f;
    public float MaxShakeWaitTime = 0.1f;

    public float LerpSpeed = 1.0f;

    Vector2 ShakePosition = Vector2.zero;

    void Start ()
    {
        StartCoroutine(ShakeRoutine());
    }   

    IEnumerator ShakeRoutine ()
    {
        while (true)
        {
            Vector2 Dir = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized;
            ShakePosition = Dir * Random.Range(0.0f, MaxShakeDistance) * ShakeIntensity;

            yield return new WaitForSeconds(Random.Range(MinShakeWaitTime, MaxShakeWaitTime));
        }
    }

    void Update ()
    {
        // Lerp covers only part of the gap each frame, so the camera drifts between targets
        // instead of jumping.
        CameraTransform.localPosition = Vector3.Lerp(CameraTransform.localPosition, ShakePosition, Time.smoothDeltaTime * LerpSpeed);
    }
}
