/*
 * Drives the human paddle from the mouse, either gliding to a serve or receive spot or following
 * the cursor on the near half. Frame-to-frame movement becomes currentVelocity, which hitBall and
 * hitServe map into clamped ball speeds; after a hit the turn passes to the ComController and
 * MatchController is told.
 */
using UnityEngine;

public class PlayerController : Player {
	public Vector2 xHitLimit 	  = new Vector2 (1,3);
	public Vector2 zHitLimit 	  = new Vector2 (1.6f,5);
	
	public Vector2 xServeLimit	  = new Vector2 (1,3);
	public Vector2 zServeLimit	  = new Vector2 (1.7f,2.5f);
	
	public float maxZHitVelocity  = 17;
	public float maxXHitVelocity  = 17;
	
	public Vector3 currentVelocity;
	public ComController computer;
	
	private Vector3 lastPosition;
	private Vector3 defaultPosition;
	private bool movingToDefault;
	
	public CameraController2 cameraController;
	
	public Vector3 servingPosition = new Vector3 (2f,1f,-4);
		
	public float topOffset = .5f;
	
	private Plane referrentPlane = new Plane (Vector3.down, new Vector3(0,1,0));
	public bool disabled;
	
	void Start () {
		playerName = PlayerName.PLAYER;
	}
	
	void Update () {
		if (disabled) return;

		// While gliding to the default spot, cursor tracking and serving are skipped for the
		// frame.
		if (moveToPosition()) return;

		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		float d = 100;
		

		if (referrentPlane.Raycast (ray, out d)){
			// The plane lies at y = 1, so subtracting 1 puts the point at y = 0 before topOffset
			// lifts it, to 0.5 by default.
			Vector3 pos = ray.GetPoint (d) - new Vector3 (0,1,0);
			
			pos.y += topOffset;
			// Velocity is taken before this frame's move, so it reflects the displacement between
			// the two previous frames; it is not updated while gliding.
			currentVelocity = (transform.position - lastPosition)/Time.deltaTime;
			lastPosition = transform.position;
			if (pos.z > 0) pos.z = 0; // player space only
			moveTo(pos);
		}
		
		if (state == PlayerState.SERVING_L || state == PlayerState.SERVING_R) serveBall();
	}
	
	private void moveTo(Vector3 position){
		transform.position = position;

		// Tilt follows x at 36 degrees per unit: x = 1 gives -36, and beyond |x| = 2.5 it stays at
		// the 90 degree limit.
		float angle = - transform.position.x * 36;
		
		if (angle > 90) angle = 90;
		if (angle < -90) angle = -90;

		transform.rotation = Quaternion.Euler (0,0,angle);
	}

	private bool moveToPosition(){
		if (Input.GetMouseButton (0)) movingToDefault = false;
		if (!movingToDefault) return false;
		// Interpolating by deltaTime each frame covers that fraction of the remaining gap, so the
		// paddle eases in and only stops gliding when the left button is pressed.
		Vector3 newPoint = Vector3.Lerp (transform.position, defaultPosition, 1 * Time.deltaTime);


		moveTo (newPoint);
		
		return true;
	}
	
	public override void OnBallCollide(){
		if (!isMyTurn || ballController.rigidbody.isKinematic) return;
		
		hitBall();
		matchController.OnBallHit (playerName);
		
		audio.PlayOneShot (audio.clip);
	}
	
	public override void changeState(Player.PlayerState state){
		this.state = state;
		
		if (state == PlayerState.IDLE){

		} else if (state == PlayerState.SERVING_L){

			ballController.changeState (BallController.BallState.PLAYER_SERVING_L);
			moveToDefaultPosition();
		} else if (state == PlayerState.SERVING_R){
			ballController.changeState (BallController.BallState.PLAYER_SERVING_R);
			moveToDefaultPosition();
		}

		else if (state == PlayerState.ACCEPTING_L){
			moveToDefaultPosition();
		}
		else if (state == PlayerState.ACCEPTING_R){
			moveToDefaultPosition();
		}
	}

	private Vector3 FingerSpeed(){
		return currentVelocity;
	}
	
	private void hitBall () {
		Vector3 speed = new Vector3 ();

		Vector3 current = FingerSpeed();
		
		float xSign = current.x < 0 ? -1 : 1;
		
		// Only magnitude drives speed; the sign of x is restored after clamping.
		current.x = Mathf.Abs (current.x);
		current.z = Mathf.Abs (current.z);
		
		// Speed maps linearly from the start to the end of each hit range: z velocity 8.5 gives
		// 0.2 * 8.5 + 1.6 = 3.3, and x velocity 8.5 gives 2/17 * 8.5 + 1 = 2.
		speed.z = (zHitLimit.y - zHitLimit.x)/maxZHitVelocity * current.z + zHitLimit.x;
		speed.x = (xHitLimit.y - xHitLimit.x)/maxXHitVelocity * current.x + xHitLimit.x;
		
		speed.z = Mathf.Clamp (speed.z, zHitLimit.x, zHitLimit.y);
		
		speed.x = Mathf.Clamp (speed.x, xHitLimit.x, xHitLimit.y);
		
		speed.x *= xSign;
		
		ballController.HitBall(speed, 0.80f);
		
		isMyTurn = false;
		computer.isMyTurn = true;
	}
	
	private void hitServe () {
		Vector3 speed = new Vector3 ();
		Vector3 balancedSpeed = new Vector3 (); 
				
		Vector3 current = FingerSpeed();
		
		float xSign = current.x < 0 ? -1 : 1;
		
		current.x = Mathf.Abs (current.x);
		current.z = Mathf.Abs (current.z);
		
		float x = (xServeLimit.y - xServeLimit.x)/maxXHitVelocity * current.x + xHitLimit.x;
		float z = (zServeLimit.y - zServeLimit.x)/maxZHitVelocity * current.z + zHitLimit.x;
		
		speed.x = Mathf.Clamp (x, xHitLimit.x, xHitLimit.y) * xSign;
		speed.z = Mathf.Clamp (z, zHitLimit.x, zHitLimit.y);
		

		// Scales the clamped speed against the hit maxima, so z = 5 maps to the full service line
		// distance and x = 3 to the singles half width.
		balancedSpeed.z = speed.z/zHitLimit.y * CourtDimensions.serviceLineDistance;
		balancedSpeed.x = speed.x/xHitLimit.y * CourtDimensions.singlesLineHalfWidth;
		
		
		
		if (balancedSpeed.z < 1.8f) balancedSpeed.z = 1.8f;
	
		ballController.HitBall(balancedSpeed, .95f);
		
		isMyTurn = false;
		computer.isMyTurn = true;
	}
	
	void serveBall(){
		if (!isMyTurn) return;
		if (ballController.isInServeArea(transform.position)) {
			ballController.changeState(BallController.BallState.PLAYING);
        	hitServe();
			matchController.OnBallHit(playerName);
			
			audio.PlayOneShot (audio.clip);		
			
			changeState (Player.PlayerState.PLAYING); // reconfigure state to play, so our next hit will be playing
		}
	}
	
		public override void moveToDefaultPosition ()
	{
		if (state == Player.PlayerState.ACCEPTING_L || state == Player.PlayerState.SERVING_L){
			Vector3 newPosition = servingPosition;
			// Left-side states mirror servingPosition across x, e.g. (2, 1, -4) becomes (-2, 1,
			// -4); this reads state, so changeState assigns it first.
			newPosition.x = newPosition.x*-1;
			
			defaultPosition = newPosition;
			movingToDefault = true;
		} else if (state == Player.PlayerState.ACCEPTING_R || state == Player.PlayerState.SERVING_R){

			defaultPosition = servingPosition;
			movingToDefault = true;
		}
	}
}
