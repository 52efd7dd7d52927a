/*
 * Shared base for 2D players: state and player enums, turn and disabled flags, and an abstract
 * changeState.
 */
using UnityEngine;

public abstract class PlayerController2D : MonoBehaviour {
	public enum State{
		IDLE,
		SERVING_R,
		SERVING_L,
		ACCEPTING_R,
		ACCEPTING_L,
		PLAYING
	}
	public enum Player{
		P1,
		P2
	}
	public Player playerName;

	public bool isMyTurn { get; set; }
	public bool disabled { get; set; }

	abstract public void changeState(State state);
}
