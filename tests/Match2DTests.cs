/*
 * Plays the two-player level through Play's scripted touches, taps and waits, then checks the
 * images shown, the printed lines, the timeScale and where the ball ends up. The helpers build on
 * each other: start opens level 2 and dismisses its alert, and serve swipes a finger through the
 * ball's serve area. doubleFault feeds two landings straight into MatchController2D, so points are
 * scored without any swing. Other tests call Score2D, RulesValidator2D and Player2Controller2D
 * directly to check scoring, service boxes and the computer paddle.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The two-player match (level 2), opened as the menu opens it.
/// </summary>
public class Match2DTests
{
	const PlayerController2D.Player P1 = PlayerController2D.Player.P1;
	const PlayerController2D.Player P2 = PlayerController2D.Player.P2;

	/// <summary>
	/// The level with its alert's OK tapped.
	/// </summary>
	static Play start (params string[] saved)
	{
		// As the first test shows, level 2 opens paused behind an alert, so nothing moves until
		// its OK is tapped.
		return new Play (saved).level (2).run ("tap btn_check");
	}

	/// <summary>
	/// The server's finger swipes into the ball's serve area, 0.45 a frame to the right (+1) or
	/// left and 0.15 toward the net, then leaves the area; other is a second finger, if any.
	/// </summary>
	static void serve (Play play, float direction, string other)
	{
		Vector3 ball = Play.find<BallController2D> ().transform.position;
		// toNet is 1 for a ball below y = 0 and -1 above it. Example for a ball at (2.5, -9)
		// served right: the finger goes to (1.9, -9.15), then (2.35, -9), then (2.5, -11). That is
		// 0.45 across and 0.15 toward the net, then 2 back out of the area.
		float toNet = ball.y < 0 ? 1 : -1;
		play.run ("touch " + Play.pixel (ball + new Vector3 (-0.6f * direction, -0.15f * toNet, 0)) + other, "wait 0.1");
		play.run ("touch " + Play.pixel (ball + new Vector3 (-0.15f * direction, 0, 0)) + other, "wait 0.01");
		// The closing touch command carries only the second finger, if any, so the server's finger
		// leaves the screen while the other stays.
		play.run ("touch " + Play.pixel (ball + new Vector3 (0, -2 * toNet, 0)) + other, "wait 0.01", "touch" + other);
	}

	/// <summary>
	/// A double fault landing at (0, y): the side it lands on served it, the other side scores.
	/// </summary>
	static void doubleFault (Play play, float y)
	{
		MatchController2D match = Play.find<MatchController2D> ();
		for (int i = 0; i < 2; i++) {
			match.OnBallHit ();
			// Each landing follows OnBallHit with no swing in between. The 2.05 s wait covers the
			// pause after a fault, which the serve test shows lasts about 2 s before the ball is
			// placed again.
			match.BallTouchedGround (new Vector3 (0, y, 0));
			play.run ("wait 2.05");
		}
	}

	static List<string> scores (Play play)
	{
		// Score images come in screen order, player 1's first, as in the HUD list of the opening
		// test.
		return play.shown ().FindAll (delegate (string s) { return s.StartsWith ("score_"); });
	}

	[Fact]
	public void theMatchOpensPausedBehindTheAlertUntilItsOk ()
	{
		using (Play play = new Play ().level (2)) {
			Assert.Contains ("showBannerAd()", play.said ());
			Assert.Contains ("This mode is for tablets!\n   Play vs your friend", play.shown ());
			Assert.Equal (0, Time.timeScale);
			// Escape is queued by pressKey and read only when the next frame begins, hence the
			// wait. It must leave the alert up, with time still stopped, and throw nothing.
			play.run ("key escape", "wait 0.1");
			Assert.DoesNotContain ("Exception", play.said ());
			Assert.Equal (0, Time.timeScale);
			Assert.Contains ("btn_check.png", play.shown ());
			play.run ("tap btn_check");
			Assert.Equal (1, Time.timeScale);
			// After OK, the HUD is exactly these seven images in this order, with both scores and
			// game counts at zero.
			Assert.Equal (new string[] { "pause.png", "p1_label.png", "score_0.png", "game_label_0.png", "p2_label.png", "score_0.png", "game_label_0.png" }, play.shown ().ToArray ());
		}
	}

	[Fact]
	public void servesAreJudgedWhereTheyLandFromAlternatingSidesAndServers ()
	{
		using (Play play = start ()) {
			serve (play, 1, "");
			play.run ("wait 0.6");
			Assert.Contains ("Fault!", play.shown ());
			play.run ("wait 2");
			// Two seconds after the fault, the ball waits at (2.5, -9) for the second serve. The
			// vectors are compared as text.
			Assert.Equal (new Vector3 (2.5f, -9, 0).ToString (), Play.find<BallController2D> ().transform.position.ToString ());
			serve (play, 1, "");
			play.run ("wait 0.6");
			Assert.Contains ("Double fault!", play.shown ());
			// The double fault gives player 2 the point, so the second score image reads 15.
			Assert.Equal (new string[] { "score_0.png", "score_15.png" }, scores (play).ToArray ());
			play.run ("wait 2");
			// The next point is served from x = -2.5. Swiping right from there lands in the box,
			// so no Fault appears.
			Assert.Equal (-2.5f, Play.find<BallController2D> ().transform.position.x);
			serve (play, 1, "");
			play.run ("wait 0.6");
			Assert.DoesNotContain ("Fault!", play.shown ());
			play.run ("wait 3");
			// The loop runs at most four double faults and stops as soon as a game is won, since
			// the rally after the good serve may already have scored. The next game's serve then
			// starts at y = 9, the end opposite the earlier serves at y = -9.
			for (int i = 0; i < 4 && !play.shown ().Contains ("game_label_1.png"); i++) {
				doubleFault (play, 8);
			}
			Assert.Equal (9, Play.find<BallController2D> ().transform.position.y);
		}
	}

	[Fact]
	public void theOtherPaddleReturnsAndABallNobodyReturnsScoresForItsHitter ()
	{
		using (Play play = start ()) {
			// Player 2's finger rests at (-5.5, 8) and goes with every touch command, so that
			// paddle stays put on its half.
			string p2Finger = " " + Play.pixel (new Vector3 (-5.5f, 8, 0));
			serve (play, -1, p2Finger);
			// Reading said() here drops what was printed so far, so the later checks see only new
			// output.
			play.said ();
			// Player 1's finger moves far off to (-15, -12), so only player 2 can return. Its
			// return heads to negative y, and with no one answering it, player 2 gets 15.
			play.run ("touch " + Play.pixel (new Vector3 (-15, -12, 0)) + p2Finger, "wait 0.8");
			Assert.Contains ("sound: racket_hit", play.said ());
			Assert.True (Play.find<BallController2D> ().rigidbody.velocity.y < 0);
			play.run ("wait 1.5");
			Assert.Contains ("MISSED!", play.said ());
			Assert.Equal (new string[] { "score_0.png", "score_15.png" }, scores (play).ToArray ());
		}
	}

	[Fact]
	public void threeGamesEndTheMatchOnTheAlertAndItsOkGoesToTheMenu ()
	{
		using (Play play = start ()) {
			// Twelve points with no deuce make three games of four points each, and three games
			// end the match with player 2 winning.
			for (int i = 0; i < 12; i++) {
				doubleFault (play, 8);
			}
			Assert.Contains ("Player 2 wins!", play.shown ());
			play.said ();
			// OK on the result alert prints showInterstitial and loads level 0.
			play.run ("tap btn_check");
			Assert.Contains ("showInterstitial()", play.said ());
			Assert.Equal (0, Application.loadedLevel);
		}
	}

	[Fact]
	public void pauseStopsPlayerOneAndTimeAndRepeatReloads ()
	{
		using (Play play = start ()) {
			// Pause sets timeScale to 0 and disables player 1. Escape toggles the pause the same
			// way, each press needing a frame to be read.
			play.run ("tap pause");
			Assert.Contains ("resume.png", play.shown ());
			Assert.Equal (0, Time.timeScale);
			Assert.True (Play.find<MatchController2D> ().player1.disabled);
			play.run ("tap resume");
			Assert.Equal (1, Time.timeScale);
			play.run ("key escape", "wait 0.02");
			Assert.Equal (0, Time.timeScale);
			play.run ("key escape", "wait 0.02");
			Assert.Equal (1, Time.timeScale);
			// Repeat reloads level 2, which opens again behind its alert, so btn_check shows.
			play.run ("tap pause", "tap repeat");
			Assert.Contains ("btn_check.png", play.shown ());
			play.run ("tap btn_check", "tap pause", "tap menu");
			Assert.Equal (0, Application.loadedLevel);
		}
	}

	[Fact]
	public void theCourtTakesTheNextLookWithTheSpriteShader ()
	{
		// A saved court_index of 0 gives the c2 court with the Sprites/Default shader, and 1 is
		// stored back.
		using (Play play = new Play ("court_index=0").level (2)) {
			Renderer inner = Play.find<CourtInitializer> ().innerCourt.renderer;
			Assert.Equal ("c2Inner", inner.material.name);
			Assert.Equal ("Sprites/Default", inner.material.shader.name);
			Assert.Equal (1, PlayerPrefs.GetInt ("court_index", -1));
		}
	}

	[Fact]
	public void playerTwoControllerGlidesToItsSpotAndHitsBackOnce ()
	{
		using (Play play = start ()) {
			// A bare object acts as player 2's paddle: a trigger box 2.5 wide, 1 high and 4 deep
			// at (0, 4, -1). Its sound is named cpu, so each of its hits prints sound: cpu.
			GameObject cpu = new GameObject ("cpu");
			cpu.AddComponent<Collider> ().size = new Vector3 (2.5f, 1, 4);
			cpu.GetComponent<Collider> ().isTrigger = true;
			cpu.AddComponent<AudioSource> ().clip = new AudioClip ();
			cpu.GetComponent<AudioSource> ().clip.name = "cpu";
			cpu.transform.position = new Vector3 (0, 4, -1);
			Player2Controller2D computer = cpu.AddComponent<Player2Controller2D> ();
			BallController2D ball = Play.find<BallController2D> ();
			computer.ballController = ball;
			// After one second of moving toward the spot (-3, 5), the paddle's x lies between -3
			// and -2.5.
			computer.onBallHit (new Vector2 (-3, 5));
			play.run ("wait 1");
			Assert.InRange (cpu.transform.position.x, -3, -2.5f);
			ball.changeState (BallController2D.State.PLAYING);
			// Player 1's hit makes it the computer's turn. Frames run until isMyTurn clears, and a
			// second later the return has carried the ball near (2.5, -6.8).
			ball.hitBall (P1, new Vector2 (-3, 5), 0.5f);
			while (computer.isMyTurn) {
				play.run ("wait 0.01");
			}
			play.run ("wait 1");
			Assert.InRange (ball.transform.position.x, 2.3f, 2.7f);
			Assert.InRange (ball.transform.position.y, -7.2f, -6.4f);
			ball.hitBall (P1, cpu.transform.position, 0.5f);
			play.run ("wait 1");
			// said() is never emptied in this test, so a single sound: cpu means the ball sent
			// straight at the paddle after its return drew no second hit.
			Assert.Equal (1, Play.count (play.said (), "sound: cpu"));
		}
	}

	[Fact]
	public void serviceBoxesAndHitsForEachPlayer ()
	{
		// Player 1 serves into y > 0: into the x < 0 box when the flag is true and the x > 0 box
		// when it is false. (-2, 7) is past the service line, and x = ±5.5 is wide. Player 2
		// mirrors this into y < 0.
		Assert.True (RulesValidator2D.ValidateService (P1, true, new Vector3 (-2, 5, 0)));
		Assert.False (RulesValidator2D.ValidateService (P1, true, new Vector3 (2, 5, 0)));
		Assert.False (RulesValidator2D.ValidateService (P1, true, new Vector3 (-2, 7, 0)));
		Assert.False (RulesValidator2D.ValidateService (P1, true, new Vector3 (-5.5f, 5, 0)));
		Assert.True (RulesValidator2D.ValidateService (P1, false, new Vector3 (2, 5, 0)));
		Assert.False (RulesValidator2D.ValidateService (P1, false, new Vector3 (5.5f, 5, 0)));
		Assert.True (RulesValidator2D.ValidateService (P2, true, new Vector3 (-2, -5, 0)));
		Assert.False (RulesValidator2D.ValidateService (P2, true, new Vector3 (-2, -7, 0)));
		Assert.True (RulesValidator2D.ValidateService (P2, false, new Vector3 (2, -5, 0)));
		Assert.False (RulesValidator2D.ValidateService (P2, false, new Vector3 (-2, -5, 0)));
		// A hit passes at (5, 12) on the far half but fails at y = 12.5, at x = 5.5, or on the
		// hitter's own half, as with player 2 at (0, 1).
		Assert.True (RulesValidator2D.ValidateHit (P1, new Vector3 (5, 12, 0)));
		Assert.False (RulesValidator2D.ValidateHit (P1, new Vector3 (0, 12.5f, 0)));
		Assert.False (RulesValidator2D.ValidateHit (P1, new Vector3 (5.5f, 3, 0)));
		Assert.True (RulesValidator2D.ValidateHit (P2, new Vector3 (-5, -12, 0)));
		Assert.False (RulesValidator2D.ValidateHit (P2, new Vector3 (0, -12.5f, 0)));
		Assert.False (RulesValidator2D.ValidateHit (P2, new Vector3 (0, 1, 0)));
	}

	[Fact]
	public void score2DGoesThroughDeuceAndAdvantageToGamesAndTheMatch ()
	{
		Score2D score = new Score2D ();
		for (int i = 0; i < 3; i++) {
			score.AwardPlayer (P1);
			score.AwardPlayer (P2);
		}
		// From 40:40 the advantage shows as 45, and losing it returns the label to 40:40.
		score.AwardPlayer (P2);
		Assert.Equal ("p:com=40:45", score.getScoreLabel ());
		score.AwardPlayer (P1);
		Assert.Equal ("p:com=40:40", score.getScoreLabel ());
		score.AwardPlayer (P1);
		score.AwardPlayer (P1);
		Assert.True (score.isGameFinished);
		Assert.Equal (1, score.playerGameScore);
		// Eight points make two games for player 2, leading 2-1, which does not end the match.
		// Four more make 3-1 and finish it.
		for (int i = 0; i < 8; i++) {
			score.AwardPlayer (P2);
		}
		Assert.False (score.isMatchFinished);
		for (int i = 0; i < 4; i++) {
			score.AwardPlayer (P2);
		}
		Assert.True (score.isMatchFinished);
	}

	[Fact]
	public void aReturnThatLandsOutScoresForTheOtherPlayer ()
	{
		using (Play play = start ()) {
			MatchController2D match = Play.find<MatchController2D> ();
			// The serve to (-2, 5) is in. The return lands at (0, -13), beyond player 1's
			// baseline, so player 1 gets 15.
			match.OnBallHit ();
			match.BallTouchedGround (new Vector3 (-2, 5, 0));
			match.OnBallHit ();
			match.BallTouchedGround (new Vector3 (0, -13, 0));
			Assert.Contains ("Out!", play.shown ());
			Assert.Equal (new string[] { "score_15.png", "score_0.png" }, scores (play).ToArray ());
		}
	}

	[Fact]
	public void twoFingersAreSplitByScreenHalf ()
	{
		using (Play play = start ()) {
			MultitouchDispatcher dispatcher = Play.find<MultitouchDispatcher> ();
			// The screen is 768 high. The finger at y 700 is on the top half and goes to p2; the
			// one at y 100 goes to p1. With both new fingers low, p1 takes (400, 60) and p2 keeps
			// its previous touch.
			play.run ("touch 100 700 200 100", "wait 0.01");
			Assert.Equal (new Vector2 (100, 700).ToString (), dispatcher.p2.touch.position.ToString ());
			Assert.Equal (new Vector2 (200, 100).ToString (), dispatcher.p1.touch.position.ToString ());
			play.run ("touch 300 50 400 60", "wait 0.01");
			Assert.Equal (new Vector2 (400, 60).ToString (), dispatcher.p1.touch.position.ToString ());
			Assert.Equal (new Vector2 (100, 700).ToString (), dispatcher.p2.touch.position.ToString ());
		}
	}
}
