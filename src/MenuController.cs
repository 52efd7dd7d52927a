/**
 *
 * Here is where all the menus has been created and handled.
 * 
 */
using UnityEngine;


public class MenuController : MonoBehaviour
{


	/// <summary>
	/// The position of each entry is the opponent index used in the "score:p" PlayerPrefs keys and
	/// in MatchUIController; the 3×5 selection grid reads all 15 entries in order, row by row.
	/// </summary>
	public static string[] opponents = new string[]{"czech.png", "france.png", "germany.png", "ireland.png", "italy.png",
		"japan.png", "netherlands.png" , "portugal.png", "serbia.png", "spain.png", "switzerland.png", "uk.png",
		"croatia.png", "austria.png", "usa.png"
	};

	public UIToolkit imgToolkit;
	public UIToolkit flagsToolkit;
	
	public NativeHandler nativeHandler;
	
	UIHorizontalLayout[] row;
	UIHorizontalLayout[] overlayRow;

	UIButton selectLabel;
	UIButton btnBack;

	bool opponentSelectMenuActive;


	UIButton[] mainMenuBtns;
	UIVerticalLayout vBox;
	UIHorizontalLayout hBox;

	void Awake ()
	{
		nativeHandler = FindObjectOfType<NativeHandler>();
	}

	void Start ()
	{
		nativeHandler.hideBannerAd();
		// Resets the time scale in case the match was left while paused.
		Time.timeScale = 1;

		// A missing key reads as -1, meaning locked, so this makes sure the first opponent can
		// always be chosen.
		if(PlayerPrefs.GetInt("score:p0",-1) == -1) {
			PlayerPrefs.SetInt("score:p0",0);
		}

		createOpponentSelectMenu ();
		showOpponentSelectMenu (false);

		createMainMenu ();
		showMenu (true);
	}

	private void createOpponentSelectMenu ()
	{
		// rows × columns must not exceed the length of opponents, because index walks through the
		// array across the whole grid.
		int rows = 3;
		int columns = 5;
		int xoffset = 20;
		int yoffset = 20;

		int xpos = 80;
		int ypos = 80;
		
		row = new UIHorizontalLayout[rows];
		overlayRow = new UIHorizontalLayout[rows];

		// One array is reused for every row; each button stays attached to its layout after the
		// slot is overwritten.
		UIButton[] col = new UIButton[columns];

		int index = 0;
		float height = 0;

		selectLabel = UIButton.create (imgToolkit, "select_opponent_.png", "select_opponent_.png", 0, 0);
		selectLabel.positionFromTopLeft (0.05f, 0.05f);
		xpos = (int)selectLabel.position.x;
		// The grid starts 40 pixels below the bottom of the title image, left-aligned with it.
		ypos = (int)selectLabel.position.y * -1 + (int)selectLabel.height + 40;
		
		btnBack = UIButton.create (imgToolkit, "arrow_left.png", "arrow_left_pressed.png", 0, 0);
		btnBack.positionFromBottomLeft (0.01f, 0.01f);
		btnBack.onTouchUpInside += OnBackClicked;
		
		for (int i=0; i<row.Length; i++) {
			row [i] = new UIHorizontalLayout (xoffset);
			// height is still 0 for the first row; each later row is offset by the height of the
			// last flag created plus yoffset.
			row [i].position = new Vector3 (xpos, -ypos - (height + yoffset) * i, 0);
			overlayRow [i] = new UIHorizontalLayout (xoffset);
			// The overlay row sits exactly over the flag row and holds the lock and star buttons,
			// which take the touches.
			overlayRow [i].position = new Vector3 (xpos, -ypos - (height + yoffset) * i, 0);
			
			for (int j=0; j<columns; j++) {
				col [j] = UIButton.create (flagsToolkit, opponents [index], opponents [index], 0, 0);
				row [i].addChild (col [j]);
				height = col [j].height;

				int result = PlayerPrefs.GetInt ("score:p" + index, -1);
				//show stars

				if (result == -1) {
					// A locked opponent gets no touch handler, so it cannot be selected.
					UIButton locked = UIButton.create (imgToolkit, "locked.png", "locked.png", 0, 0, -1);
					overlayRow [i].addChild (locked);
				} else if (result < -1) {
					UIButton lostBtn = UIButton.create (imgToolkit, "star_0.png", "star_0.png", 0, 0, -1);
					lostBtn.userData = index;
					lostBtn.onTouchUpInside += OnItemSelected;
					overlayRow [i].addChild (lostBtn);
				} else {
					// A stored win margin picks the star image: a 3–1 win is saved as 2 and shows
					// "star_2.png".
					UIButton starBtn = UIButton.create (imgToolkit, "star_" + result + ".png", "star_" + result + ".png", 0, 0, -1);
					starBtn.userData = index;
					starBtn.onTouchUpInside += OnItemSelected;
					overlayRow [i].addChild (starBtn);
				}

				index++;
			}
		}
	}

	private void showOpponentSelectMenu (bool status)
	{
		for (int i=0; i<row.Length; i++) {
			row [i].hidden = !status;
			overlayRow [i].hidden = !status;
		}
		selectLabel.hidden = !status;
		btnBack.hidden = !status;

		// Update reads this flag to decide whether Escape goes back or exits.
		opponentSelectMenuActive = status;
	}

	private void createMainMenu ()
	{
		mainMenuBtns = new UIButton[5];
		vBox = new UIVerticalLayout (10);
		hBox = new UIHorizontalLayout (15);

		mainMenuBtns [0] = UIButton.create (imgToolkit, "facebook.png", "facebook_pressed.png", 0, 0);
		mainMenuBtns [0].onTouchUpInside += OnFacebookClicked;

		mainMenuBtns [1] = UIButton.create (imgToolkit, "whats_new.png", "whats_new_pressed.png", 0, 0);
		mainMenuBtns [1].onTouchUpInside += OnWhatsNewClicked;
		
		mainMenuBtns [2] = UIButton.create (imgToolkit, "more.png", "more_pressed.png", 0, 0);
		mainMenuBtns [2].onTouchUpInside += OnMoreGamesClicked;

		mainMenuBtns [3] = UIButton.create (imgToolkit, "next_match.png", "next_match_pressed.png", 0, 0);
		mainMenuBtns [3].onTouchUpInside += OnMatchClicked;
		
		mainMenuBtns [4] = UIButton.create (imgToolkit, "play_with_friend.png", "play_with_friend_pressed.png", 0, 0);
		mainMenuBtns [4].onTouchUpInside += OnMatch2DClicked;



		vBox.addChild (mainMenuBtns[0], mainMenuBtns[1], mainMenuBtns[2]);
		vBox.positionFromTopLeft (0.05f, 0.05f);


		hBox.addChild (mainMenuBtns[4], mainMenuBtns[3]);
		hBox.positionFromBottomLeft (0.2f, 0.05f);
	}

	private void showMenu (bool status)
	{
		for (int i=0; i<mainMenuBtns.Length; i++) {
			mainMenuBtns [i].hidden = !status;
		}
	}

	private void OnItemSelected (UIButton btn)
	{
		// userData holds the grid index set when the button was built.
		int index = (int)btn.userData;
		MatchUIController.selectedOpponentIndex = index;
		// Level 1 is the match scene; it reads the static index in its Start.
		Application.LoadLevel (1);
	}

	private void OnMatchClicked (UIButton btn)
	{
		showMenu (false);
		showOpponentSelectMenu (true);// PlayWithAI
	}
	
	private void OnMatch2DClicked (UIButton btn)
	{
		// Level 2 is the scene for a match with a friend.
		Application.LoadLevel(2);
	}

	private void OnFacebookClicked (UIButton btn)
	{
		nativeHandler.goToUrl("https://www.facebook.com/examplepage");
	}
	
	private void OnWhatsNewClicked (UIButton btn)
	{
		nativeHandler.goToUrl("http://ixmelix.example?from=tennis");
	}
	
	private void OnMoreGamesClicked (UIButton btn)
	{
		nativeHandler.goToMoreApps();
	}
	
	private void OnExit ()
	{
		nativeHandler.exitGame();
	}
	
	private void OnBackClicked (UIButton btn)
	{
		showMenu (true);
		showOpponentSelectMenu (false);
	}


	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (opponentSelectMenuActive) {
				//show MAIN menu
				OnBackClicked (null);
			} else {
				//quit app:
				OnExit ();
			}
		}
	}
}
