using UnityEngine;

/// <summary>
/// Points are stored 0 to 4, where 4 means advantage; scoreToLabel maps them to 0, 15, 30, 40, 45.
/// </summary>
public class Score  {
	public short playerScore;
	public short comScore;
	
	public short playerGameScore;
	public short comGameScore;

	public bool isGameFinished {get; set;}
	public bool isMatchFinished {get; set;}

	public void AwardPlayer (Player.PlayerName winningPlayer){
		// se jogador ganhou
		if (winningPlayer == Player.PlayerName.PLAYER){
			// Losing the opponent's advantage returns both to deuce, 3 each.
			if (comScore == 4 && playerScore == 3){ // EMPATE, abaixa os dois
				comScore = 3; 
				playerScore = 3;
			}
			// se CPU esta com X 3 e player tem X 4
			// se player tem X 3 e CPU tem 0 1 ou 2
			else if ((playerScore == 4 && comScore == 3)||(playerScore == 3 && comScore < 3) ){ // player ganhou jogo
				
				comScore = 0; playerScore = 0; // zeramos os scores
				playerGameScore ++; // ganha um jogo
				OnGameFinished();
			
			} else {
				playerScore++;
			}
		}
		// jogador perdeu (p.s. nao ha EMPATE no caso de faltar)
		else {
			// EMPATE 3x3: baixa os dois pontos
			if (playerScore == 4 && comScore == 3){
				comScore = 3; 
				playerScore = 3;
			}
			// se player esta com X 3 e CPU tem X 4
			// se CPU tem X 3 e player tem 0 1 ou 2
			else if ((comScore == 4 && playerScore == 3)||(comScore == 3 && playerScore < 3) ){ // CPU ganhou jogo
				 
				comScore = 0; playerScore = 0; // zeramos os scores
				comGameScore ++; // ganha um jogo
				OnGameFinished();
			} else {
				comScore++;
			}
		}
		

		// The match ends when either side reaches three games; it is checked after every point.
		if (comGameScore == 3 || playerGameScore == 3) isMatchFinished = true;
	}
	
	private void OnGameFinished(){
		isGameFinished = true;
	}

	/// <summary>
	/// Clears point scores and the game flag only; game counts and the match flag persist.
	/// </summary>
	public void reset(){
		isGameFinished = false;
		comScore = playerScore = 0;
	}
	
	public int getPlayerScoreVal(){
		return scoreToLabel( playerScore);
	}
	
	public int getComScoreVal(){
		return scoreToLabel(comScore);
	}
	
	public string getScoreLabel (){
		int player = scoreToLabel(playerScore);
		int com = scoreToLabel(comScore);
		
		string label = "p:com=" + player +":"+com; 
		
		return label;
		
	}
	
	private int scoreToLabel(short score){
		// 15 30 40 45 SCORE
		int label = 0;
		switch (score){
		case 0:
			label = 0;
			break;
		case 1:
			label = 15;
			break;
		case 2:
			label = 30;
			break;
		case 3:
			label = 40;
			break;
		case 4:
			label = 45;
			break;
		}
		return label;
	}
}
