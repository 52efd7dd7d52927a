/*
 * Checks landing rules on a 2D court whose net is at y = 0, with P1's shots landing at positive y.
 * Values on a boundary pass.
 */
using UnityEngine;

public class RulesValidator2D{
	public static bool ValidateService(PlayerController2D.Player whichPlayer, bool isRightService, Vector3 ballPosition){
		if(whichPlayer == PlayerController2D.Player.P2){
			// Flipping y for P2 lets one set of checks cover both halves.
			ballPosition.y *= -1;
		}
		// Only the far limit is checked, so any y up to 6.2 passes, including negative y.
		if(ballPosition.y > CourtDimensions.serviceLineDistance2D){ return false; }
		
		if(!isRightService){
			if(ballPosition.x < 0f){ return false; }
			if(ballPosition.x > CourtDimensions.singlesLineHalfWidth2D){ return false; }
			return true;
		} else {
			// A right service must land at x from -5.2 to 0, and a left service at x from 0 to
			// 5.2.
			if(ballPosition.x > 0f){ return false; }
			if(ballPosition.x < -CourtDimensions.singlesLineHalfWidth2D){ return false; }
			return true;
		}
	}
	
	/// <summary>
	/// P1 must land at y 0..12.2 and P2 at y -12.2..0, with |x| ≤ 5.2 for both.
	/// </summary>
	public static bool ValidateHit(PlayerController2D.Player whichPlayer, Vector3 ballPosition){
		if(whichPlayer == PlayerController2D.Player.P1){
			if(ballPosition.y > CourtDimensions.baseLineDistance2D || ballPosition.y < 0f ){ return false; }
			if(ballPosition.x > CourtDimensions.singlesLineHalfWidth2D || ballPosition.x < -CourtDimensions.singlesLineHalfWidth2D){ return false; }
			return true;
		} else {
			if(ballPosition.y < -CourtDimensions.baseLineDistance2D || ballPosition.y > 0f ){ return false; }
			if(ballPosition.x > CourtDimensions.singlesLineHalfWidth2D || ballPosition.x < -CourtDimensions.singlesLineHalfWidth2D){ return false; }
			return true;
		}
	}
}
