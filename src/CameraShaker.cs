/*
 * Adds a periodic wobble to the main camera after its other updates, and keeps the sky camera
 * matched to its rotation and field of view. ShakeWithSpeed sets steady targets, while
 * CrashWithSpeed and FallShake set the current values directly. Those current values then ease
 * back toward the targets at a rate set by damping, so a crash gives a spike that fades. When the
 * state is Finished, the targets drop to zero and the wobble dies out.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour
{

	public float damping = 8; 
	private float curRotationAmount = 0.0f;
	private float curShakeAmount = 0.0f;
	private Vector3 shakePosition = Vector3.zero;
	private Quaternion shakeRotation = Quaternion.identity;
	private float curSpeed;

	private float targetSpeed;
	
	private float targetRotationAmount = 0.1f;

	private float targetShakeAmount = 0.1f;
	
	private float mod1;
	private float mod2;
	private float mod3;
	
	private Vector3 seed;
	private float timer;
	
	private Camera cam;

	private Transform camTrans;
	
	private Camera skyCamera;
	
	private Transform skyCamTrans;

	public void CrashWithSpeed(float speed)
	{
		// A 30 km/h hit gives a shake amount of 1.5 and a cycle speed of 50.
		curShakeAmount = speed * 0.05f;
		curRotationAmount = 0.4f;
		curSpeed = speed + 20.0f;
	}
	
	public void FallShake(float fallStrength)
	{
		curShakeAmount = fallStrength * 0.0005f;
		curRotationAmount = 0.1f;
		curSpeed = fallStrength * 0.001f;
	}

	private static float GetPixelWidth(Transform cachedTransform, Camera cachedCamera)
	{
		Vector3 position = cachedTransform.position;
		// It projects a point just in front of the transform, steps one pixel diagonally toward
		// the screen origin, and maps that step back into local space. The reciprocal of its
		// length is the number of pixels per local unit.
		Vector3 screenPoint = cachedCamera.WorldToScreenPoint(position - cachedTransform.forward * 0.01f);
		Vector3 pixelPoint = screenPoint;
		if (screenPoint.x > 0.0f)
		{
			pixelPoint -= Vector3.right;
		}
		else
		{
			pixelPoint += Vector3.right;
		}
		if (screenPoint.y > 0.0f)
		{
			pixelPoint -= Vector3.up;
		}
		else
		{
			pixelPoint += Vector3.up;
		}
		pixelPoint = cachedCamera.ScreenToWorldPoint(pixelPoint);
		Vector3 localOffset = cachedTransform.InverseTransformPoint(position) - cachedTransform.InverseTransformPoint(pixelPoint);
		return 1.0f / localOffset.magnitude;
	}
	
	void LateUpdate ()
	{
		skyCamTrans.rotation = camTrans.rotation;
		skyCamera.fieldOfView = cam.fieldOfView;
		
		if (GameStateManager.state == GameState.Finished) {
			targetShakeAmount = 0;
			targetRotationAmount = 0;
		}
		// Each frame moves the current values a fraction of deltaTime times damping toward their
		// targets. At 60 frames per second with damping 8, that fraction is about 13 percent.
		curShakeAmount = Mathf.Lerp(curShakeAmount, targetShakeAmount, Time.deltaTime * damping);
		curRotationAmount = Mathf.Lerp(curRotationAmount, targetRotationAmount, Time.deltaTime * damping);
		curSpeed = Mathf.Lerp(curSpeed, targetSpeed, Time.deltaTime * damping);
		
		timer += Time.deltaTime * curSpeed;
		
		shakePosition = new Vector3(mod1 * Mathf.Sin(timer) * curShakeAmount, 
											   mod2 * Mathf.Cos(timer) * curShakeAmount, 
											   mod3 * Mathf.Sin(timer) * curShakeAmount);
		
		// The rotation is absolute, not added to the camera's own: a 10 degree downward pitch plus
		// a wobble, which replaces the camera's rotation every frame.
		shakeRotation = Quaternion.Euler(10 + mod1 * Mathf.Cos(timer) * curRotationAmount, 
										 mod2 * Mathf.Sin(timer) * curRotationAmount, 
										 mod3 * Mathf.Cos(timer) * curRotationAmount);
		
		NormalizeQuaternion( ref shakeRotation );
		
		// Translate uses the camera's local space, so the offset follows its orientation.
		camTrans.Translate (-shakePosition);
		camTrans.rotation = shakeRotation;

		// After one full cycle the timer restarts and the sign of each axis is drawn again. A
		// component of the random point at 0.5 or below gives -1, and above it gives 1.
		if (timer > 2 * Mathf.PI)
		{
			timer = 0.0f;
			seed = Random.insideUnitSphere;
			
			mod1 = seed.x <= 0.5f ? -1.0f : 1.0f;
			mod2 = seed.y <= 0.5f ? -1.0f : 1.0f;
			mod3 = seed.z <= 0.5f ? -1.0f : 1.0f;
		}
	}

	static void NormalizeQuaternion(ref Quaternion q)
	{
		float sum = 0.0f;
		for (int i = 0; i < 4; ++i)
			sum += q[i] * q[i];

		// It scales all four components so the quaternion has unit length. A zero quaternion would
		// divide by zero.
		float magnitudeInverse = 1.0f / Mathf.Sqrt( sum );

		for (int i = 0; i < 4; ++i)
			q[i] *= magnitudeInverse;
	}

	static Quaternion QuaternionFromMatrix(Matrix4x4 m) { 
        // Builds a rotation from the matrix's forward column (2) and up column (1).
        return Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
    }
	
	public void ShakeWithSpeed(float speed)
	{
		targetShakeAmount = speed * 0.000005f;
		targetRotationAmount = 0.02f;
		targetSpeed = speed + 20.0f;
	}

	void Start()
	{
		cam = Camera.main;
		camTrans = cam.transform;
		skyCamera = GameObject.Find("SkyCamera").GetComponent<Camera>();
		skyCamTrans = skyCamera.transform;
	}
}
