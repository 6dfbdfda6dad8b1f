using UnityEngine;

public partial class PinchZoom : MonoBehaviour
{
    // Scale change per pixel of pinch distance.
    [SerializeField] private float orthoZoomSpeed = 0.01f;

    private float scale = 1f;

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchOne = Input.GetTouch(0);
            Touch touchTwo = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            Vector2 touchTwoPrevPos = touchTwo.position - touchTwo.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            var prevTouchDeltaMag = (touchOnePrevPos - touchTwoPrevPos).magnitude;
            // The scale grows when the fingers spread and shrinks when they close.
            var touchDeltaMag = (touchOne.position - touchTwo.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // ... change the scale based on the change in distance between the touches.
            scale -= deltaMagnitudeDiff * orthoZoomSpeed;

            // Keep the scale between 1 and 2.
            scale = Mathf.Min(2f, Mathf.Max(1.0f, scale));
            // Scale is uniform on all axes and stays within 1 to 2 across frames because the field
            // keeps its value.
            gameObject.transform.localScale = scale * Vector3.one;
        }
    }
}
