using UnityEngine;

/// <summary>
/// A traffic vehicle from VehicleSpawner's pool. While the game is Running it drives along z at
/// speed (units/s; negative is oncoming). Its size is its box collider's times its scale.
/// </summary>
public class VehicleObject : MonoBehaviour
{
	public float speed;

	void Update ()
	{
		if (GameStateManager.state == GameState.Running) {
			transform.position += new Vector3(0.0f, 0.0f, speed * Time.deltaTime);
		}
	}

	public float posX
	{
		get { return transform.position.x; }
	}

	public float posZ
	{
		get { return transform.position.z; }
	}

	public float length
	{
		get { return GetComponent<Collider>().size.z * transform.localScale.z; }
	}

	public float halfWidth
	{
		get { return GetComponent<Collider>().size.x * transform.localScale.x / 2.0f; }
	}
}
