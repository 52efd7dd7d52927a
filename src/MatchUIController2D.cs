/*
 * Draws the match's on-screen interface with UIToolkit and acts on the player's menu choices.
 * Start pauses the match and shows an alert whose OK button calls OnGameStart. OnGameStart resumes
 * play and only then creates the pause menu, score labels and message box, which the show methods
 * called by MatchController2D rely on. Each score label is a stack of sprites, and a score is
 * shown by unhiding one of them. showMessage starts a timed banner that Update hides after
 * messageTimeout. OnGameOver only records the result, and Update displays it once no message is
 * showing.
 */
using UnityEngine;

public class MatchUIController2D : MonoBehaviour 
{
	public float messageTimeout = 1.0f;
	public static int selectedOpponentIndex;

	public UIToolkit gameOverToolkit;
	public UIToolkit inGameItemsToolkit;
	public UIToolkit textToolkit;
	public MatchController2D matchController;

	/// <summary>
	/// This inset is used by createAlert; showGameOver uses its own inset of 50.
	/// </summary>
	const int okBtnOffset = 10;

	private UIText fnt;
	private UITextInstance scoreLabel;
	private NativeHandler nativeHandler;

	/// <summary>
	/// Holds the Time.time of the last showMessage; Update hides the banner messageTimeout seconds
	/// later.
	/// </summary>
	private float startTime;
	private bool messageShown = false;
	private bool isPauseShown = false;
	private UIHorizontalLayout hBox;

	private UIButton pauseButton;
	private UIButton[] playerScore;
	private UIButton[] playerGameScore;
	private int labelLength;
	private UIButton[] comScore;
	private UIButton[] comGameScore;
	private UIButton messageBackground;
	private UITextInstance message;
	private bool isGameOver;
	private int stars;
	private bool isGameOverShown = false;

	private UITextInstance alertMessage;
	private UISprite alertBg;
	private UIButton alertOk;

	private void Awake()
	{
		// Looked up in Awake so that Start can show the banner ad.
		nativeHandler = GameObject.FindObjectOfType<NativeHandler>();
	}

	private void Start() {
		// Must run before showAlert, which fills alertMessage and moves alertOk.
		createAlert();
		nativeHandler.showBannerAd();
		showAlert("This mode is for tablets!\n   Play vs your friend");
		// Play stays frozen until the alert's OK button triggers OnGameStart.
		matchController.OnPause();
	}

	private void OnGameStart(UIButton btn)
	{
		matchController.OnResume();
		createPauseMenu();
		// The player labels come first because createPlayerScoreLabel sets labelLength, which
		// createComScoreLabel needs to right-align its labels.
		createPlayerScoreLabel();
		createComScoreLabel();
		createMessage();

		// All labels start at zero; each show call hides its whole set and then unhides one
		// sprite.
		showComScore(0);
		showPlayerScore(0);
		showComGameScore(0);
		showPlayerGameScore(0);

		hideAlert();
	}

	private void Update()
	{
		
		// Pause toggling and game-over display wait while a message is on screen; the game-over
		// panel appears once the message times out. Escape does nothing before the opening alert's
		// OK makes the pause menu, nor once the match is over.
		if(!messageShown) {

			if(Input.GetKeyDown(KeyCode.Escape) && hBox != null && !isGameOver) {
				if(!isPauseShown) {
					matchController.OnPause();
					isPauseShown = true;
				} else {
					matchController.OnResume();
					isPauseShown = false;
				}
				showPauseMenu(isPauseShown);
			}

			if(isGameOver && !isGameOverShown) {
				matchController.OnPause();
				showGameOver(stars);
				isGameOverShown = true;
			}

			return;
		}
		// Time.time does not advance while timeScale is 0, so a message stays on screen during a
		// pause.
		float _diff = Time.time - startTime;
		if(_diff > messageTimeout) {
			hideMessage();
		}
	}


	///////////Pause and game menu stuffs/////////

	private void createPauseMenu()
	{
		pauseButton = UIButton.create(inGameItemsToolkit, "pause.png", "pause.png", 0, 0, -2);
		pauseButton.positionFromBottomRight(0.01f, 0.01f);
		pauseButton.onTouchUpInside += OnPauseClicked;	
		UIButton[] _buttons = new UIButton[3];

		hBox = new UIHorizontalLayout(10);
		
		_buttons[0] = UIButton.create(inGameItemsToolkit, "repeat.png", "repeat_pressed.png", 0, 0, -2);
		_buttons[0].onTouchUpInside += OnRestartClicked;

		_buttons[1] = UIButton.create(inGameItemsToolkit, "resume.png", "resume_pressed.png", 0, 0, -2);
		_buttons[1].onTouchUpInside += OnResumeClicked;

		_buttons[2] = UIButton.create(inGameItemsToolkit, "menu.png", "menu_pressed.png", 0, 0, -2);
		_buttons[2].onTouchUpInside += OnMenuClicked;

		hBox.addChild(_buttons);
		hBox.positionCenter();

		// Adds 20 for the two 10-pixel gaps between the three buttons, then shifts the row left by
		// half and up by half a button height to centre it.
		float _widths = _buttons[0].width + _buttons[1].width + _buttons[2].width + 20;
		float _xOffset = _widths/2.0f;
		float _yOffset = _buttons[1].height/2.0f;


		hBox.position = new Vector3(hBox.position.x-_xOffset, hBox.position.y + _yOffset, 0);
		// The menu starts hidden with only the pause button visible; showPauseMenu always shows
		// exactly one of the two.
		showPauseMenu(false);

	}

	private void showPauseMenu(bool status)
	{
		hBox.hidden = !status;
		pauseButton.hidden = status;
	}

	private void OnPauseClicked(UIButton btn)
	{
		showPauseMenu(true);
		matchController.OnPause();
		isPauseShown = true;
	}

	private void OnResumeClicked(UIButton btn)
	{
		showPauseMenu(false);
		matchController.OnResume();
		isPauseShown = false;
	}

	private void OnMenuClicked(UIButton btn)
	{
		// Loads scene 0, whereas OnRestartClicked reloads the current scene.
		Application.LoadLevel(0);
	}

	private void OnRestartClicked(UIButton btn)
	{
		Application.LoadLevel(Application.loadedLevel);
	}


	//////Player score labels////////

	private void createPlayerScoreLabel()
	{
		int _originX = 10;
		int _originY = 10;

		playerScore = new UIButton[5];
		playerGameScore = new UIButton[4];

		// A sprite for every score is created at the same spot to the right of the label, with the
		// game-count sprites below it. Only one sprite of each set is unhidden later.
		UIButton _p1Label = UIButton.create(inGameItemsToolkit, "p1_label.png", "p1_label.png", _originX, _originY);

		playerScore[0] = UIButton.create(inGameItemsToolkit, "score_0.png", "score_0.png", (int)(_originX+_p1Label.width), _originY);
		playerScore[1] = UIButton.create(inGameItemsToolkit, "score_15.png", "score_15.png", (int)(_originX+_p1Label.width), _originY);
		playerScore[2] = UIButton.create(inGameItemsToolkit, "score_30.png", "score_30.png", (int)(_originX+_p1Label.width), _originY);
		playerScore[3] = UIButton.create(inGameItemsToolkit, "score_40.png", "score_40.png", (int)(_originX+_p1Label.width), _originY);
		playerScore[4] = UIButton.create(inGameItemsToolkit, "score_A.png", "score_A.png", (int)(_originX+_p1Label.width), _originY);

		playerGameScore[0] = UIButton.create(inGameItemsToolkit, "game_label_0.png", "game_label_0.png", _originX, (int)(_originY+_p1Label.height));
		playerGameScore[1] = UIButton.create(inGameItemsToolkit, "game_label_1.png", "game_label_1.png", _originX, (int)(_originY+_p1Label.height));
		playerGameScore[2] = UIButton.create(inGameItemsToolkit, "game_label_2.png", "game_label_2.png", _originX, (int)(_originY+_p1Label.height));
		playerGameScore[3] = UIButton.create(inGameItemsToolkit, "game_label_3.png", "game_label_3.png", _originX, (int)(_originY+_p1Label.height));

		// The width of the label plus one score sprite, used to right-align the P2 labels.
		labelLength = (int)(_p1Label.width + playerScore[0].width);
	}

	private void createComScoreLabel()
	{
		// Right-aligned with a 10-pixel margin: on a 1024-wide screen with labelLength 150,
		// _originX is 864.
		int _originX = Screen.width - labelLength - 10;
		int _originY = 10;
		comScore = new UIButton[5];
		comGameScore = new UIButton[4];
		
		UIButton _comLabel = UIButton.create(inGameItemsToolkit, "p2_label.png", "p2_label.png", _originX, _originY);
		
		comScore[0] = UIButton.create(inGameItemsToolkit, "score_0.png", "score_0.png", (int)(_originX+_comLabel.width), _originY);
		comScore[1] = UIButton.create(inGameItemsToolkit, "score_15.png", "score_15.png", (int)(_originX+_comLabel.width), _originY);
		comScore[2] = UIButton.create(inGameItemsToolkit, "score_30.png", "score_30.png", (int)(_originX+_comLabel.width), _originY);
		comScore[3] = UIButton.create(inGameItemsToolkit, "score_40.png", "score_40.png", (int)(_originX+_comLabel.width), _originY);
		comScore[4] = UIButton.create(inGameItemsToolkit, "score_A.png", "score_A.png", (int)(_originX+_comLabel.width), _originY);
		
		float _yOffset = 0;
		comGameScore[0] = UIButton.create(inGameItemsToolkit, "game_label_0.png", "game_label_0.png", _originX, (int)(_originY+_yOffset+_comLabel.height));
		comGameScore[1] = UIButton.create(inGameItemsToolkit, "game_label_1.png", "game_label_1.png", _originX, (int)(_originY+_yOffset+_comLabel.height));
		comGameScore[2] = UIButton.create(inGameItemsToolkit, "game_label_2.png", "game_label_2.png", _originX, (int)(_originY+_yOffset+_comLabel.height));
		comGameScore[3] = UIButton.create(inGameItemsToolkit, "game_label_3.png", "game_label_3.png", _originX, (int)(_originY+_yOffset+_comLabel.height));
	}

	public void showPlayerScore(int score)
	{
		showScore(playerScore, score);
	}

	public void showComScore(int score)
	{
		showScore(comScore, score);
	}

	public void showPlayerGameScore(int score)
	{
		showGameScore(playerGameScore, score);
	}

	public void showComGameScore(int score)
	{
		showGameScore(comGameScore, score);
	}

	private void showScore(UIButton[] scoreBtns, int score)
	{
		hideScore(scoreBtns);
		// Points map to sprite indices as 0→0, 15→1, 30→2, 40→3 and 45→4 (the A sprite); any other
		// value leaves the whole set hidden.
		switch(score) {
		case 0:
			scoreBtns[0].hidden = false;
			break;
		case 15:
			scoreBtns[1].hidden = false;
			break;
		case 30:
			scoreBtns[2].hidden = false;
			break;
		case 40:
			scoreBtns[3].hidden = false;
			break;
		case 45:
			scoreBtns[4].hidden = false;
			break;
		}
	}

	private void showGameScore(UIButton[] gameScoreBtns, int score)
	{
		hideScore(gameScoreBtns);
		// Game counts 0 to 3 map straight to indices, and any other value shows nothing.
		switch(score) {
		case 0:
			gameScoreBtns[0].hidden = false;
			break;
		case 1:
			gameScoreBtns[1].hidden = false;
			break;
		case 2:
			gameScoreBtns[2].hidden = false;
			break;
		case 3:
			gameScoreBtns[3].hidden = false;
			break;
		}
	}

	private void hideScore(UIButton[] scoreLabels)
	{
		// Needs the array to exist, so it can only run after createPlayerScoreLabel or
		// createComScoreLabel.
		for(int i=0; i<scoreLabels.Length; i++) {
			scoreLabels[i].hidden = true;
		}
	}

	/////messages//////

	private void createMessage()
	{
		// Created hidden and centred; showMessage only changes the text and unhides it.
		messageBackground = UIButton.create(gameOverToolkit, "bg.png", "bg.png", 0, 0, 1);
		messageBackground.positionCenter();
		messageBackground.hidden = true;

		fnt = new UIText(textToolkit, "arial_black", "arial_black_0.tga");
		message = fnt.addTextInstance("message!", 0, 0, 1.0f, -1);
		message.positionCenter();
		message.hidden = true;
	}

	public void showMessage(string message)
	{
		this.message.text = message;
		messageBackground.hidden = false;
		this.message.hidden = false;
		// Calling this again while a message is showing restarts the timeout.
		startTime = Time.time;
		messageShown = true;
	}

	private void hideMessage()
	{
		messageBackground.hidden = true;
		message.hidden = true;
		messageShown = false;
	}

	public void OnGameOver(int playerScore)
	{
		// Only recorded here; Update pauses the match and draws the panel once any message has
		// timed out.
		isGameOver = true;
		this.stars = playerScore;

	}

	public void showGameOver(int playerScore)
	{
		// A game difference of zero or more counts as a Player 1 win.
		string _player = (playerScore >= 0) ? "Player 1 wins!" : "Player 2 wins!";
		
		int _okBtnOffset = 50;

		// Creates a new sprite and text instance and overwrites the alert fields; Update's
		// isGameOverShown flag limits this to one call.
		alertBg = inGameItemsToolkit.addSprite("alert_bg.png", 0, 0, 1);
		alertBg.setSize(500, 200);
		alertBg.positionCenter();
		
		
		fnt = new UIText(textToolkit, "arial_black", "arial_black_0.tga");
		alertMessage = fnt.addTextInstance(_player, 0, 0, 1.0f, -1);
		alertMessage.positionCenter();
		
		
		// The OK button sits 50 in from the background's width and height. A background at x 262
		// with width 500 puts it at x 712, and y is found the same way from the negated sprite y.
		int _okBtnOriginX = (int)alertBg.position.x + (int)alertBg.width-_okBtnOffset;
		int _okBtnOriginY = (int)(-alertBg.position.y)+(int)alertBg.height-_okBtnOffset;
		UIButton _ok = UIButton.create(gameOverToolkit, "btn_check.png", "btn_check.png", _okBtnOriginX, _okBtnOriginY, -1);
		_ok.onTouchUpInside += OnGameExit;

		// Escape is also ignored once isGameOver is set, so the pause menu cannot reopen over the
		// panel.
		pauseButton.hidden = true;
	}

	public void createAlert()
	{
		alertBg = inGameItemsToolkit.addSprite("alert_bg.png", 0, 0, 1);
		alertBg.positionCenter();
		
		fnt = new UIText(textToolkit, "arial_black", "arial_black_0.tga");
		alertMessage = fnt.addTextInstance("message!", 0, 0, 1.0f, -1);
		alertMessage.positionCenter();

		// These starting coordinates are replaced when showAlert recentres alertOk.
		int _okBtnOriginX = (int)alertBg.position.x + (int)alertBg.width-okBtnOffset;
		int _okBtnOriginY = (int)(-alertBg.position.y)+(int)alertBg.height-okBtnOffset;
		alertOk = UIButton.create(gameOverToolkit, "btn_check.png", "btn_check.png", _okBtnOriginX, _okBtnOriginY, -1);
		alertOk.onTouchUpInside += OnGameStart;

		// Hidden until showAlert sets the text and sizes.
		hideAlert();
	}

	public void showAlert(string message)
	{
		alertMessage.text = message;
		// The background is sized to 1.3 times the text width and 1.5 times its height. It is then
		// moved left by 0.15 of the width and up by 0.25 of the height so the margins are even.
		// Text 200×40 at (100,-50) gives a 260×60 background at (70,-40).
		alertBg.setSize(alertMessage.width*1.3f, alertMessage.height*1.5f);
		Vector3 _ap = alertMessage.position;
		_ap.x -= alertMessage.width* 0.3f/2.0f;
		_ap.y += alertMessage.height* 0.5f/2.0f;
		alertBg.position = _ap;
		
		alertOk.positionCenter();
		
		Vector3 _okPos = alertOk.position;
		// Centres the OK button, then moves it down by the background's height.
		_okPos.y -= alertBg.height;
		alertOk.position = _okPos;
		
		alertBg.hidden = false;
		alertMessage.hidden = false;
		alertOk.hidden = false;
	}

	public void hideAlert()
	{
		alertBg.hidden = true;
		alertMessage.hidden = true;
		alertOk.hidden = true;
	}

	private void OnGameExit(UIButton btn)
	{
		// Shows an interstitial ad before returning to scene 0.
		nativeHandler.showInterstitial();
		Application.LoadLevel(0);
	}
}
