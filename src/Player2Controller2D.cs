/*
 * Runs a scripted 2D opponent. onBallHit stores where to go and gives it the turn, Update eases
 * toward that spot, and touching the ball sends it to a fixed point.
 */
using UnityEngine;

public class Player2Controller2D : PlayerController2D{
	public BallController2D ballController;

	Vector3 returningPosition;

	void Start () {
		playerName = Player.P2;
	}

	void Update () {
		if(isMyTurn){
			transform.position = Vector3.Lerp (transform.position, returningPosition, 2f * Time.deltaTime);
		}
	}

	public void onBallHit(Vector2 idealReturningPosition){
		returningPosition = transform.position;
		returningPosition.x = idealReturningPosition.x;
		// Only x/y are taken, and the current z is kept.
		returningPosition.y = idealReturningPosition.y;

		isMyTurn = true;
	}

	void OnTriggerEnter(Collider collider){
		if (!isMyTurn) {
			return;
		}
		
		audio.PlayOneShot (audio.clip);
		// send the ball back to opponent
		ballController.hitBall (playerName, new Vector3 (2.5f, -6.8f, 0f), 1f);
		isMyTurn = false;
	}

	public override void changeState(State state){
	}
}
