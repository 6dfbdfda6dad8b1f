/*
 * Fills the attached Image from 0 on Start and stops once the fill reaches 1; Play restarts the
 * fill, Stop jumps it to full.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CorrectAnim: MonoBehaviour
{
	[SerializeField] private float speed = 1f;

	private Image circleImg;
	private float timeCounter;
	private bool isStart;

	// Use this for initialization
	void Start ()
	{
	    circleImg = GetComponent<Image>();
        Play();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // The counter keeps growing while idle, and Play does not reset it.
	    timeCounter += Time.deltaTime * speed;
	    if (isStart)
	    {
	        // Adds the sine of the growing counter each frame, so the step varies and turns
	        // negative once the counter passes π; Image clamps fillAmount to 0..1.
	        circleImg.fillAmount += Mathf.Sin(timeCounter);
	        if (circleImg.fillAmount >= 1)
	            isStart = false;
	    }
	}

    public void Play()
    {
        circleImg.fillAmount = 0;
        isStart = true;
    }

    public void Stop()
    {
        circleImg.fillAmount = 1;
        isStart = false;
    }
}
