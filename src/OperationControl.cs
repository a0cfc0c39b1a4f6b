/*
 * Turns input into the bike's throttle and steering. Update steers from device tilt, and the
 * public methods set the same BikeControlEx fields from other controls.
 */
using UnityEngine;

public class OperationControl : MonoBehaviour {
    public BikeControlEx bikeControl;
    public static float sensitivity = 1.5f;
	// Use this for initialization
	void Start () {
        bikeControl = BikeControlEx.instance;
	}
	
	// Update is called once per frame
	void Update () {
	    if (Application.platform != RuntimePlatform.WindowsEditor
            && GameStateManager.controllerType == ControllerType.GSensor)
        {
            float amount = Input.acceleration.x;
            // Scales sideways tilt and clamps it into -1..1. With sensitivity 1.5 the factor is
            // 4*1.5+3 = 9, so a tilt of 0.1 steers 0.9 and a tilt of 0.2 steers fully (1.8 is
            // clamped to 1).
            amount = Mathf.Clamp(amount * (4.0f * sensitivity + 3), -1f, 1f);
            bikeControl.steerAmount = amount;
          }
	}

    public void BikeAccelForward(float amount)
    {
        bikeControl.accel = amount;
    }

    public void BikeAccelBack(float amount)
    {
        bikeControl.accel = amount;
    }

    public void BikeSteer(float amount)
    {
        bikeControl.steerAmount = amount;
    }
}
