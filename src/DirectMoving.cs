using UnityEngine;

public partial class DirectMoving : MonoBehaviour
{
	// Units per second to the left.
	[SerializeField] private float speed = 50f;
	// The span the strip jumps back by.
	[SerializeField] private float verticalSize = 1080f;

	private RectTransform rect;

	void Start()
	{
		rect = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update()
	{
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x - Time.deltaTime * speed, rect.anchoredPosition.y);
		// Once the strip has moved right of zero it jumps back one span. With a positive speed it
		// moves left, so this only triggers for a negative speed.
		if (rect.anchoredPosition.x > 0)
			RepositionBackground();
	}

    private void RepositionBackground()
	{
		rect.anchoredPosition = new Vector2(rect.anchoredPosition.x - verticalSize, rect.anchoredPosition.y);
	}
}
