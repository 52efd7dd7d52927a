/*
 * Controls the human player in 2D. FixedUpdate moves it to the latest touch and measures its
 * velocity from the change in position. On its turn, entering the ball's trigger turns that
 * velocity into a target point. While serving, it serves once it is inside the ball's serve area.
 * After a state change it eases to a default spot until the mouse button is pressed.
 */
using UnityEngine;

public class Player1Controller2D : PlayerController2D {
	public float maxFingerVelocity = 50f; // max finger velocity which will be considered as 100%
	public Vector2 minMaxCourtX = new Vector2(0f,3.5f);
	public Vector2 minMaxCourtY = new Vector2(0.5f,3.5f);

	public BallController2D ballController;
	public Vector3 servingPosition;
	/// <summary>
	/// FixedUpdate moves the player only when this touch has tapCount &gt; 0 and is in the Moved
	/// phase.
	/// </summary>
	public Touch touch; // last touch event

	Vector3 currentVelocity; // velocity calculated from player's touch / mouse position
	State state;
	Vector3 defaultPosition;
	Vector3 lastPosition;
	Vector3 screenPoint;
	Vector3 offset;
	bool movingToDefault;

	void Start () {
		isMyTurn = true;
	}
	void Update () {
		if(moveToPosition()){ return; }
		if(state == State.SERVING_L || state == State.SERVING_R){
			serveBall();
		}
	}

	void OnTriggerEnter(Collider collider){
		if(!isMyTurn){ return; }

		// The sign of x sets the direction. Both magnitudes are clamped to 0..maxFingerVelocity
		// before mapping.
		int xDirection = currentVelocity.x < 0 ? -1: 1;

		Vector3 cappedVelocity = Vector3.zero; // no units
		cappedVelocity.x = Mathf.Clamp(Mathf.Abs(currentVelocity.x), 0f, maxFingerVelocity);
		cappedVelocity.y = Mathf.Clamp(Mathf.Abs(currentVelocity.y), 0f, maxFingerVelocity);

		Vector3 actualTargetPoint = Vector3.zero; // actual units
		// This maps linearly: speed 0 gives the minimum and maxFingerVelocity gives the maximum.
		// With the defaults, vx 25 gives x 1.75 and vy 25 gives y 2.0. A leftward swipe mirrors x.
		actualTargetPoint.x = ((minMaxCourtX.y - minMaxCourtX.x) / maxFingerVelocity * cappedVelocity.x + minMaxCourtX.x) * xDirection;
		actualTargetPoint.y = (minMaxCourtY.y - minMaxCourtY.x) / maxFingerVelocity * cappedVelocity.y + minMaxCourtY.x;

		ballController.hitBall(playerName, actualTargetPoint, 0.5f);
	}

	void OnMouseDownT(){
		if(disabled){ return; }
		screenPoint = Camera.main.WorldToScreenPoint(transform.position);
		// The offset keeps the grab point under the cursor, so dragging does not snap the centre
		// to it.
		offset = transform.position - Camera.main.ScreenToWorldPoint(
			new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
	}
	
	void OnMouseDragT(){
		if (disabled) {
			return;
		}
		Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
		transform.position = curPosition;
	}

	void FixedUpdate(){
		if (disabled) {
			return;
		}
		if(movingToDefault){ return; }
		
		screenPoint = Camera.main.WorldToScreenPoint(transform.position);
		if (touch.tapCount > 0 && touch.phase == TouchPhase.Moved) {
			Vector2 touchPosition = touch.position;
			Vector3 curPosition = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, screenPoint.z));
			// z is fixed at -1, so the player stays in its 2D plane whatever depth
			// ScreenToWorldPoint returns.
			Vector3 curPosition2D = new Vector3(curPosition.x, curPosition.y, -1f);
			transform.position = curPosition2D;
		}

		// Velocity is worked out even on steps without touch movement, so a still finger reads as
		// zero and gives the minimum target.
		currentVelocity = (transform.position - lastPosition) / Time.deltaTime;
		lastPosition = transform.position;
	}

	public override void changeState(State state){
		this.state = state;
		if(state == State.IDLE){ return; }

		if(state == State.SERVING_L){
			moveToDefaultPosition();
		} else if (state == State.SERVING_R){
			moveToDefaultPosition();
		} else if(state == State.ACCEPTING_L) {
			moveToDefaultPosition();
		} else if(state == State.ACCEPTING_R) {
			moveToDefaultPosition();
		}
	}
	
	public void moveToDefaultPosition(){
		if (state == State.ACCEPTING_L || state == State.SERVING_L) {
			Vector3 leftPosition = servingPosition;
			// The left default mirrors servingPosition across x = 0.
			leftPosition.x *= -1;
			defaultPosition = leftPosition;
			movingToDefault = true;
		} else if (state == State.ACCEPTING_R || state == State.SERVING_R) {
			defaultPosition = servingPosition;
			movingToDefault = true;
		}
	}

	/// <summary>
	/// Returns true while easing, so Update skips serving. Pressing the mouse button cancels the
	/// easing.
	/// </summary>
	bool moveToPosition(){
		if(Input.GetMouseButton(0)){
			movingToDefault = false;
		}

		if(!movingToDefault){ return false; }

		// A factor of deltaTime covers a small share of the remaining gap each frame, so the
		// approach slows as it nears the target.
		Vector3 newPosition = Vector3.Lerp (transform.position, defaultPosition, 1f * Time.deltaTime);
		moveTo(newPosition);

		return true;
	}

	void moveTo(Vector3 position){
		transform.position = position;
	}

	void serveBall(){
		if(!isMyTurn){ return; }
		if (ballController.isInServeArea(transform.position)) {
			ballController.changeState (BallController2D.State.PLAYING);
			// The ball is switched to PLAYING before the hit. isMyTurn is cleared only afterwards,
			// because hitServe returns early when it is false.
			hitServe ();
			isMyTurn = false;
			changeState (State.PLAYING);
		}
	}

	void hitServe () {
		if(!isMyTurn){ return; }

		int xDirection = currentVelocity.x < 0 ? -1 : 1;
		Vector3 cappedVelocity = Vector3.zero; // no units
		cappedVelocity.x = Mathf.Clamp(Mathf.Abs(currentVelocity.x), 0f, maxFingerVelocity);
		cappedVelocity.y = Mathf.Clamp(Mathf.Abs(currentVelocity.y), 0f, maxFingerVelocity);

		Vector3 actualTargetPoint = Vector3.zero; // actual units
		actualTargetPoint.x = ((minMaxCourtX.y - minMaxCourtX.x) / maxFingerVelocity * cappedVelocity.x + minMaxCourtX.x) * xDirection;
		actualTargetPoint.y = (minMaxCourtY.y - minMaxCourtY.x) / maxFingerVelocity * cappedVelocity.y + minMaxCourtY.x;

		ballController.hitBall(playerName, actualTargetPoint, 0.5f);
	}
}
