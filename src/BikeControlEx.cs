/*
 * Drives the player's bike along +z each frame, eases its speed toward a target chosen by the
 * accel input, and turns the steering input into lean, handlebar angle and sideways drift. Trigger
 * contacts either collect coins, end the run through Crash, or push the bike clear of a slow
 * vehicle and hold it for a short recovery. Update and FixedUpdate do nothing while
 * GameStateManager.state is Finished, and Crash is what sets that state. The static instance is
 * read by CameraControl and CoinObject, and Reset and ResetCamera return the bike to play after a
 * crash.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Umeng;

public class BikeControlEx : MonoBehaviour
{
	#region public

	public float moveSpeed;

	/// <summary>
	/// Compared against speedKmh, not moveSpeed: with the factor of 3, 90 km/h is a moveSpeed of
	/// 30. Going past a terrain border above this speed crashes, and any non-coin trigger at or
	/// above it crashes.
	/// </summary>
	public float crashSpeed = 90.0f;

	public Transform mainBody;

	public Transform viewTrans;

	public Transform hitTrans;

	public Transform bikeSteer;

	public GameObject spotLight;

	public float baseSpped = 6.9f;

	public float maxSpeed = 80.0f;

	public float maxHorSpeed = 5.0f;

	public float maxSteerAngle = 30.0f;

	public float maxTurn = 1.5f;

	public float width = 0.6f;

    public AnimationTools handAnimation;

    [HideInInspector]
	public bool crash;

	private float _accel;

	public float accel {
		get{ return _accel;} 
		set{ _accel = value;}
	}
    
	public static BikeControlEx instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Braking and coasting ease toward this floor, so the throttle never takes moveSpeed below it,
	/// though a slow vehicle hit sets moveSpeed to 0.
	/// </summary>
	private float _minSpeed = 5.0f;

	#endregion

	#region private

	BikePhysicsEx _physics;

	VehicleInfo _curVehicleInfo;

	CharacterController _controller;

	CameraShaker _cameraShaker;
	
	CameraControl _cameraControl;

	private Transform _trans;

	private Rigidbody _myRigidbody;

	Quaternion _steerRotation;

	private Renderer[] _allRenderers;

	private float _steer;

	/// <summary>
	/// Target steering input. FixedUpdate walks _steer toward it in steps of 0.07, so going from 0
	/// to 1 takes 15 physics steps.
	/// </summary>
	public float steerAmount;

	Vector3 _cameraTransOffset = Vector3.zero;

	Vector3 _cameraRotOffset = Vector3.zero;

    private static BikeControlEx _instance;

    private bool _oldGasPressed;

    private bool _gasPressed;

    private bool _brakePressed;

    private bool _oldBrakePressed;

    /// <summary>
    /// Seconds since the last slow vehicle hit. Update clears it together with _hasHitVehicle once
    /// it passes 0.5.
    /// </summary>
    private float _vehicleHitTimer = 0.0f;

	#endregion

	/// <summary>
	/// Only the first instance becomes the singleton and caches its transform. Start and Update
	/// read _trans, so any later instance is left without it.
	/// </summary>
	void Awake()
	{
		if (_instance == null) {
			_instance = this;
			_trans = transform;
		}		
	}

	
	// Use this for initialization
	void Start ()
	{
		_curVehicleInfo = PlayerData.instance.curVehicle;
		// The vehicle's first attribute is read as a top speed in km/h, truncated to int and
		// divided by 3. An attribute of 240 gives a maxSpeed of 80.
		maxSpeed = (int)_curVehicleInfo.attr[0] / GlobalConfig.MS_TO_KMH_FACTOR;

		_allRenderers = _trans.GetComponentsInChildren<Renderer>();

		_cameraControl = Camera.main.GetComponent<CameraControl>();
        _cameraControl.viewTrans = viewTrans;
		_cameraShaker = Camera.main.GetComponent<CameraShaker>();
		
		_cameraTransOffset = transform.position - Camera.main.transform.position;
		_cameraRotOffset = transform.rotation.eulerAngles - Camera.main.transform.rotation.eulerAngles;

		_myRigidbody = transform.GetComponent<Rigidbody>();

		_steerRotation = bikeSteer.localRotation;

		LevelInfo curLevel = LevelManager.instance.curLevel;
		// The headlight is on only for dusk and night scenes.
		if (curLevel.sceneTime == SceneTime.Dusk || curLevel.sceneTime == SceneTime.Night) {
			spotLight.SetActive(true);
		} else {
			spotLight.SetActive(false);
		}
	}

	void FixedUpdate ()
	{
		if (GameStateManager.state == GameState.Finished) {
			return;
		}

		_steer = Mathf.MoveTowards(_steer, steerAmount, 0.07f);

        // Animation triggers fire only when the flags set in Update change. Gas fires on both
        // press and release, and brake fires only on press.
        if (_oldGasPressed != _gasPressed) {
            handAnimation.Trigger("GasPressed", _gasPressed);            
            _oldGasPressed = _gasPressed;
        }

        if (_oldBrakePressed != _brakePressed) {
            if (_brakePressed) {
                handAnimation.Trigger("BrakePressed");
            }
            _oldBrakePressed = _brakePressed;
        }
		
		if (!crash) {
			CheckCollsion();
		}
	}

    public bool brakePressed {
        get {
            return _brakePressed;
        }
    }

	float steer2;
	private float motorRotation;
	private float flipRotate;

    private bool _hasHitVehicle = false;

	void Update ()
	{
		if (GameStateManager.state == GameState.Finished) {
			return;
		}

        // The throttle is ignored during the 0.5 s recovery after a slow hit, so moveSpeed stays
        // at the 0 the hit set. Gas ramps toward maxSpeed at 4 per second, brake toward _minSpeed
        // at 12, and coasting at 2. An accel value other than -1, 0 or 1 leaves both the speed and
        // the flags unchanged.
        if (!_hasHitVehicle) {
            if (accel == 1) {
                moveSpeed = Mathf.MoveTowards(moveSpeed, maxSpeed, Time.deltaTime * 4);
                _gasPressed = true;
            } else if (accel == -1) {
                moveSpeed = Mathf.MoveTowards(moveSpeed, _minSpeed, Time.deltaTime * 12);
                _brakePressed = true;
            }

            if (accel == 0) {
                _gasPressed = false;
                _brakePressed = false;
                moveSpeed = Mathf.MoveTowards(moveSpeed, _minSpeed, Time.deltaTime * 2);
            }
        }

        // Past either border the bike crashes above crashSpeed and returns early, skipping
        // movement. Otherwise it is clamped back onto the border with its y and z kept.
        if (posX < GlobalConfig.LEFT_BORDER_TERRAIN) {
			if (speedKmh > crashSpeed) {
				Crash();
				return;
			} else {
				_trans.position = new Vector3(GlobalConfig.LEFT_BORDER_TERRAIN, _trans.position.y, posZ);
			}
		} else if (posX > GlobalConfig.RIGHT_BORDER_TERRAIN) {
			if (speedKmh > crashSpeed) {
				Crash();
				return;
			} else {
				_trans.position = new Vector3(GlobalConfig.RIGHT_BORDER_TERRAIN, _trans.position.y, posZ);
			}
		}

        if (_hasHitVehicle) {
            _vehicleHitTimer += Time.deltaTime;
            if (_vehicleHitTimer > 0.5f) {
                _hasHitVehicle = false;
                _vehicleHitTimer = 0.0f;
            }
        }
		
		// Sideways drift comes from the lean. A positive motorRotation moves the bike toward -x by
		// 0.8 units per second per degree, while forward motion along +z is moveSpeed.
		if (!crash) {
			float delta = motorRotation * 0.8f * Time.deltaTime;
			Vector3 seg = new Vector3(-delta, 0.0f, moveSpeed * Time.deltaTime);
	        _trans.position += seg;

			CalcRotation();
		}
	}
    
	private void CalcRotation()
	{
		// steer2 eases toward the opposite of the steering input, scaled to degrees, so a _steer
		// of 1 aims at -30. motorRotation then follows maxTurn times that, which is -45 with the
		// defaults.
		steer2 = Mathf.LerpAngle(steer2, _steer * - maxSteerAngle, Time.deltaTime * 10.0f);
		
		// flipRotate adds 180 when the root's z angle lies between 90 and 270, and zRotate
		// subtracts that angle. This way mainBody's roll follows motorRotation rather than the
		// root's own roll.
		flipRotate = (transform.eulerAngles.z > 90.0f && transform.eulerAngles.z < 270.0f) ? 180.0f : 0.0f;
		
		motorRotation = Mathf.LerpAngle(motorRotation, steer2 * maxTurn, Time.deltaTime * 5.0f); 

        // While recovering, lateral drift cannot push back into the hit vehicle. After a Back hit
        // or Left hit drift is held at zero or toward -x; after a Right hit, at zero or toward +x.
        if (_hasHitVehicle) {
            if (_vehicleHitLocation == HitLocation.Back || _vehicleHitLocation == HitLocation.Left) {
                motorRotation = Mathf.Max(0.0f, motorRotation);
            } else if (_vehicleHitLocation == HitLocation.Right) {
                motorRotation = Mathf.Min(0.0f, motorRotation);
            }
        }

		Quaternion zRotate = Quaternion.Euler(0.0f, 0.0f, flipRotate - transform.eulerAngles.z + motorRotation);
		// The handlebar yaw is applied on top of its starting rotation, so ResetCamera can restore
		// it exactly.
		bikeSteer.localRotation = _steerRotation * Quaternion.Euler(0.0f, -motorRotation, 0.0f);
		
		mainBody.localRotation = zRotate;
	}

	public float speedKmh
	{
		get { return moveSpeed * GlobalConfig.MS_TO_KMH_FACTOR; }
	}

	public Vector3 position
	{
		get { return _trans.position; }
	}

	void CheckCollsion()
	{
		Vector3 forward = hitTrans.TransformDirection(Vector3.forward);

		Debug.DrawRay(hitTrans.position, forward, Color.red);
	}

    /// <summary>
    /// A coin is collected at any speed. Anything else crashes the bike at crashSpeed or more.
    /// Below that speed, a vehicle whose speed is negative also crashes it, and any other vehicle
    /// gives a slow hit. A collider without a VehicleObject does nothing below crashSpeed.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Coin")) {
			OnEatCoin(other.transform);
        } else {
			if (speedKmh >= crashSpeed) {
				Crash();
			} else {
				VehicleObject hitVehicle = other.GetComponent<VehicleObject>();
				if (hitVehicle != null) {
					if (hitVehicle.speed < 0.0f) {
						Crash();
					} else {
						HitVechileSlowly(hitVehicle, 40.0f);
					}
				}
			}
		}
    }

	void OnEatCoin(Transform coinTrans)
	{
		SpawnPool coinPool = VehicleSpawner.instance.coinPool;
		if (coinPool != null && coinTrans.gameObject.activeSelf) {
			LevelManager.instance.AddGold();
			UIManager.instance.hud.PlayGoldEffect(Camera.main.WorldToScreenPoint(coinTrans.position));
			SoundManger.instance.PlayEatCoinSound();
            coinPool.Despawn(coinTrans);
		}
	}

	void HitVechileSlowly(VehicleObject vehicle, float speedDecrease)
	{
        _cameraShaker.CrashWithSpeed(speedKmh);
		moveSpeed = 0;
        Debug.Log("moveSpeed:" + moveSpeed);
        _hasHitVehicle = true;
        // The bike is moved clear of the vehicle. If the bike is behind its rear edge, it is
        // placed 0.7 behind: a vehicle at z 100 with length 4 has its edge at 98, so the bike goes
        // to 97.3. Otherwise it is placed 0.2 beyond the side it is on. The side recorded here
        // limits drift in CalcRotation.
        if (position.z < vehicle.posZ - vehicle.length / 2.0f) {
            _trans.position =new Vector3(posX, transform.position.y,vehicle.posZ - vehicle.length / 2.0f - 0.7f);
            _vehicleHitLocation = HitLocation.Back;
        } else if (posX > vehicle.posX) {
            _trans.position = new Vector3(vehicle.posX + vehicle.halfWidth + 0.2f , transform.position.y, posZ);
            _vehicleHitLocation = HitLocation.Right;
        } else if (posX < vehicle.posX + vehicle.halfWidth) {
            _trans.position = new Vector3(vehicle.posX - vehicle.halfWidth - 0.2f , transform.position.y, posZ);
            _vehicleHitLocation = HitLocation.Left;
        }
	}

	public float posX
	{
		get { return _trans.position.x; }
	}

	public float posZ
	{
		get { return _trans.position.z; }
	}

	void Crash()
	{
		// Setting Finished stops Update and FixedUpdate and sends the shake targets to zero. The
		// camera push hands the view to the head object for CameraControl.ROTATION_TIME seconds.
		Analytics.Event("Crash", LevelManager.instance.curLevel.group + string.Empty);

		crash = true;
		_cameraControl.Push();

		SoundManger.instance.PlayCrashSound();
        UIManager.instance.hud.PlayCrashEffect();
		GameStateManager.state = GameState.Finished;
		UIManager.instance.hud.GameOver(true);
	}

	IEnumerator StartBlink()
	{
		// The state goes back to Running only after the end of the frame. Then all child renderers
		// are hidden and shown 0.12 s apart, five times, so the blink lasts about 1.2 s.
		yield return new WaitForEndOfFrame();
		GameStateManager.state = GameState.Running;
		int blinkCount = 0;
		while (true) {
			if (blinkCount > 4) {
				yield break;
			}

			for (int i = 0; i < _allRenderers.Length; ++i) {
				_allRenderers[i].enabled = false;
			}
			yield return new WaitForSeconds(0.12f);
			for (int i = 0; i < _allRenderers.Length; ++i) {
				_allRenderers[i].enabled = true;
			}
			yield return new WaitForSeconds(0.12f);

			blinkCount++;
		}
	}
	
	public void ResetCamera()
	{
		// Acts only after a crash. It puts the bike at x 1.5, y 1 on its current z, and clears the
		// lean, the steering target and the handlebar angle before play resumes.
		if (crash) {
			_cameraControl.Reset();
            _trans.position = new Vector3(1.5f, 1.0f, posZ);
            motorRotation = 0.0f;
            steerAmount = 0.0f;

			bikeSteer.localRotation = _steerRotation;

			crash = false;
		}
	}
	
	public void Reset()
	{
		// Restarts the bike at its base speed. StartBlink is also what sets the state back to
		// Running.
		moveSpeed = baseSpped;
		StartCoroutine(StartBlink());
	}

    private HitLocation _vehicleHitLocation = HitLocation.Back;
}

public enum HitLocation { Back, Left, Right }
