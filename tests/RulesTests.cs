/*
 * Checks the rules for a match against the computer: RulesValidator's service and hit checks on
 * landing points, Score's run through deuce, games and match, and, in the match scene (level 1),
 * BallController's serve area and flight and MatchController's judging of landings. Coordinates
 * put PLAYER's target half at positive z and COM's at negative z, and COM's boxes mirror PLAYER's
 * through the origin. The scene tests call MatchController directly, then read the score images by
 * position from shown().
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the match against the computer rests on, and the three faults mended in
/// MatchController.
/// </summary>
public class RulesTests
{
	/// <summary>
	/// Short aliases for the two sides, used by every test.
	/// </summary>
	const Player.PlayerName PLAYER = Player.PlayerName.PLAYER;
	const Player.PlayerName COM = Player.PlayerName.COM;

	[Fact]
	public void eachPlayersServiceBoxesOnBothSidesLongAndWide ()
	{
		// With the flag true PLAYER's box needs negative x: (1,0,2) is on the wrong side, z 3.5 is
		// too long and x -3.5 too wide, while false wants positive x.
		Assert.True (RulesValidator.ValidateService (PLAYER, true, new Vector3 (-1, 0, 2)));
		Assert.False (RulesValidator.ValidateService (PLAYER, true, new Vector3 (1, 0, 2)));
		Assert.False (RulesValidator.ValidateService (PLAYER, true, new Vector3 (-1, 0, 3.5f)));
		Assert.False (RulesValidator.ValidateService (PLAYER, true, new Vector3 (-3.5f, 0, 2)));
		Assert.True (RulesValidator.ValidateService (PLAYER, false, new Vector3 (1, 0, 2)));
		Assert.False (RulesValidator.ValidateService (PLAYER, false, new Vector3 (3.5f, 0, 2)));
		// Mirrored for COM: flag true needs positive x and negative z.
		Assert.True (RulesValidator.ValidateService (COM, true, new Vector3 (1, 0, -2)));
		Assert.False (RulesValidator.ValidateService (COM, true, new Vector3 (-1, 0, -2)));
		Assert.False (RulesValidator.ValidateService (COM, true, new Vector3 (1, 0, -3.5f)));
		Assert.True (RulesValidator.ValidateService (COM, false, new Vector3 (-1, 0, -2)));
		Assert.False (RulesValidator.ValidateService (COM, false, new Vector3 (-3.5f, 0, -2)));
	}

	[Fact]
	public void hitsMustLandInTheOtherHalfBothWays ()
	{
		// Width and length are limited: x 3 and z 5.5 pass, x -3.3 or z 6 fail, and z -1 is the
		// hitter's own half.
		Assert.True (RulesValidator.ValidateHit (PLAYER, new Vector3 (3, 0, 5.5f)));
		Assert.False (RulesValidator.ValidateHit (PLAYER, new Vector3 (0, 0, 6)));
		Assert.False (RulesValidator.ValidateHit (PLAYER, new Vector3 (-3.3f, 0, 2)));
		Assert.False (RulesValidator.ValidateHit (PLAYER, new Vector3 (0, 0, -1)));
		Assert.True (RulesValidator.ValidateHit (COM, new Vector3 (-3, 0, -5.5f)));
		Assert.False (RulesValidator.ValidateHit (COM, new Vector3 (0, 0, -6)));
		Assert.False (RulesValidator.ValidateHit (COM, new Vector3 (3.3f, 0, -2)));
		Assert.False (RulesValidator.ValidateHit (COM, new Vector3 (0, 0, 1)));
	}

	[Fact]
	public void scoreGoesThroughDeuceAndAdvantageToGamesAndTheMatch ()
	{
		Score score = new Score ();
		for (int i = 0; i < 3; i++) {
			score.AwardPlayer (PLAYER);
			score.AwardPlayer (COM);
		}
		// Three points each shows as 40:40.
		Assert.Equal ("p:com=40:40", score.getScoreLabel ());
		score.AwardPlayer (PLAYER);
		// An advantage is labelled 45.
		Assert.Equal ("p:com=45:40", score.getScoreLabel ());
		score.AwardPlayer (COM);
		// Losing the advantage goes back to 40:40.
		Assert.Equal ("p:com=40:40", score.getScoreLabel ());
		score.AwardPlayer (COM);
		// Two points in a row from deuce win COM the game, and the label resets to 0:0.
		score.AwardPlayer (COM);
		Assert.True (score.isGameFinished);
		Assert.Equal (1, score.comGameScore);
		Assert.Equal ("p:com=0:0", score.getScoreLabel ());
		// Eight points are two games won without a deuce, leaving PLAYER 2 games to 1, not yet the
		// match.
		for (int i = 0; i < 8; i++) {
			score.AwardPlayer (PLAYER);
		}
		Assert.False (score.isMatchFinished);
		// A third game makes 3 to 1, and the match ends.
		for (int i = 0; i < 4; i++) {
			score.AwardPlayer (PLAYER);
		}
		Assert.True (score.isMatchFinished);
		Assert.Equal (3, score.playerGameScore);
	}

	[Fact]
	public void hitBallLandsWhereItSaysAndTheServeAreaIsHalfAUnitAround ()
	{
		using (Play play = new Play ().level (1)) {
			BallController ball = Play.find<BallController> ();
			// The area is half a unit around the ball in x and z, and height is ignored: y 3 still
			// counts.
			Assert.True (ball.isInServeArea (ball.transform.position + new Vector3 (0.45f, 3, -0.45f)));
			Assert.False (ball.isInServeArea (ball.transform.position + new Vector3 (0.55f, 0, 0)));
			Assert.False (ball.isInServeArea (ball.transform.position + new Vector3 (0, 0, -0.55f)));
			ball.changeState (BallController.BallState.PLAYING);
			ball.HitBall (new Vector3 (-2, 0, 3), 0.8f);
			Assert.Equal (1.3f, ball.transform.position.y);
			// The expected velocities divide the distance from x 1.4 and z -5 to the target by the
			// 0.8 flight time: x (-2 - 1.4) / 0.8 = -4.25, z (3 + 5) / 0.8 = 10.
			Assert.Equal ((-2 - 1.4f) / 0.8f, ball.rigidbody.velocity.x, 4);
			Assert.Equal ((3 + 5) / 0.8f, ball.rigidbody.velocity.z, 4);
			Vector3 landing = ball.actualLandingPoint;
			// The predicted landing lies at most 0.2 short of the target's z.
			Assert.InRange (landing.z, 2.8f, 3);
			// Steps in 0.01 s waits until the ball moves upward at 0.2 or lower, which is just
			// after its bounce.
			while (ball.rigidbody.velocity.y <= 0 || ball.transform.position.y > 0.2f) {
				play.run ("wait 0.01");
			}
			Assert.InRange (ball.transform.position.x - landing.x, -0.5f, 0.5f);
			Assert.InRange (ball.transform.position.z - landing.z, -0.5f, 0.5f);
		}
	}

	/// <summary>
	/// The player's right serve lands in the computer's right box; the computer's return lands in;
	/// its second bounce is the point of the computer, who hit it.
	/// </summary>
	[Fact]
	public void landingsAreJudgedForTheirHitter ()
	{
		using (Play play = new Play ().level (1)) {
			MatchController match = Play.find<MatchController> ();
			match.OnBallHit (PLAYER);
			// A valid PLAYER service point by the first test, landing in COM's half.
			match.BallTouchedGround (new Vector3 (-1, 0, 2));
			match.OnBallHit (COM);
			// COM's return lands in PLAYER's half, so no call is shown.
			match.BallTouchedGround (new Vector3 (1, 0, -3));
			Assert.DoesNotContain ("Fault!", play.shown ());
			Assert.DoesNotContain ("Out!", play.shown ());
			// A second landing with no hit in between gives the point to COM; position 5 of
			// shown() is COM's score image.
			match.BallTouchedGround (new Vector3 (1.5f, 0, -5));
			Assert.Equal ("score_15.png", play.shown () [5]);
		}
	}

	[Fact]
	public void aBallIntoTheNetIsThePointOfTheOtherSide ()
	{
		using (Play play = new Play ().level (1)) {
			MatchController match = Play.find<MatchController> ();
			match.OnBallHit (PLAYER);
			match.BallTouchedGround (new Vector3 (-1, 0, 2));
			match.OnBallHit (PLAYER);
			// The net after PLAYER's hit leaves PLAYER at 0, at position 2, and gives COM 15, at
			// position 5.
			match.OnNetTouched ();
			Assert.Equal ("score_0.png", play.shown () [2]);
			Assert.Equal ("score_15.png", play.shown () [5]);
		}
	}
}
