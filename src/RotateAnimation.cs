/*
 * Spins the object about its forward axis at speed degrees per second using real time, so it turns
 * even when time scale is 0. StopAnim halts it for good.
 */
using UnityEngine;

public partial class RotateAnimation: MonoBehaviour
{
    [SerializeField] private float speed = 180f;

    private float lastTime;
    private bool isCancled;

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }
	// Update is called once per frame
	void Update ()
	{
	    if (isCancled)
	    {
	        return;
	    }

	    var deltaTime = Time.realtimeSinceStartup - lastTime;
	    // Angle is elapsed real seconds times speed: 0.5 s at 180 turns 90 degrees.
	    transform.Rotate(transform.forward * (deltaTime * speed));
	    lastTime = Time.realtimeSinceStartup;
	}

    public void StopAnim()
    {
        isCancled = true;
    }
}
