/*
 * Places the main camera every LateUpdate while the bike is riding, and widens the field of view
 * and pushes the view forward with speed and braking. On a crash, Push launches a rigidbody tagged
 * Head from the camera's pose, and the camera follows that body for ROTATION_TIME seconds. Reset
 * parks the head object and puts the camera back at the bike's view point.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	public const float ROTATION_TIME = 2.0f;

    [HideInInspector]
    public Transform viewTrans;

    private Transform _trans;

    public float pitch = 1.0f;

    private GameObject _headObj;
    
	private Rigidbody _headRigid;
	
	private Transform _headTrans;
	
	private float crashHorMoveSpeed = 10;
	
	private float crashVecMoveSpeed = 15.0f;
	
	private float _currentLookAngle = 0.0f;

    private float _forwardDistance = 0;
	
	private float _crashCameraMoveSpeed = 0;

    private float _rotationTime = 0.0f;
    
	// Use this for initialization
	void Start ()
	{
        _trans = transform;
        viewTrans = BikeControlEx.instance.viewTrans;
		
		_headObj = GameObject.FindGameObjectWithTag("Head");
		_headTrans = _headObj.transform;
		_headRigid = _headObj.GetComponent<Rigidbody>();
	}
	
	void LateUpdate ()
	{
        if(!BikeControlEx.instance.crash)
		{
            float param = 0.00001f;
            // The two factors reduce to speedKmh times 0.001, capped at 0.15, which is reached at
            // 150 km/h.
            float distance = 100.0f * BikeControlEx.instance.speedKmh * param;
            distance = Mathf.Min(distance, 0.15f);

            if(BikeControlEx.instance.brakePressed) {                
                // Braking pulls the view forward quickly, at 4.5 per second, and releasing lets it
                // drift back slowly, at 0.5.
                _forwardDistance = Mathf.Lerp(_forwardDistance, distance, 4.5f * Time.deltaTime);
            } else {
                _forwardDistance = Mathf.Lerp(_forwardDistance, 0.0f, 0.5f * Time.deltaTime);
            }            

            // The field of view runs from 69 to 79. A moveSpeed of 30 gives about 70, and reaching
            // 79 needs about 300.
            float val = Mathf.Clamp(BikeControlEx.instance.moveSpeed * 0.0333f + 69.0f, 69.0f, 79.0f);
            Camera.main.fieldOfView = val;

            // Each degree of added field of view moves the camera another 1/120 forward; at 70
            // degrees that is about 0.008.
            float fieldOffset = _forwardDistance + (Camera.main.fieldOfView - 69.0f) / 120.0f;
            Vector3 offsetVec3 = new Vector3(0, 0, fieldOffset);
            _trans.position = viewTrans.position + offsetVec3;
		}
		else
		{
            // For two seconds after Push, the camera rides on the head object's x, z and rotation
            // at a fixed height of 2.
            if (_rotationTime > 0.0f) {
                _trans.position = new Vector3(_headTrans.position.x, 2.0f, _headTrans.position.z);
                _trans.rotation = _headTrans.rotation;
                _rotationTime -= Time.deltaTime;
            }
		}
	}

	public void Reset()
	{        
        _trans.position = viewTrans.position;
        _headTrans.position = new Vector3(0, 5.0f, -100);
        _headTrans.rotation = Quaternion.identity;
	}
	
	public void Push()
	{
		_rotationTime = ROTATION_TIME;
		
		BikeControlEx bike = BikeControlEx.instance;
		Vector3 cameraVec = _trans.position;
        _headTrans.position = cameraVec;
        _headTrans.rotation = _trans.rotation;
        
        // Above 1 km/h, speedKmh times 200 is already past the upper bound, so the force is 200 in
        // nearly every crash.
        float horizontalSpeed = Mathf.Clamp(bike.speedKmh * 200.0f, 100.0f, 200.0f);
        Vector3 vec = new Vector3(pitch * 0.2f, 0.8f, 1.0f);

        // The force is applied at a point offset behind and below the camera, jittered within 0.5,
        // so the head tumbles differently each time.
        _headObj.GetComponent<Rigidbody>().AddForceAtPosition(vec.normalized * horizontalSpeed, cameraVec - new Vector3(-pitch, 0.5f, 2.0f) - Random.insideUnitSphere * 0.5f);
	}
}
