/*
 * Sets the orthographic size so the visible world width stays 10.8 units at any aspect; a 9:16
 * screen gives 9.6.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public partial class ResizeCamera : MonoBehaviour
{
    private Camera myCamera;

    private void Awake()
    {
        myCamera = GetComponent<Camera>();

        float referenceRatio = 0.5625f;
        float screenRatio = (float)Screen.width / (float)Screen.height;
        myCamera.orthographicSize = referenceRatio / screenRatio * 9.6f;
    }
}
