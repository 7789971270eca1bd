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
		// Turns the stored rotation about y by the sideways tilt, times speed and frame time, in
		// degrees each frame, starting from the initial rotation.
		localRotation *= Quaternion.Euler(0, Input.acceleration.x*delta, 0);

		transform.rotation = localRotation;
	}
}
