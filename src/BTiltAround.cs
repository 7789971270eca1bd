using UnityEngine;

public class BTiltAround : MonoBehaviour {

	//The local rotation of the camera. The euler angles of the camera will be changed to this.
	private Quaternion localRotation;

	public float speed = 1f;

	void Start()
	{
		localRotation = transform.rotation;
	}

	void Update()
	{
		float delta = Time.deltaTime*speed;
		// Adds the sideways tilt, times speed and frame time, to the y component of the stored
		// rotation each frame, starting from the initial rotation.
		localRotation.y += (Input.acceleration.x)*delta;

		transform.rotation = localRotation;
	}
}
