/*
 * Moves a ball across a 2D court and reports where it lands. hitBall gives the turn to the other
 * player and sets a straight-line velocity that reaches the target in the given time. It also
 * replays a bounce animation stretched to that time, shows a trail and tells MatchController2D of
 * the hit. onBallGrounded later passes the stored target, not the ball's real position, to
 * MatchController2D.BallTouchedGround. changeState makes the ball kinematic on each serving spot,
 * and hitBall ignores a kinematic ball, so hits only take effect after changeState(PLAYING).
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class BallController2D : MonoBehaviour
{
	public float servingAreaOffset = 0.5f;

	public enum State : int
	{
		IDLE,
		PLAYER1_SERVING_R,
		PLAYER1_SERVING_L,	
		PLAYER2_SERVING_R,
		PLAYER2_SERVING_L,
		PLAYING,
		ERROR
	};

	public Player1Controller2D opponentController;
	public Player1Controller2D playerController;
	public MatchController2D matchController;
	public AudioClip racketHit;
	public Vector3 rightServingPosition;
	public float trailDuration = 0.2f;

	private Vector3 targetPosition;
	private State state;
	private TrailRenderer trailRenderer;
	private float hitTime;

	void Awake() 
	{

		trailRenderer = gameObject.GetComponent<TrailRenderer>();
		trailRenderer.enabled = false;
	}

	void Update()
	{
		if(trailRenderer.enabled) {
			// hitTime is set in hitBall, so the trail switches off trailDuration seconds after the
			// last hit.
			if(Time.time > hitTime + trailDuration) {
				trailRenderer.enabled = false;
			}
		}
	}

	public void hitBall(PlayerController2D.Player playerName, Vector2 targetPosition, float time)
	{
		if(state == State.ERROR || rigidbody.isKinematic) {
			return;
		}

		Vector3 _pos = transform.position;
		//Determine current player
		if( playerName == PlayerController2D.Player.P1 ) {
			// A hit by P1 gives the turn to opponentController; a hit by any other player gives it
			// to playerController.
			playerController.isMyTurn = false;
			opponentController.isMyTurn = true;
		} else {
			playerController.isMyTurn = true;
			opponentController.isMyTurn = false;
		}

		float _xDiff = (targetPosition.x - _pos.x);
		float _yDiff = (targetPosition.y - _pos.y);


		// The velocity is distance over flight time: from (0,-3) to (1,3) with time 1.5 it is
		// (0.67, 4, 0).
		Vector3 _velocity = new Vector3(_xDiff/time, _yDiff/time, 0);

		// A speed of length/(2·time) makes the clip last twice the flight time; a 1-second clip
		// with time 0.5 gets speed 1.
		animation["ball2d"].speed = animation["ball2d"].length/(time * 2.0f);
		animation.Rewind();
		animation.Play();
		rigidbody.velocity = _velocity;
		this.targetPosition = targetPosition;
		matchController.OnBallHit();

		audio.PlayOneShot(racketHit);
		hitTime = Time.time;

		trailRenderer.enabled = true;
 	}
 
	public void onBallGrounded(float v)
	{
		audio.PlayOneShot(audio.clip);
		matchController.BallTouchedGround(targetPosition);
	}
	
	public void changeState(State state)
	{
		this.state = state;
		Debug.Log("ball state: " + state);
		if(state == State.IDLE) {
			animation.Stop();
			rigidbody.velocity = new Vector3();
			setKinematic(true);

		} else if (state == State.PLAYER1_SERVING_L) { //Left
			setKinematic(true);
			setBallServicePosition(new Vector3(-1,-1,1));
		} else if (state == State.PLAYER1_SERVING_R) { //Right
			setKinematic(true);
			setBallServicePosition(new Vector3(1,-1,1));
		} else if (state == State.PLAYER2_SERVING_L) { //Left
			setKinematic(true);
			setBallServicePosition(new Vector3(-1,1,1));
		} else if (state == State.PLAYER2_SERVING_R) { //Right
			setKinematic(true);
			setBallServicePosition(new Vector3(1,1,1));
		} else if (state == State.PLAYING) {
			setKinematic(false);
		} else if(state == State.ERROR) {
			// ERROR only stops the animation; the velocity and kinematic setting stay as they
			// were.
			animation.Stop();
		}
	}

	//Helper methods

	private void setKinematic(bool status)
	{
		rigidbody.isKinematic = status;
	}

	private void setBallServicePosition(Vector3 positionIndicator)
	{
		// Multiplies rightServingPosition by the sign vector one component at a time: (2,5,0) with
		// (-1,-1,1) gives (-2,-5,0).
		Vector3 _servicePos = rightServingPosition;
		_servicePos.x *= positionIndicator.x;
		_servicePos.y *= positionIndicator.y;
		_servicePos.z *= positionIndicator.z;
		transform.position = _servicePos;
	}

	public bool isInServeArea(Vector3 position) {
		Vector3 _p = transform.position;
		// This is a square of side 2·servingAreaOffset centred on the ball, and z is ignored. A
		// ball at (1,-5) with offset 0.5 accepts x from 0.5 to 1.5 and y from -5.5 to -4.5.
		Rect _r = Rect.MinMaxRect( _p.x - servingAreaOffset, _p.y - servingAreaOffset, _p.x + servingAreaOffset, _p.y + servingAreaOffset );
		return _r.Contains(new Vector2(position.x, position.y));
	}


}
