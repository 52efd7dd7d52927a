/*
 * Runs one tennis match as a state machine that decides who serves, judges each ball bounce and
 * net touch, awards points through Score and pushes the totals to MatchUIController. The ball and
 * player code report events through OnBallHit, BallTouchedGround and OnNetTouched. Those events
 * change the state at once, or schedule it through changeStateDelayed, which Update carries out
 * after faultInactivityTime seconds. While that delay runs, the event handlers ignore further
 * scoring. When a match ends, the game difference is saved to PlayerPrefs, and a win unlocks the
 * next opponent.
 */
using UnityEngine;

public class MatchController : MonoBehaviour
{

	/// <summary>
	/// Pause in seconds after a fault or point before nextState is entered. It is counted with
	/// Time.deltaTime, so it does not advance while Time.timeScale is 0.
	/// </summary>
	public float faultInactivityTime = 2;

	public BallController ballController;
	public PlayerController playerController;
	public ComController comController;

	public MatchUIController matchUIController;

	public AudioClip netHitSound;
	public AudioClip applauseSound;

	enum MatchState
	{
		SETUP,
		PREPARING,
		FIRST_SERVICE,
		SERVICE_FAULT,
		SECOND_SERVICE,
		PLAYING,
		FAULT
	}

	MatchState state;
	/// <summary>
	/// The state that Update enters once the inactivity delay has passed.
	/// </summary>
	MatchState nextState;
	
	
	float inactivityTime;
	/// <summary>
	/// While true, Update counts the delay, and the bounce and net handlers skip scoring, so one
	/// rally cannot be scored twice.
	/// </summary>
	bool isInactive;
	
	Player servingPlayer;
	Player acceptingPlayer;
	
	/// <summary>
	/// Number of finished games; its parity decides who serves in PREPARING.
	/// </summary>
	int currentGame;
	/// <summary>
	/// Flipped at each first service, so the serving side alternates from point to point; a second
	/// service keeps the same side.
	/// </summary>
	bool isRightService;
	Score score;
	
	
	/// <summary>
	/// Set by OnBallHit; they tell which side hit last and whether the ball has bounced since that
	/// hit.
	/// </summary>
	Player.PlayerName lastPlayed;
	bool ballAlreadyTouchedGround;
	
	short comScore;
	short playerScore;

	// Use this for initialization
	void Start ()
	{
		score = new Score ();
		score.reset();
		// The time scale outlives a level load: a match restarted from the pause menu starts at 0.
		Time.timeScale = 1;

		// SETUP chains through PREPARING into FIRST_SERVICE inside this one call.
		changeState(MatchState.SETUP);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!isInactive){
			return;
		}
		inactivityTime += Time.deltaTime;
		if (inactivityTime < faultInactivityTime) {
			return;
		}
		changeState(nextState);
		inactivityTime = 0;
		isInactive = false;
	}
	
	/// <summary>
	/// The state field is written before any nested call, so after a chain such as
	/// SETUP→PREPARING→FIRST_SERVICE it holds the last state.
	/// </summary>
	private void changeState (MatchState state){
		this.state = state;
		if (state == MatchState.SETUP) {
			currentGame = 0;
			changeState(MatchState.PREPARING);
		} 
		else if (state == MatchState.PREPARING) {
			// Game 0 is served by the player, game 1 by COM, game 2 by the player again.
			if (currentGame % 2 == 0) {
				this.servingPlayer = this.playerController;
				this.acceptingPlayer = this.comController;
			}else{
				this.servingPlayer = this.comController;
				this.acceptingPlayer = this.playerController;
			}

			changeState(MatchState.FIRST_SERVICE);

		} 
		else if (state == MatchState.FIRST_SERVICE) {
			// It starts false, so the first point of the match is served from the right.
			isRightService = !isRightService;
			this.servingPlayer.isMyTurn = true;
			this.acceptingPlayer.isMyTurn = false;

			if (isRightService) {
				this.servingPlayer.changeState(Player.PlayerState.SERVING_R);
				this.acceptingPlayer.changeState(Player.PlayerState.ACCEPTING_R);
			} else {
				this.servingPlayer.changeState(Player.PlayerState.SERVING_L);
				this.acceptingPlayer.changeState(Player.PlayerState.ACCEPTING_L);
			}
		} 
		else if (state == MatchState.SECOND_SERVICE) {
			this.servingPlayer.isMyTurn = true;
			this.acceptingPlayer.isMyTurn = false;
			if (isRightService) {
				this.servingPlayer.changeState(Player.PlayerState.SERVING_R);
				this.acceptingPlayer.changeState(Player.PlayerState.ACCEPTING_R);
			} else {
				this.servingPlayer.changeState(Player.PlayerState.SERVING_L);
				this.acceptingPlayer.changeState(Player.PlayerState.ACCEPTING_L);
			}
		} 
		else if (state == MatchState.PLAYING) {
		} 
		else if (state == MatchState.FAULT) {
			// Both players go idle, so neither can act during the delay before the next service.
			this.servingPlayer.changeState(Player.PlayerState.IDLE);
			this.acceptingPlayer.changeState(Player.PlayerState.IDLE);
		} 
		else if (state == MatchState.SERVICE_FAULT) {
			this.servingPlayer.changeState(Player.PlayerState.IDLE);
			this.acceptingPlayer.changeState(Player.PlayerState.IDLE);
		}
	}

	public void BallTouchedGround (Vector3 landingPosition)
	{
		// A landing with z below 0 is on the player's half; anything else is on COM's half.
		Player.PlayerName playerTarget = landingPosition.z < 0 ? Player.PlayerName.PLAYER : Player.PlayerName.COM;
		
		if(isInactive){
			return;
		}

		if (state == MatchState.PLAYING) {
			//NOTE: is not a serve anymore
			if (ballAlreadyTouchedGround) {

				// A second bounce since the last hit means the receiver missed, so the side that
				// hit last wins the point.
				Debug.Log ("MISSED!");

				changeState (MatchState.FAULT);
				
				audio.PlayOneShot (applauseSound);
				updateScore (lastPlayed);
				
				changeStateDelayed (MatchState.PREPARING);
			} else if (!RulesValidator.ValidateHit(lastPlayed, landingPosition)) {
				changeState (MatchState.FAULT);
				Debug.Log ("last played: " + lastPlayed + ", " + landingPosition);
				Debug.Log ("OUT!" + playerTarget);
				matchUIController.showMessage("Out!");
				
				Player.PlayerName winner;
				
				// The point goes to the side named by playerTarget, that is, the half where the
				// ball landed.
				if (playerTarget == Player.PlayerName.COM) {
					winner = Player.PlayerName.COM;
				} else {
					winner = Player.PlayerName.PLAYER;
					audio.PlayOneShot (applauseSound);
				}
				updateScore (winner);
				
				changeStateDelayed (MatchState.PREPARING);
			}
		}

		// This is set in every state, so after a valid service bounce the next bounce in PLAYING
		// counts as a second bounce.
		ballAlreadyTouchedGround = true;
		
		// These checks are separate ifs, but each branch leaves a state other than SECOND_SERVICE,
		// so one bounce is judged at most once.
		if(state == MatchState.FIRST_SERVICE){
			if(RulesValidator.ValidateService(lastPlayed, isRightService, landingPosition)){
				changeState(MatchState.PLAYING);
			}else{
				changeState (MatchState.SERVICE_FAULT);
				matchUIController.showMessage("Fault!");
				changeStateDelayed(MatchState.SECOND_SERVICE);	
			}
		}

		if(state == MatchState.SECOND_SERVICE){
			if(RulesValidator.ValidateService(lastPlayed, isRightService, landingPosition)){
				changeState(MatchState.PLAYING);
			}else{
				changeState(MatchState.FAULT);
				matchUIController.showMessage("Double fault!");
				Player.PlayerName winningPlayer;
				if ( playerTarget == Player.PlayerName.COM) {
					winningPlayer = Player.PlayerName.COM;
				}else{
					winningPlayer = Player.PlayerName.PLAYER;
				}
				
				updateScore(winningPlayer);
				
				changeStateDelayed(MatchState.PREPARING);
			}
		}
	}
	
	public void OnNetTouched ()
	{
		Debug.Log ("NET");
		// The message is shown even during the delay; only the scoring below is skipped.
		matchUIController.showMessage("Net!");

		if(isInactive){
			return;
		}

		audio.PlayOneShot (netHitSound);
		
		ballController.HitNet ();
		// A net touch on a first service gives a second service; in any other state, second
		// service included, it ends the point.
		if (state == MatchState.FIRST_SERVICE) {
		
			changeState (MatchState.SERVICE_FAULT);
			Debug.Log ("SERVICE FAULT!");
			changeStateDelayed (MatchState.SECOND_SERVICE);
		} else {
			changeState (MatchState.FAULT);
			
			Player.PlayerName winner;
			
			// For example, if COM hit last into the net, the player wins the point.
			if (this.lastPlayed == Player.PlayerName.COM) {
				winner = Player.PlayerName.PLAYER;
			} else {
				winner = Player.PlayerName.COM;
			}
			
			updateScore (winner);
			
			changeStateDelayed (MatchState.PREPARING);
		}
	}







	private void updateScore (Player.PlayerName winningPlayer)
	{
		score.AwardPlayer (winningPlayer);
		
		// A finished game resets the points before they are displayed, so the UI shows 0–0 for the
		// new game.
		if (score.isGameFinished) {
			OnGameFinished ();
		}
		
		matchUIController.showPlayerScore (score.getPlayerScoreVal ());
		matchUIController.showPlayerGameScore (score.playerGameScore);
		
		matchUIController.showComScore (score.getComScoreVal ());
		matchUIController.showComGameScore (score.comGameScore);
		
		if (score.isMatchFinished) {
			OnMatchFinished ();
		}
		
		Debug.Log ("score:" + score.getScoreLabel ());
	}

	private void changeStateDelayed (MatchState state)
	{
		isInactive= true;
		nextState = state;
	}
	
	public void OnBallHit (Player.PlayerName whichPlayer)
	{
		this.lastPlayed = whichPlayer;
		ballAlreadyTouchedGround = false;
	}

	///
	///Match related
	///

	private void OnGameFinished ()
	{
		Debug.Log ("game finished. next...");
		score.reset ();
		currentGame++;
	}
	
	private void OnMatchFinished ()
	{
		// For example, winning 3 games to 1 gives 2, and losing 1 to 2 gives -1.
		int result = score.playerGameScore - score.comGameScore;
		
		matchUIController.OnGameOver (result);
		// The prefs key is "score:p" plus the opponent index; -1 marks a locked opponent and any
		// other value an unlocked one, so a loss by one game is stored as -2.
		PlayerPrefs.SetInt ("score:p" + MatchUIController.selectedOpponentIndex,  result == -1 ? -2 : result);
		
		if (result > 0) {
			if(MatchUIController.selectedOpponentIndex < 14) {
				// Only a locked next opponent (-1) is set to 0, so a result already stored for it
				// is kept.
				if (PlayerPrefs.GetInt ("score:p" + (MatchUIController.selectedOpponentIndex + 1), -1) == -1) {
					PlayerPrefs.SetInt ("score:p" + (MatchUIController.selectedOpponentIndex + 1), 0);
				}
			}
		}
		
		PlayerPrefs.Save ();
	}
	
	public void OnPause ()
	{
		playerController.disabled = true;
		// Time.timeScale 0 also stops the inactivity timer in Update.
		Time.timeScale = 0;
	}
	
	public void OnResume ()
	{
		playerController.disabled = false;
		Time.timeScale = 1;
	}
}
