/*
 * Moves a physics ball through a rally. HitBall gives the Rigidbody a velocity meant to reach a
 * landing point within a set time. It then predicts where the ball will really land and stores a
 * spot further along the flight for a returner. changeState pins the ball at a mirrored serving
 * spot while serving and hands it back to gravity for play. Court and net contacts are passed to
 * matchController.
 */
using UnityEngine;

public class BallController : MonoBehaviour {
	public Vector3 targetLandingPoint;
	public Vector3 actualLandingPoint;
	/// <summary>
	/// Set by HitBall and read by ComController to steer the opponent: the predicted landing point
	/// pushed further along the hit velocity.
	/// </summary>
	public Vector3 idealReturnPosition;
	public Vector3 hitVelocity;

	public MatchController matchController;
	public float ballHitHeight = 1.3f;
	/// <summary>
	/// Used for every serving spot: setBallServicePosition multiplies it component-wise by ±1, so
	/// (1.4, 1.35, 5) times (-1, 1, -1) gives (-1.4, 1.35, -5).
	/// </summary>
	public Vector3 rightServingPosition = new Vector3(1.4f, 1.35f, 5f);

	public float serviceLineDx;
	public float baseLineDx;
	public float singlesLineDy;

	public float maxHeightFactor = 1.2f; // calculated as percentage
	public Vector2 courtCenterPoint;
	public Vector3 myHighestPositionAfterRebound;
	public float servingAreaOffset = 0.5f; // ball can be struck +- 0.5 horizontally
	TrailRenderer trailRenderer;

	void Awake () {
		trailRenderer = gameObject.GetComponent<TrailRenderer> ();
	}

	/// <summary>
	/// Collisions are matched by object name or tag. Ground contact passes the first contact point,
	/// which is where the bounce is judged.
	/// </summary>
	void OnCollisionEnter(Collision col){
		if(col.gameObject.name == "court"){
			matchController.BallTouchedGround(col.contacts[0].point);
		}
		if(col.gameObject.name == "net"){
			matchController.OnNetTouched();
		}
		if(col.gameObject.tag == "seats"){
			rigidbody.velocity = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Horizontal speeds are distance divided by time. For example, 3 units in 0.8 s gives 3.75.
	/// Abs drops the direction, and the sign is put back afterwards.
	/// </summary>
	public void HitBall(Vector3 landingPoint, float time){
		targetLandingPoint = landingPoint;
		Vector3 ballPosition = transform.position;

		float gravity = -Physics.gravity.y;
		float dx = Mathf.Abs(targetLandingPoint.x - ballPosition.x);
		float dz = Mathf.Abs(targetLandingPoint.z - ballPosition.z);
		float vx = dx/time;
		float vz = dz/time;

		// hmax depends only on gravity. With the default 9.81 it is sqrt(3.2 / 9.81) ≈ 0.571. A 1
		// s flight then gives vy ≈ 4.2 upward, and a time shorter than hmax gives a downward vy.
		float hmax = Mathf.Sqrt((0.8f * 4) / gravity);
		float vy = (time - hmax) * gravity;
		vx *= ((targetLandingPoint.x < ballPosition.x) ? -1 : 1);
		vz *= ((targetLandingPoint.z < ballPosition.z) ? -1 : 1);

		// The trail is turned off while the ball is moved to the hit height, so the jump draws no
		// streak. It is turned back on before the flight.
		trailRenderer.enabled = false;
		Vector3 currentBallPosition = transform.position;
		currentBallPosition.y = ballHitHeight;
		transform.position = currentBallPosition;
		trailRenderer.enabled = true;
		
		Vector3 velocity = new Vector3(vx, vy, vz);
		rigidbody.velocity = velocity;
		// This is the positive root of the fall equation from the hit height, giving the time
		// until the ball reaches y = 0.
		float actTime = (vy + Mathf.Sqrt(vy*vy+2*currentBallPosition.y* gravity))/gravity;
		// The landing point comes from the velocity that was actually applied and the fall time,
		// offset by the pre-hit x/z. It is not copied from targetLandingPoint.
		actualLandingPoint = velocity * actTime;
		actualLandingPoint.x += ballPosition.x;
		actualLandingPoint.y = 0f;
		actualLandingPoint.z += ballPosition.z;
		
		// The return spot lies half of hmax worth of flight beyond the landing point, which is
		// roughly where the ball has risen again after the bounce.
		idealReturnPosition = actualLandingPoint + velocity * hmax * 0.5f;
	}

	public enum BallState {
		IDLE,
		PLAYER_SERVING_R,
		PLAYER_SERVING_L,
		COM_SERVING_R,
		COM_SERVING_L,
		PLAYING
	}
	/// <summary>
	/// Each serving state freezes the ball at its own mirrored serving spot, PLAYING releases it,
	/// and IDLE leaves everything unchanged.
	/// </summary>
	public void changeState(BallState state){
		if(state == BallState.IDLE){ return; }

		if(state == BallState.PLAYER_SERVING_L){
			setKinematic(true);
			setBallServicePosition(new Vector3(-1f, 1f, -1f));
		} else if (state == BallState.PLAYER_SERVING_R){
			setKinematic(true);
			setBallServicePosition(new Vector3(1f, 1f, -1f));
		} else if(state == BallState.COM_SERVING_L) {
			setKinematic(true);
			setBallServicePosition(new Vector3(1f, 1f, 1f));
		} else if(state == BallState.COM_SERVING_R) {
			setKinematic(true);
			setBallServicePosition(new Vector3(-1f, 1f, 1f));
		} else if (state == BallState.PLAYING){
			setKinematic(false);
		}
	}

	void setKinematic(bool status){
		if (status) {
			// Velocity is cleared before the body becomes kinematic, so it holds still at the
			// serving spot. Gravity is on only when the body is not kinematic.
			rigidbody.velocity = new Vector3 ();
		}
		rigidbody.isKinematic = status;
		rigidbody.useGravity = !status;
	}

	public void HitNet(){
		rigidbody.velocity = Vector3.zero;
	}

	void setBallServicePosition(Vector3 positionIndicator){
		// The trail stays off after this placement until HitBall turns it on again.
		gameObject.GetComponent<TrailRenderer> ().enabled = false;
		Vector3 servingPosition = rightServingPosition;
		servingPosition.x *= positionIndicator.x;
		servingPosition.y *= positionIndicator.y;
		servingPosition.z *= positionIndicator.z;
		transform.position = servingPosition;
	}

	/// <summary>
	/// The serve area is a square of side 2 × servingAreaOffset on x/z, centred on the ball, and
	/// height is ignored. With the ball at x 1.4, z 5 and an offset of 0.5, it spans x 0.9–1.9 and
	/// z 4.5–5.5.
	/// </summary>
	public bool isInServeArea(Vector3 position){
		Rect serveArea = Rect.MinMaxRect(
			transform.position.x - servingAreaOffset,
			transform.position.z - servingAreaOffset,
			transform.position.x + servingAreaOffset,
			transform.position.z + servingAreaOffset);
		return serveArea.Contains(new Vector2(position.x, position.z));
	}
}
