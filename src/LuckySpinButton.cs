/*
 * Spins a wheel at the remaining duration times 200 degrees per second, so it slows to a halt as
 * duration counts down. With loop on, duration resets to 5 and the wheel speeds up again.
 */
using UnityEngine;

public partial class LuckySpinButton : MonoBehaviour {
    [SerializeField] private GameObject wheel;
    [SerializeField] private float duration = 5f;

    private bool isLoop;
    private bool isStopped;

    private void Update() {
        if(isStopped) {
            return;
        }
        
        duration -= Time.deltaTime;
        if(duration <= 0 && !isStopped) {
            if(isLoop) {
                duration = 5f;
            } else {
                Stop();   
            }
        }
        // Example: duration 2.5 gives 500 degrees per second; at 0 or below, SpinUpdate does
        // nothing.
        SpinUpdate(duration * 200f);
    }
    
    private void SpinUpdate(float speed) {
        if (speed <= 0) return;

        Vector3 eulerAngles = wheel.transform.rotation.eulerAngles;

        eulerAngles.z += speed * Time.deltaTime;

        if (eulerAngles.z > 360)
            eulerAngles.z -= 360;

        else if (eulerAngles.z < 360)
            eulerAngles.z += 360;

        wheel.transform.eulerAngles = eulerAngles;
    }
    
    public void Stop() {
        isStopped = true;
    }
    
    public void SetLoop(bool isLoop) {
        this.isLoop = isLoop;
    }
}
