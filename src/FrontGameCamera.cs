/*
 * Slides the camera sideways against the device's tilt, within a fixed range around its start
 * position, and raises an analog-TV distortion as it moves off-centre.
 */
using UnityEngine;

public class FrontGameCamera : MonoBehaviour {

	private Vector3 originalPosition;

	public float xLimitExtend = 3f;
	public float distortRate = 1f;

	public float speed = 1f;

	// Use this for initialization
	void Start () {
		originalPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 selfPos = transform.position;
		// The shift is applied once per frame as tilt times speed, moving opposite to the tilt.
		selfPos.x -= Input.acceleration.x*speed;
		//fix pos
		selfPos.x = Mathf.Max (Mathf.Min (originalPosition.x + xLimitExtend, selfPos.x), originalPosition.x - xLimitExtend);
		transform.position = selfPos;

		// r is the offset as a fraction of the limit, times distortRate. With a limit of 3 and an
		// offset of −1.5, r is −0.5, and the distortion is 0.5 at rate 1.
		float r = ((selfPos.x - originalPosition.x) / xLimitExtend) * distortRate;

		GetComponent<Colorful.AnalogTV> ().CubicDistortion = Mathf.Abs (r);
	}
}
