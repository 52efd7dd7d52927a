/*
 * Follows the target after each frame's movement. The x position tracks the target's x, clamped to
 * ±xLimit. The z position switches between zFront and zBack depending on whether the target is
 * ahead of the service line. Both axes ease in with their own Lerp speed, and the height set at
 * Start never changes.
 */
using UnityEngine;

public class CameraController2 : MonoBehaviour {
	public Transform target;
	public float speedX = 0.5f;
	public float speedZ = 1f;
	public float xLimit = 3f;
	public float zFront = -7f;
	public float zBack = -10f;

	Vector3 currentTargetPosition;
	Vector3 lastTargetPosition;
	Vector3 currentPosition;
	Vector3 targetPosition;

	void Start () {
		currentPosition = transform.position;
		currentTargetPosition = target.position;
	}

	void Awake () {
	}
	
	// Update is called once per frame
	void LateUpdate () {
		targetPosition = transform.position;

		currentTargetPosition = target.position;
		targetPosition.x = currentTargetPosition.x;
		targetPosition.x = Mathf.Clamp (targetPosition.x, -xLimit, xLimit);

		// A target at z -2 is ahead of -2.95, so the camera moves to zFront. A target at z -4
		// sends it to zBack.
		if (currentTargetPosition.z > -CourtDimensions.serviceLineDistance) {
			targetPosition.z = zFront;
		} else { targetPosition.z = zBack; }
		
		currentPosition.x = Mathf.Lerp (currentPosition.x, targetPosition.x, speedX * Time.deltaTime);
		currentPosition.z = Mathf.Lerp (currentPosition.z, targetPosition.z, speedZ * Time.deltaTime);

		transform.position = currentPosition;
	}
}
