/**
 *
 * NOTE: all UI code goes here
 * 
 */

using UnityEngine;

public class MatchUIController : MonoBehaviour
{
	/// <summary>
	/// Static, so the value set by the menu before loading the match level is still there here; it
	/// selects the opponent flag and the PlayerPrefs key.
	/// </summary>
	public static int selectedOpponentIndex;
	public UIToolkit gameOverToolkit;
	public UIToolkit inGameItemsToolkit;
	
	public UIToolkit textToolkit;
	
	private UIText fnt;
	private UITextInstance scoreLabel;
	
	private NativeHandler nativeHandler;
	
	public float messageTimeout = 1;
	public MatchController matchController;
	
	/// <summary>
	/// Time.time when the current message appeared; Update hides the message once messageTimeout
	/// seconds have passed.
	/// </summary>
	float startTime;
	bool messageShown;
	bool isPauseShown;

	UIHorizontalLayout hBox;
	UIButton pauseButton;
	
	UIButton[] playerScore;
	UIButton[] playerGameScore;
	/// <summary>
	/// Width of the player label plus one point image; createComScoreLabel uses it to right-align
	/// COM's label, so the player label must be built first.
	/// </summary>
	int labelLength;

	UIButton[] comScore;
	UIButton[] comGameScore;


	UIButton messageBackground;
	UITextInstance message;

	bool isGameOver;
	/// <summary>
	/// Game difference passed to OnGameOver; it selects the win or lose image.
	/// </summary>
	int stars;
	bool isGameOverShown;

	void Awake ()
	{
		nativeHandler = FindObjectOfType<NativeHandler>();
	}
	
	void Start ()
	{
		createPauseMenu ();

		createPlayerScoreLabel ();
		createComScoreLabel ();
		createMessage ();

		// The initial 0 values hide every other point and game image that was created visible.
		showComScore (0);
		showPlayerScore (0);

		showComGameScore (0);
		showPlayerGameScore (0);
		
		// The banner is hidden during play; showPauseMenu shows it only while the match is paused.
		nativeHandler.hideBannerAd();
	}
	
	void Update ()
	{
		// Escape and the game-over screen are handled only while no message is shown, so a pending
		// game over waits for the message to time out; once the match is over Escape does nothing.
		if (!messageShown) {
			// The match-over check keeps Escape from resuming play behind the game-over screen.
			if (Input.GetKeyDown (KeyCode.Escape) && !isGameOver) {
				if (!isPauseShown) {
					matchController.OnPause();
					isPauseShown = true;
				} else {
					matchController.OnResume ();
					isPauseShown = false;
				}
				showPauseMenu (isPauseShown);
			}
			if (isGameOver && !isGameOverShown) {
				// Pausing here freezes the match behind the game-over screen.
				matchController.OnPause();
				showGameOver (stars);
				isGameOverShown = true;
			}
			return;
		}

		// Time.time is scaled game time, so a message shown while paused stays on screen until
		// play resumes.
		float currentTime = Time.time - startTime;
		
		if(currentTime > messageTimeout){
			hideMessage();
		}
	}

	private void createPauseMenu ()
	{
		// The pause button and the pause row are shown alternately by showPauseMenu.
		pauseButton = UIButton.create (inGameItemsToolkit, "pause.png", "pause.png", 0, 0, -2);
		pauseButton.positionFromBottomRight (0.01f, 0.01f);
		pauseButton.onTouchUpInside += OnPauseClicked;

		UIButton[] rows = new UIButton[3];
		hBox = new UIHorizontalLayout (10);

		rows [0] = UIButton.create (inGameItemsToolkit, "repeat.png", "repeat_pressed.png", 0, 0, -2);
		rows [0].onTouchUpInside += OnRestartClicked;

		rows [1] = UIButton.create (inGameItemsToolkit, "resume.png", "resume_pressed.png", 0, 0, -2);
		rows [1].onTouchUpInside += OnResumeClicked;

		rows [2] = UIButton.create (inGameItemsToolkit, "menu.png", "menu_pressed.png", 0, 0, -2);
		rows [2].onTouchUpInside += OnMenuClicked;

		hBox.addChild (rows);
		hBox.positionCenter ();

		// 20 covers the two 10-pixel gaps in the layout; shifting by half the width and height
		// centers the row.
		float width = rows[0].width + rows[1].width + rows[2].width + 20;
		float hx = width / 2;
		float hy = rows[1].height/2;

		hBox.position = new Vector3 (hBox.position.x - hx, hBox.position.y + hy, 0);

		showPauseMenu (false);
	}

	private void showPauseMenu (bool status)
	{
		// The pause row and the pause button are never visible together.
		hBox.hidden = !status;
		pauseButton.hidden = status;

		if (status) {
			nativeHandler.showBannerAd ();
		} else {
			nativeHandler.hideBannerAd ();
		}
	}

	private void OnPauseClicked (UIButton btn)
	{
		showPauseMenu (true);
		matchController.OnPause ();
		isPauseShown = true;
	}
	
	private void OnResumeClicked (UIButton btn)
	{
		showPauseMenu (false);
		matchController.OnResume ();
		isPauseShown = false;
	}
	
	private void OnMenuClicked (UIButton btn)
	{
		// Level 0 is the menu scene; the interstitial is requested after the load call.
		Application.LoadLevel (0);
		nativeHandler.showInterstitial();
	}
	
	private void OnRestartClicked (UIButton btn)
	{
		// Reloading the scene rebuilds the match; MatchController.Start sets the time scale back
		// to 1.
		Application.LoadLevel (Application.loadedLevel);
	}

	private void createPlayerScoreLabel ()
	{
		int xpos = 10;
		int ypos = 10;
		// The five point images sit at the same spot, in the order 0, 15, 30, 40, A; showScore
		// makes one of them visible. The four game images sit below the label.
		playerScore = new UIButton[5];
		playerGameScore = new UIButton[4];

		UIButton playerLabel = UIButton.create (inGameItemsToolkit, "player_label.png", "player_label.png", xpos, ypos);

		playerScore [0] = UIButton.create (inGameItemsToolkit, "score_0.png", "score_0.png", (int)(xpos + playerLabel.width), ypos);
		playerScore [1] = UIButton.create (inGameItemsToolkit, "score_15.png", "score_15.png", (int)(xpos + playerLabel.width), ypos);
		playerScore [2] = UIButton.create (inGameItemsToolkit, "score_30.png", "score_30.png", (int)(xpos + playerLabel.width), ypos);
		playerScore [3] = UIButton.create (inGameItemsToolkit, "score_40.png", "score_40.png", (int)(xpos + playerLabel.width), ypos);
		playerScore [4] = UIButton.create (inGameItemsToolkit, "score_A.png", "score_A.png", (int)(xpos + playerLabel.width), ypos);

		playerGameScore [0] = UIButton.create (inGameItemsToolkit, "game_label_0.png", "game_label_0.png", xpos, (int)(ypos + playerLabel.height));
		playerGameScore [1] = UIButton.create (inGameItemsToolkit, "game_label_1.png", "game_label_1.png", xpos, (int)(ypos + playerLabel.height));
		playerGameScore [2] = UIButton.create (inGameItemsToolkit, "game_label_2.png", "game_label_2.png", xpos, (int)(ypos + playerLabel.height));
		playerGameScore [3] = UIButton.create (inGameItemsToolkit, "game_label_3.png", "game_label_3.png", xpos, (int)(ypos + playerLabel.height));

		labelLength = (int)(playerLabel.width + playerScore [0].width);
	}

	private void createComScoreLabel ()
	{
		// This mirrors the 10-pixel left margin on the right edge; with an 800-pixel screen and a
		// labelLength of 200, the label starts at x = 590. The player's widths are used, so COM's
		// label is placed as if it were the same size.
		int xpos = Screen.width - labelLength - 10;
		int ypos = 10;

		comScore = new UIButton[5];
		comGameScore = new UIButton[4];
		
		// The label image is the selected opponent's flag from the menu's list.
		UIButton comLabel = UIButton.create (inGameItemsToolkit, MenuController.opponents [selectedOpponentIndex] , MenuController.opponents [selectedOpponentIndex], xpos, ypos);
		
		comScore [0] = UIButton.create (inGameItemsToolkit, "score_0.png", "score_0.png", (int)(xpos + comLabel.width), ypos);
		comScore [1] = UIButton.create (inGameItemsToolkit, "score_15.png", "score_15.png", (int)(xpos + comLabel.width), ypos);
		comScore [2] = UIButton.create (inGameItemsToolkit, "score_30.png", "score_30.png", (int)(xpos + comLabel.width), ypos);
		comScore [3] = UIButton.create (inGameItemsToolkit, "score_40.png", "score_40.png", (int)(xpos + comLabel.width), ypos);
		comScore [4] = UIButton.create (inGameItemsToolkit, "score_A.png", "score_A.png", (int)(xpos + comLabel.width), ypos);
		
		// Extra gap in pixels between COM's flag and its game images.
		float verticalOffset = 3;
		
		comGameScore [0] = UIButton.create (inGameItemsToolkit, "game_label_0.png", "game_label_0.png", xpos, (int)(ypos + verticalOffset + comLabel.height));
		comGameScore [1] = UIButton.create (inGameItemsToolkit, "game_label_1.png", "game_label_1.png", xpos, (int)(ypos + verticalOffset + comLabel.height));
		comGameScore [2] = UIButton.create (inGameItemsToolkit, "game_label_2.png", "game_label_2.png", xpos, (int)(ypos + verticalOffset + comLabel.height));
		comGameScore [3] = UIButton.create (inGameItemsToolkit, "game_label_3.png", "game_label_3.png", xpos, (int)(ypos + verticalOffset + comLabel.height));
	}

	public void showPlayerScore (int score)
	{
		showScore (playerScore, score);
	}
	
	public void showComScore (int score)
	{
		showScore (comScore, score);
	}
	
	public void showPlayerGameScore (int score)
	{
		showGameScore (playerGameScore, score);
	}
	
	public void showComGameScore (int score)
	{
		showGameScore (comGameScore, score);
	}
	
	/// <summary>
	/// All images are hidden first, so at most one stays visible. 45 maps to the advantage image,
	/// and any value not listed leaves all of them hidden.
	/// </summary>
	private void showScore (UIButton[] scoreBtns, int score)
	{
		hideScore (scoreBtns);
		
		switch (score) {
		case 0:
			scoreBtns [0].hidden = false;
			break;
		case 15:
			scoreBtns [1].hidden = false;
			break;
		case 30:
			scoreBtns [2].hidden = false;
			break;
		case 40:
			scoreBtns [3].hidden = false;
			break;
		case 45:
			scoreBtns [4].hidden = false;
			break;
		}
	}
	
	private void showGameScore (UIButton[] gameScoreBtns, int score)
	{
		hideScore (gameScoreBtns);
		
		// Only 0 to 3 games have images; a higher value shows none.
		switch (score) {
		case 0:
			gameScoreBtns [0].hidden = false;
			break;
		case 1:
			gameScoreBtns [1].hidden = false;
			break;
		case 2:
			gameScoreBtns [2].hidden = false;
			break;
		case 3:
			gameScoreBtns [3].hidden = false;
			break;
		}
	}

	private void hideScore (UIButton[] scoreLabels)
	{
		for (int i=0; i<scoreLabels.Length; i++) {
			scoreLabels [i].hidden = true;
		}
	}

	private void createMessage ()
	{
		// The background and the text are both centered and start hidden; showMessage reveals them
		// together.
		messageBackground = UIButton.create (gameOverToolkit, "bg.png", "bg.png", 0, 0, 1);
		messageBackground.positionCenter ();
		messageBackground.hidden = true;

		fnt = new UIText (textToolkit, "arial_black", "arial_black_0.tga");
		
		message = fnt.addTextInstance ("message!", 0, 0, 1, -1);
		message.positionCenter ();
		message.hidden = true;
	}
	
	public void showMessage (string message)
	{
		Debug.Log("show message called");
		// A new message replaces the current one and restarts its timeout.
		this.message.text = message;
		messageBackground.hidden = false;
		this.message.hidden = false;
		startTime = Time.time;
		messageShown = true;
	}
	
	private void hideMessage ()
	{
		messageBackground.hidden = true;
		message.hidden = true;
		messageShown = false;
	}

	///GAME OVER
	public void OnGameOver (int playerScore)
	{
		// Only records the result; Update shows the screen once no message is on display.
		isGameOver = true;
		this.stars = playerScore;
	}

	public void showGameOver (int playerScore)
	{
		// Any result of 0 or below shows the lose image; a 3–1 win gives 2 and shows "win_2.png".
		string imgName = playerScore <=0 ?  "lose.png" : "win_" + playerScore + ".png";
		//1 layer above the background
		UIButton result = UIButton.create (gameOverToolkit, imgName, imgName, 0, 0, 1);
		result.positionCenter ();
		result.hidden = false;

		int xpos;
		int ypos;



		// The confirm button is placed at 80% of the result image's width and 70% of its height
		// from its position; the y value is negated to match the sign used for button coordinates.
		xpos = (int)result.position.x + (int)(result.width * 0.8f);
		ypos = -(int)result.position.y +(int)(result.height * 0.7f);

		UIButton check = UIButton.create (gameOverToolkit, "btn_check.png", "btn_check.png", xpos, ypos, -1);
		check.onTouchUpInside += OnGameExit;
		// Hiding the pause button leaves the confirm button as the only way out.
		pauseButton.hidden = true;
	}

	void OnGameExit (UIButton btn)
	{
		// The interstitial is requested before the menu scene is loaded.
		nativeHandler.showInterstitial();
		Application.LoadLevel (0);
	}
}
