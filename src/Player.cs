/*
 * Abstract base for both paddles, holding shared BallController and MatchController links, a
 * state, and turn flags that subclasses drive.
 */
using UnityEngine;

public abstract class Player : MonoBehaviour {
	public BallController ballController;
	public MatchController matchController;
	
	public Player.PlayerState state;
	public enum PlayerState {
		IDLE, SERVING_R, SERVING_L, ACCEPTING_R, ACCEPTING_L, PLAYING 
	}
	
	public PlayerName playerName {get; set;}
	public enum PlayerName {
		PLAYER, COM
	}
	
	public bool isMyTurn {get; set;}
	public bool isServer {get; set;}
	
	public abstract void OnBallCollide();
	public abstract void changeState(Player.PlayerState state);
	
	public abstract void moveToDefaultPosition();
	
	private void OnTriggerEnter(Collider other){
		// Idle players ignore every trigger; otherwise only an object named "ball" reaches
		// OnBallCollide.
		if (state == PlayerState.IDLE) return;
		if (other.gameObject.name == "ball"){
			OnBallCollide();
		}
	}

}
