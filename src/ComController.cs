/*
 * Runs the computer opponent. It serves after waitUntilServe seconds in a serving state, aiming at
 * a random spot on the negative-z side. When it is its turn and the ball's return spot lies on its
 * side, it eases toward that spot. When the ball reaches it, it returns the ball to a random
 * target and passes the turn to the player. Its speed is re-rolled after every shot from a range
 * that depends on difficulty.
 */
using UnityEngine;

public class ComController : Player {
	public class MinMaxRange {
		public float min;
		public float max;
		public MinMaxRange(float min, float max){
			this.min = min;
			this.max = max;
		}
		/// <summary>
		/// Uses Unity's float Random.Range, which can return both min and max.
		/// </summary>
		public float RandomInRange(){
			return Random.Range (min, max);
		}
	}

	public PlayerController player;
	public Vector2 xTargetLimit = new Vector2(1f, 3f);
	public Vector2 zTargetLimit = new Vector2(1.6f, 5f);

	public float waitUntilServe = 1f;
	private MinMaxRange movingSpeedRange;
	private MinMaxRange targetPointXRange;
	private MinMaxRange targetPointZRange;
	private MinMaxRange airTimeRange;
	public MinMaxRange xServeRange;
	public MinMaxRange zServeRange;
	float movingSpeed;

	Vector3 rightPosition = new Vector3(-2f, 1f, 4f);
	Vector3 leftPosition = new Vector3(2f, 1f, 4f);

	Vector3 idealReturnPosition;
	float inactivityTime;

	void Start () {
		playerName = PlayerName.COM;
		idealReturnPosition = transform.position;

		xServeRange = new MinMaxRange (0f, 3f);
		zServeRange = new MinMaxRange (2.2f, 2.6f);

		setInitialParams ();
		targetPointZRange = new MinMaxRange (zTargetLimit.x, zTargetLimit.y);
		// The x range runs from -xTargetLimit.x to xTargetLimit.y, which is -1 to 3 by default.
		targetPointXRange = new MinMaxRange (-xTargetLimit.x, xTargetLimit.y);
		airTimeRange = new MinMaxRange (0.8f, 1f);
	}

	void setInitialParams(){
		// define difficulty
		int difficulty = MatchUIController.selectedOpponentIndex + 1;
		// selectedOpponentIndex 0 gives difficulty 1, so min ≈ 0.5 and max ≈ 1.1. Index 3 gives
		// min ≈ 0.596.
		float min = 0.03214f * difficulty + 0.46785f;
		float max = min + 0.6f;
		movingSpeedRange = new MinMaxRange (min, max);
		movingSpeed = movingSpeedRange.RandomInRange ();
	}
	void Update () {
		if(state == PlayerState.IDLE){ return; }
		if (state == PlayerState.SERVING_L || state == PlayerState.SERVING_R) {
			// The wait builds up only while serving and restarts at zero after each serve.
			inactivityTime += Time.deltaTime;
			if (inactivityTime < waitUntilServe){ return; }
			hitServe ();
			inactivityTime = 0;
		}
		// It moves only when the predicted return spot is on its own side (z > 0). The Lerp factor
		// movingSpeed × deltaTime gives an easing approach, not a fixed speed.
		if(isMyTurn && ballController.idealReturnPosition.z > 0f){
			setIdealReturnPosition();
			transform.position = Vector3.Lerp (transform.position, idealReturnPosition, movingSpeed * Time.deltaTime);
		}
		// The tilt follows the side position: x = 2 gives -72°, and x of 2.5 or beyond is clamped
		// to ±90°.
		float angle = -transform.position.x * 36f;
		if (angle > 90f)
			angle = 90f;
		if (angle < -90f)
			angle = -90f;
		transform.rotation = Quaternion.Euler (0f, 0f, angle);
	}

	void setIdealReturnPosition(){
		// It is left unchanged when x/z already match. Otherwise only x/z are taken from the ball,
		// and the current height is kept.
		if(idealReturnPosition.x == ballController.idealReturnPosition.x && 
		   idealReturnPosition.z == ballController.idealReturnPosition.z){ return; }
		idealReturnPosition = transform.position;
		idealReturnPosition.x = ballController.idealReturnPosition.x;
		idealReturnPosition.z = ballController.idealReturnPosition.z;
	}

	public override void changeState(PlayerState state){
		this.state = state;
		
		if(state == PlayerState.SERVING_L){
			ballController.changeState(BallController.BallState.COM_SERVING_L);
			moveToDefaultPosition();
		} else if (state == PlayerState.SERVING_R){
			ballController.changeState(BallController.BallState.COM_SERVING_R);
			moveToDefaultPosition();
		} else if(state == PlayerState.ACCEPTING_L) {
			moveToDefaultPosition();
		} else if(state == PlayerState.ACCEPTING_R) {
			moveToDefaultPosition();
		}
	}

	public override void OnBallCollide(){
		if(!isMyTurn){ return; }
		
		Vector3 targetPoint = new Vector3 ();
		targetPoint.x = targetPointXRange.RandomInRange ();
		targetPoint.y = 0f;
		// The negative z puts the target on the player's half.
		targetPoint.z = -targetPointZRange.RandomInRange();

		matchController.OnBallHit (playerName);
		ballController.HitBall (targetPoint, airTimeRange.RandomInRange());
		audio.PlayOneShot (audio.clip);
		movingSpeed = movingSpeedRange.RandomInRange ();
		isMyTurn = false;
		player.isMyTurn = true;
	}

	void hitServe () {
		Vector3 targetPoint = new Vector3();
		targetPoint.x = xServeRange.RandomInRange();
		targetPoint.y = 0f;
		targetPoint.z = -1 * zServeRange.RandomInRange();
		// SERVING_R keeps x in 0..3, and SERVING_L mirrors it to -3..0.
		if(state == PlayerState.SERVING_R){
			targetPoint.x *= 1;
		} else {
			targetPoint.x *= -1;
		}
		// The ball must leave its kinematic serving state before HitBall sets its velocity.
		ballController.changeState (BallController.BallState.PLAYING);
		ballController.HitBall (targetPoint, airTimeRange.RandomInRange());
		matchController.OnBallHit (playerName);
		audio.PlayOneShot (audio.clip);
		// PLAYING matches no branch in changeState, so this call only records the state.
		changeState(PlayerState.PLAYING);
		movingSpeed = movingSpeedRange.RandomInRange ();
		isMyTurn = false;
		player.isMyTurn = true;
	}

	public override void moveToDefaultPosition(){
		if (state == PlayerState.ACCEPTING_L || state == PlayerState.SERVING_L) {
			transform.position = leftPosition;
		} else if (state == PlayerState.ACCEPTING_R || state == PlayerState.SERVING_R) {
			transform.position = rightPosition;
		}
	}
}
