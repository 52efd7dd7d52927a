using UnityEngine;

public class RulesValidator {

		/// <summary>
		/// COM positions are mirrored in z and the side flipped, so both players are checked in the
		/// player's frame.
		/// </summary>
		public static bool ValidateService (Player.PlayerName whichPlayer, bool isRightService, Vector3 ballPosition){
		// converto pra modo jogador
		if (whichPlayer == Player.PlayerName.COM) {
			ballPosition.z *= -1;
			isRightService = !isRightService;
		}

		// no saque so podemos validar algumas condicoes:
		// ESQUELDO va do fundo a linha de serviço [x] 0 .. [z] 6.4
		// ESQUERDO vai da divisao do meio até a linha lateral, [x} 0 .. [z] 11.88
		
		if (ballPosition.z > CourtDimensions.serviceLineDistance) return false;
		
		if (!isRightService){ // sequencia obvia de condicionais: podemos validar serviço da esquerda com facilidade

			if (ballPosition.x < 0) return false;
			if (ballPosition.x > CourtDimensions.singlesLineHalfWidth) return false;

			return true;
		} 
		// DIREITO vai da divisão até o fundo [x] -11.88 .. 0 (basicamente o mesmo da direta invertido)
		if (ballPosition.x > 0) return false;
		if (ballPosition.x < -CourtDimensions.singlesLineHalfWidth) return false;
		
		return true;
		
	}
	
	
	/// <summary>
	/// A shot is good if it lands in the opposing half, within the baseline and singles sidelines;
	/// the player hits toward positive z, the computer toward negative.
	/// </summary>
	public static bool ValidateHit (Player.PlayerName whichPlayer, Vector3 ballPosition){
		if (whichPlayer == Player.PlayerName.PLAYER){

			if (ballPosition.z > CourtDimensions.baseLineDistance || ballPosition.z < 0)return false;
		
			if (ballPosition.x > CourtDimensions.singlesLineHalfWidth || ballPosition.x < -CourtDimensions.singlesLineHalfWidth) return false;
		} else if (whichPlayer == Player.PlayerName.COM){
			
			if (ballPosition.z < -CourtDimensions.baseLineDistance || ballPosition.z > 0)return false;
		
			if (ballPosition.x > CourtDimensions.singlesLineHalfWidth || ballPosition.x < -CourtDimensions.singlesLineHalfWidth) return false;
			
		}
		return true;
	}
}
