/*
 * Runs the point-by-point flow of a two-player 2D tennis match. Start enters SETUP, which cascades
 * through PREPARING, where the server is picked by game parity, into FIRST_SERVICE, where players
 * and ball are placed. The ball calls OnBallHit on every hit and BallTouchedGround on every
 * landing. BallTouchedGround judges each landing with RulesValidator2D, moves to PLAYING,
 * SERVICE_FAULT or FAULT, and awards points through Score2D, whose values are sent to
 * MatchUIController2D. After a fault, changeStateDelayed arms Update, which switches to nextState
 * once faultInactivityTime has passed.
 */
using UnityEngine;

public class MatchController2D : MonoBehaviour
{
	public float faultInactivityTime = 2.0f;

	public PlayerController2D player1;
	public PlayerController2D player2;
	public BallController2D ball;
	public MatchUIController2D matchUIController;


	private enum State
	{
		SETUP,
		PREPARING,
		FIRST_SERVICE,
		SERVICE_FAULT,
		SECOND_SERVICE,
		PLAYING,
		FAULT
	};

	private State state;
	private State nextState;
	private int currentGame;
	private PlayerController2D servingPlayer; // The player who is currently serving
	private PlayerController2D acceptingPlayer; // The player who is currently accepting
	/// <summary>
	/// Starts false and flips on every FIRST_SERVICE, so the first point is served from the right
	/// and the sides then alternate each point. SECOND_SERVICE keeps the same side.
	/// </summary>
	private bool isRightService; //true false alternatively
	private float inactivityTime;
	private bool isInactive;
	private Score2D score;
	private bool ballAlreadyTouchedGround;

	private short comScore;
	private short playerScore;

	private void Start() 
	{
		// SETUP runs before score exists; this works because the cascade down to FIRST_SERVICE
		// never touches score.
		changeState(State.SETUP);
		score = new Score2D();
	}


	private void Update()
	{
		if(!isInactive) {
			return;
		}

		// Time.deltaTime is scaled, so the countdown stops while OnPause holds timeScale at 0.
		inactivityTime += Time.deltaTime;
		if(inactivityTime < faultInactivityTime) {
			return;
		}

		changeState(nextState);
		inactivityTime = 0;
		isInactive = false;
	}

	private void changeState(State state)
	{
		this.state = state;

		if(state == State.SETUP) {
			currentGame = 0;
			changeState(State.PREPARING);
			return;
		}

		if(state == State.PREPARING) {
			// Player1 serves in even games (0, 2…) and player2 in odd ones; OnGameFinished
			// increments currentGame, so the server swaps every game.
			if(currentGame%2 == 0) {
				servingPlayer = player1;
				acceptingPlayer = player2;				
			} else {
				servingPlayer = player2;
				acceptingPlayer = player1;
			}
			changeState(State.FIRST_SERVICE);
			return;
		}
		if(state == State.FIRST_SERVICE) {
			isRightService = !isRightService;
			prepareService();
			return;
		}
		if(state == State.SECOND_SERVICE) {
			prepareService();
			return;
		}
		if(state == State.PLAYING) {
			return;
		}

		if(state == State.FAULT) {
			servingPlayer.changeState(PlayerController2D.State.IDLE);
			acceptingPlayer.changeState(PlayerController2D.State.IDLE);
			ball.changeState(BallController2D.State.ERROR);
			return;
		}

		if(state == State.SERVICE_FAULT) {
			servingPlayer.changeState(PlayerController2D.State.IDLE);
			acceptingPlayer.changeState(PlayerController2D.State.IDLE);
			ball.changeState(BallController2D.State.ERROR);
			return;
		}

	}

	private void prepareService()
	{
		servingPlayer.isMyTurn = true;
		acceptingPlayer.isMyTurn = false;

		if(isRightService) {
			servingPlayer.changeState(PlayerController2D.State.SERVING_R);
			acceptingPlayer.changeState(PlayerController2D.State.ACCEPTING_L);
			if(servingPlayer.playerName == PlayerController2D.Player.P1) {
				ball.changeState(BallController2D.State.PLAYER1_SERVING_R);
			} else {
				ball.changeState(BallController2D.State.PLAYER2_SERVING_R);
			}
		} else {
			servingPlayer.changeState(PlayerController2D.State.SERVING_L);
			acceptingPlayer.changeState(PlayerController2D.State.ACCEPTING_R);
			if(servingPlayer.playerName == PlayerController2D.Player.P1) {
				ball.changeState(BallController2D.State.PLAYER1_SERVING_L);
			} else {
				ball.changeState(BallController2D.State.PLAYER2_SERVING_L);
			}
		}
	}

	public void BallTouchedGround(Vector3 landingPosition)
	{
		// The hitter is worked out from where the ball lands: a landing below y=0 is credited to
		// P2, any other landing to P1.
		PlayerController2D.Player lastPlayed = (landingPosition.y < 0) ? PlayerController2D.Player.P2 : PlayerController2D.Player.P1;


		if(state == State.PLAYING) {

			//Wall creep from the same player case
			if(ballAlreadyTouchedGround) {
				// A second landing with no OnBallHit in between means the ball was never returned,
				// so the point goes to lastPlayed.
				Debug.Log("MISSED!");
				changeState(State.FAULT);
				audio.PlayOneShot(audio.clip);
				updateScore(lastPlayed);

				changeStateDelayed(State.PREPARING);
			} else if(!RulesValidator2D.ValidateHit(lastPlayed, landingPosition)) { //Ball hit border cases
				changeState(State.FAULT);
				
				Debug.Log("last played: "+lastPlayed + ", " + landingPosition);
				Debug.Log("OUT!" + lastPlayed);
				matchUIController.showMessage("Out!");
				PlayerController2D.Player _winningPlayer;

				// On an out the hitter's opponent wins the point, and the sound plays only when
				// that winner is P1.
				if(lastPlayed == PlayerController2D.Player.P1) {
					_winningPlayer = PlayerController2D.Player.P2;					
				} else {
					_winningPlayer = PlayerController2D.Player.P1;
					audio.PlayOneShot(audio.clip);
				}
				updateScore(_winningPlayer);
				changeStateDelayed(State.PREPARING);
			} 
		}

		// This is set after the PLAYING checks so the first landing of a rally is allowed. It is
		// also set on serves, so the next bounce without a hit counts as a miss.
		ballAlreadyTouchedGround = true;

		// These checks run one after another, but each branch leaves the state it tested. One
		// landing therefore triggers at most one branch; for example, a FIRST_SERVICE fault
		// becomes SERVICE_FAULT and is not then judged as SECOND_SERVICE.
		if(state == State.FIRST_SERVICE) {
			if(RulesValidator2D.ValidateService(lastPlayed, isRightService, landingPosition)) {
				changeState(State.PLAYING);
			} else {
				changeState(State.SERVICE_FAULT);
				matchUIController.showMessage("Fault!");
				changeStateDelayed(State.SECOND_SERVICE);
			}
		}
		if(state == State.SECOND_SERVICE) {
			if(RulesValidator2D.ValidateService(lastPlayed, isRightService, landingPosition)) {
				changeState(State.PLAYING);
			} else {
				// A second bad serve gives the point to the opponent of lastPlayed.
				changeState(State.FAULT);
				matchUIController.showMessage("Double fault!");
				PlayerController2D.Player _winningPlayer;
				if(lastPlayed == PlayerController2D.Player.P1) {
					_winningPlayer = PlayerController2D.Player.P2;					
				} else {
					_winningPlayer = PlayerController2D.Player.P1;
				}


				updateScore(_winningPlayer);
				changeStateDelayed(State.PREPARING);
			}
		}
	}

	public void OnBallHit()
	{
		ballAlreadyTouchedGround = false;
	}

	private void changeStateDelayed(State state)
	{
		isInactive = true;
		nextState = state;
	}

	private void updateScore(PlayerController2D.Player winningPlayer)
	{
		// OnGameFinished runs before the labels refresh, so the labels show Score2D's values after
		// its reset.
		score.AwardPlayer(winningPlayer);
		if(score.isGameFinished) {
			OnGameFinished();
		}

		matchUIController.showPlayerScore(score.getPlayerScoreVal());
		matchUIController.showPlayerGameScore(score.playerGameScore);

		matchUIController.showComScore(score.getComScoreVal());
		matchUIController.showComGameScore(score.comGameScore);

		if(score.isMatchFinished) {
			OnMatchFinished();
		}

		Debug.Log("score:"+score.getScoreLabel());
	}

	void OnGameFinished()
	{
		Debug.Log("game finished");
		score.reset();
		currentGame++;
	}

	void OnMatchFinished()
	{
		// This is the game difference, and MatchUIController2D treats zero or more as a Player 1
		// win; a 3–1 match gives 2.
		int stars = score.playerGameScore - score.comGameScore;
		matchUIController.OnGameOver(stars);
	}

	public void OnPause()
	{
		// Only player1 is disabled. Setting timeScale to 0 also freezes the fault countdown in
		// Update.
		player1.disabled = true;
		Time.timeScale = 0;
	}

	public void OnResume()
	{
		player1.disabled = false;
		Time.timeScale = 1;
	}
}
