/*
 * Keeps the same horizontal span in view on any screen shape by setting the orthographic
 * half-height to half the distance between two markers divided by the aspect ratio.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FixedWidthCamera : MonoBehaviour
{
    Camera AttachedCamera;

    public Transform LeftMostPoint;
    public Transform RightMostPoint;

    float DesiredWidth = 0.0f;

    void Awake ()
    {
        AttachedCamera = GetComponent<Camera>();

        DesiredWidth = Vector3.Distance(LeftMostPoint.position, RightMostPoint.position) / 2;
    }

    void Update ()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        AttachedCamera.orthographicSize = DesiredWidth / aspect;
    }
}
