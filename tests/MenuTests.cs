/*
 * Drives the start scene (level 0) through Play: text commands tap images or press keys, and the
 * checks read the visible images in order, saved scores, the loaded level and what was printed.
 * Each test opens its own Play in a using block, so saved results start from the given
 * "score:pN=value" lines and are dropped on Dispose. The grid tests show how a saved result picks
 * a flag's second image: a star, or locked.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Compared element by element with shown(), so the order is the on-screen order of the menu
	/// images.
	/// </summary>
	static string[] mainMenu = { "facebook.png", "whats_new.png", "more.png", "next_match.png", "play_with_friend.png" };

	[Fact]
	public void firstRunShowsTheMainMenuAndOpensTheFirstOpponent ()
	{
		using (Play play = new Play ().level (0)) {
			Assert.Equal (mainMenu, play.shown ().ToArray ());
			// The -1 default tells a missing key apart from a stored 0: loading the menu alone
			// stored 0 for the first opponent.
			Assert.Equal (0, PlayerPrefs.GetInt ("score:p0", -1));
		}
	}

	[Fact]
	public void theGridShowsEveryFlagWithItsResultAndALockedFlagDoesNothing ()
	{
		using (Play play = new Play ().level (0)) {
			// france.png sits next to locked.png, so this tap hits a locked flag; the level check
			// below shows nothing was loaded.
			play.run ("tap next_match", "tap france.png");
			List<string> grid = play.shown ();
			Assert.Equal (new string[] { "select_opponent_.png", "arrow_left.png", "czech.png", "star_0.png", "france.png", "locked.png" }, grid.GetRange (0, 6).ToArray ());
			// Two header images plus a flag and a state image for each of 15 opponents: 2 + 30 =
			// 32.
			Assert.Equal (2 + 15 * 2, grid.Count);
			// Only the first of the 15 opponents is open, so 14 are locked.
			Assert.Equal (14, grid.FindAll (delegate (string s) { return s == "locked.png"; }).Count);
			Assert.Equal (0, Application.loadedLevel);
		}
	}

	[Fact]
	public void starsFollowSavedResultsAndOnlyOpenOpponentsAreSelectable ()
	{
		// The grid below maps these: 2 shows star_2, 0 shows star_0, -3 still shows star_0, and -1
		// shows locked.
		using (Play play = new Play ("score:p0=2", "score:p1=0", "score:p2=-3", "score:p3=-1").level (0)) {
			play.run ("tap next_match");
			List<string> grid = play.shown ();
			Assert.Equal ("star_2.png", grid [3]);
			Assert.Equal ("star_0.png", grid [5]);
			Assert.Equal ("star_0.png", grid [7]);
			Assert.Equal ("locked.png", grid [9]);
			// The trailing 2 singles out which star_0.png is tapped; the asserts show it reaches
			// opponent 2.
			play.run ("tap star_0.png 2");
			Assert.Equal (2, MatchUIController.selectedOpponentIndex);
			Assert.Equal (1, Application.loadedLevel);
		}
	}

	[Fact]
	public void tappingAnOpenOpponentLoadsItsMatch ()
	{
		using (Play play = new Play ("score:p0=1", "score:p1=0").level (0)) {
			// Opponent 0 shows star_1 here, so the only star_0.png is opponent 1's.
			play.run ("tap next_match", "tap star_0.png");
			Assert.Equal (1, MatchUIController.selectedOpponentIndex);
			Assert.Equal (1, Application.loadedLevel);
		}
	}

	[Fact]
	public void backAndEscapeReturnToTheMenuAndEscapeThereExits ()
	{
		using (Play play = new Play ().level (0)) {
			play.run ("tap next_match", "tap arrow_left");
			Assert.Equal (mainMenu, play.shown ().ToArray ());
			// The wait lets the escape key be handled before the screen is read.
			play.run ("tap next_match", "key escape", "wait 0.02");
			Assert.Equal (mainMenu, play.shown ().ToArray ());
			// Clears the captured output so the next check sees only what escape on the menu
			// printed.
			play.said ();
			play.run ("key escape", "wait 0.02");
			Assert.Contains ("NativeHandler.exitGame()", play.said ());
		}
	}

	[Fact]
	public void menuButtonsCallTheJavaSideAndTheTwoPlayerMatch ()
	{
		using (Play play = new Play ().level (0)) {
			play.run ("tap facebook", "tap whats_new", "tap more");
			string said = play.said ();
			Assert.Contains ("goToUrl(https://www.facebook.com/examplepage)", said);
			Assert.Contains ("goToUrl(http://ixmelix.example?from=tennis)", said);
			Assert.Contains ("goToMoreApps()", said);
			play.run ("tap play_with_friend");
			// The two-player button loads level 2, unlike an opponent, which loads level 1.
			Assert.Equal (2, Application.loadedLevel);
		}
	}

	[Fact]
	public void anUpdateMessageShowsTheUpdateButton ()
	{
		using (Play play = new Play ().level (0)) {
			GameObject button = Play.find<NativeHandler> ().btnUpdateGame;
			Assert.False (button.activeSelf);
			// Sends OnUpdateAvailable with the argument v2 to the NativeHandler, as the native
			// side would.
			play.run ("message NativeHandler OnUpdateAvailable v2");
			Assert.True (button.activeSelf);
		}
	}
}
