/*
 * Drives the level against the computer with mouse moves, taps and waits, checking the HUD,
 * printed sounds and Java calls, saved results, and where the ball and camera end up. open picks
 * the first opponent before loading level 1. racketAt turns a court spot into a pointer command,
 * and serve and swing chain such commands frame by frame. doubleFault scores points through
 * MatchController directly, without any swing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The match against the computer (level 1), opened as the menu opens it.
/// </summary>
public class MatchTests
{
	static Play open (params string[] saved)
	{
		// The field is static and outlives each test, so it is set before every load rather than
		// left to whatever an earlier test chose.
		MatchUIController.selectedOpponentIndex = 0;
		return new Play (saved).level (1);
	}

	/// <summary>
	/// The mouse command that puts the racket over this spot of the court.
	/// </summary>
	static string racketAt (float x, float z)
	{
		// The spot is projected at height 1 to find its pixel.
		return "mouse " + Play.pixel (new Vector3 (x, 1, z)) + " down";
	}

	/// <summary>
	/// Swings the racket into the ball's serve area, moving 0.1 a frame to the right (+1) or left.
	/// </summary>
	static void serve (Play play, float direction)
	{
		Vector3 ball = Play.find<BallController> ().transform.position;
		// Example for a ball at (1.4, 1.35, -5) served right: the pointer goes to x 0.7, then 0.8,
		// then 1.4, all at the ball's z.
		play.run (racketAt (ball.x - 0.7f * direction, ball.z), "wait 0.1");
		play.run (racketAt (ball.x - 0.6f * direction, ball.z), "wait 0.01");
		play.run (racketAt (ball.x, ball.z), "wait 0.01");
	}

	/// <summary>
	/// The visible images whose names start with the prefix: the player's first, then the computer's.
	/// </summary>
	static List<string> hud (Play play, string prefix)
	{
		return play.shown ().FindAll (delegate (string s) { return s.StartsWith (prefix); });
	}

	/// <summary>
	/// A double fault by the given server, landing beyond the service line; the side it lands on
	/// wins the point.
	/// </summary>
	static void doubleFault (Play play, Player.PlayerName server, float landingZ)
	{
		MatchController match = Play.find<MatchController> ();
		for (int i = 0; i < 2; i++) {
			match.OnBallHit (server);
			match.BallTouchedGround (new Vector3 (0, 0, landingZ));
			play.run ("wait 2.05");
		}
	}

	/// <summary>
	/// Keeps the racket half a unit behind a spot of the court until the ball comes near, while the
	/// camera moves, then swings it forward through the spot, 0.1 a frame.
	/// </summary>
	static void swing (Play play, float x, float z)
	{
		Transform ball = Play.find<BallController> ().transform;
		// Waits at most 60 frames for the ball to come within 0.8 of the spot along z. Ten steps
		// of 0.1 then carry the racket from z - 0.5 to z + 0.4.
		for (int i = 0; i < 60 && ball.position.z > z + 0.8f; i++) {
			play.run (racketAt (x, z - 0.5f), "wait 0.01");
		}
		for (int i = 0; i < 10; i++) {
			play.run (racketAt (x, z - 0.5f + 0.1f * i), "wait 0.01");
		}
	}

	[Fact]
	public void theMatchOpensWithItsHudCourtAndOpponent ()
	{
		// Opponent 14 shows the usa image. Its private movingSpeed must lie between about 0.95 and
		// 1.55, which is 0.03214 × 15 plus 0.46785 or 1.06785.
		MatchUIController.selectedOpponentIndex = 14;
		using (Play play = new Play ("court_index=3").level (1)) {
			Assert.Equal (new string[] { "pause.png", "player_label.png", "score_0.png", "game_label_0.png", "usa.png", "score_0.png", "game_label_0.png" }, play.shown ().ToArray ());
			// A saved court_index of 3 gives the c1 court and stores 0 back.
			Assert.Equal (0, PlayerPrefs.GetInt ("court_index", -1));
			Assert.Equal ("c1Inner", Play.find<CourtInitializer> ().innerCourt.renderer.material.name);
			List<GameObject> ambients = Engine.objects.FindAll (delegate (GameObject go) { return go.name.StartsWith ("ambient"); });
			Assert.Single (ambients);
			float speed = (float)typeof (ComController).GetField ("movingSpeed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue (Play.find<ComController> ());
			Assert.InRange (speed, 0.03214f * 15 + 0.46785f, 0.03214f * 15 + 1.06785f);
		}
	}

	[Fact]
	public void thePlayerServesFaultsTwiceThenServesInFromTheLeft ()
	{
		using (Play play = open ()) {
			play.said ();
			serve (play, 1);
			play.run ("wait 1.2");
			Assert.Contains ("Fault!", play.shown ());
			play.run ("wait 2.05");
			// After the fault the ball waits at (1.4, 1.35, -5), and after the double fault it
			// moves to x = -1.4.
			Assert.Equal (new Vector3 (1.4f, 1.35f, -5).ToString (), Play.find<BallController> ().transform.position.ToString ());
			serve (play, 1);
			play.run ("wait 1.2");
			Assert.Contains ("Double fault!", play.shown ());
			Assert.Equal (new string[] { "score_0.png", "score_15.png" }, hud (play, "score_").ToArray ());
			play.run ("wait 1.9");
			Assert.Equal (-1.4f, Play.find<BallController> ().transform.position.x);
			play.said ();
			serve (play, 1);
			play.run ("wait 1.5");
			string said = play.said ();
			Assert.DoesNotContain ("Fault!", play.shown ());
			// said() was emptied just before the third serve, so exactly two racket hits follow
			// it.
			Assert.Equal (2, Play.count (said, "sound: racket_hit"));
		}
	}

	[Fact]
	public void theComputerServesInAfterASecondInItsGames ()
	{
		using (Play play = open ()) {
			// Four double faults by the player, landing at z = 5, give the computer a game. The
			// checks then show it holds its serve past 0.8 s, and its serve lands in without
			// touching the net.
			for (int i = 0; i < 4; i++) {
				doubleFault (play, Player.PlayerName.PLAYER, 5);
			}
			Assert.Equal (new string[] { "game_label_0.png", "game_label_1.png" }, hud (play, "game_label_").ToArray ());
			play.run ("wait 0.8");
			Assert.DoesNotContain ("racket_hit", play.said ());
			play.run ("wait 1.5");
			string said = play.said ();
			Assert.StartsWith ("sound: racket_hit", said);
			Assert.DoesNotContain ("Fault!", play.shown ());
			Assert.DoesNotContain ("NET", said);
		}
	}

	[Fact]
	public void inARallyTheComputerAndTheRacketReturnAndTwoBouncesScoreForTheHitter ()
	{
		using (Play play = open ()) {
			serve (play, -1);
			play.run ("wait 1.5");
			BallController ball = Play.find<BallController> ();
			// Serving left draws two racket hits within 1.5 s, and the ball heads to negative z,
			// toward the racket.
			Assert.Contains ("sound: racket_hit\nsound: racket_hit", play.said ());
			Assert.True (ball.rigidbody.velocity.z < 0);
			Vector3 spot = ball.idealReturnPosition;
			swing (play, spot.x, spot.z);
			Assert.Contains ("sound: racket_hit", play.said ());
			Assert.True (ball.rigidbody.velocity.z > 0 || ball.transform.position.z > 0);
			play.run ("wait 1.5");
			// Parking the racket at (-6, 0) lets the next ball go by, and the computer's score
			// reads 15.
			play.run (racketAt (-6, 0), "wait 4");
			Assert.Contains ("MISSED!", play.said ());
			Assert.Equal (new string[] { "score_0.png", "score_15.png" }, hud (play, "score_").ToArray ());
		}
	}

	[Fact]
	public void threeGamesEndTheMatchSaveTheResultAndOpenTheNextOpponent ()
	{
		using (Play play = open ()) {
			// Twelve computer double faults give the player three games to none. The result shows
			// win_3, saves 3 under score:p0, and appears in the next-match grid as star_3.
			for (int i = 0; i < 12; i++) {
				doubleFault (play, Player.PlayerName.COM, -5);
			}
			Assert.Contains ("win_3.png", play.shown ());
			play.said ();
			play.run ("tap btn_check");
			Assert.Contains ("showInterstitial()", play.said ());
			Assert.Equal (0, Application.loadedLevel);
			Assert.Equal (3, PlayerPrefs.GetInt ("score:p0", -1));
			play.run ("tap next_match");
			List<string> grid = play.shown ();
			Assert.Equal ("star_3.png", grid [3]);
			Assert.Equal ("star_0.png", grid [5]);
		}
	}

	[Fact]
	public void aMatchLostByOneGameLeavesTheOpponentOpen ()
	{
		MatchUIController.selectedOpponentIndex = 1;
		using (Play play = new Play ("score:p1=0").level (1)) {
			for (int i = 0; i < 20; i++) {
				// The first eight double faults give the player two games, and the next twelve
				// give the computer three. The match is lost 2-3, and opponent 1's slot still
				// shows star_0.
				doubleFault (play, i < 8 ? Player.PlayerName.COM : Player.PlayerName.PLAYER, i < 8 ? -5 : 5);
			}
			Assert.Contains ("lose.png", play.shown ());
			play.run ("tap btn_check", "tap next_match");
			Assert.Equal ("star_0.png", play.shown () [5]);
		}
	}

	[Fact]
	public void pauseStopsTheRacketAndTimeUntilResumedAndMenuLeaves ()
	{
		using (Play play = open ()) {
			play.said ();
			play.run ("tap pause");
			List<string> shown = play.shown ();
			Assert.True (shown.Contains ("repeat.png") && shown.Contains ("resume.png") && shown.Contains ("menu.png"));
			Assert.DoesNotContain ("pause.png", shown);
			Assert.Contains ("showBannerAd()", play.said ());
			Assert.Equal (0, Time.timeScale);
			Assert.True (Play.find<PlayerController> ().disabled);
			play.run ("tap resume");
			Assert.Equal (1, Time.timeScale);
			Assert.Contains ("pause.png", play.shown ());
			// Escape is queued and read only in the next frame, hence the short wait. Each press
			// toggles the pause.
			play.run ("key escape", "wait 0.02");
			Assert.Equal (0, Time.timeScale);
			Assert.Contains ("menu.png", play.shown ());
			play.run ("key escape", "wait 0.02");
			Assert.Equal (1, Time.timeScale);
			play.run ("tap pause", "tap menu");
			Assert.Contains ("showInterstitial()", play.said ());
			Assert.Equal (0, Application.loadedLevel);
		}
	}

	[Fact]
	public void repeatRestartsTheMatchRunning ()
	{
		using (Play play = open ()) {
			// Unlike level 2, level 1 reloads with no alert, so time runs at 1 and the pause
			// button is back.
			play.run ("tap pause", "tap repeat");
			Assert.Equal (1, Application.loadedLevel);
			Assert.Equal (1, Time.timeScale);
			Assert.Contains ("pause.png", play.shown ());
		}
	}

	[Fact]
	public void theCameraFollowsTheRacketAcrossAndPullsBackBehindTheServiceLine ()
	{
		using (Play play = open ()) {
			Transform camera = Camera.main.transform;
			// With the racket held at (5, -5), the camera settles near x 3, z -10 within 12 s.
			// Moving the racket to z -1 brings the camera to about z -7 within 8 s.
			play.run (racketAt (5, -5), "wait 12");
			Assert.InRange (camera.position.x, 2.9f, 3f);
			Assert.InRange (camera.position.z, -10f, -9.9f);
			play.run (racketAt (3, -1), "wait 8");
			Assert.InRange (camera.position.z, -7.1f, -7f);
		}
	}
}
