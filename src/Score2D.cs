/*
 * Keeps tennis point and game counts for two sides. Points 0–4 show as 0, 15, 30, 40 and 45. Three
 * games win the match.
 */
using UnityEngine;

public class Score2D{
	public short playerScore;
	public short comScore;
	public short playerGameScore;
	public short comGameScore;
	public bool isGameFinished { get; set; }
	public bool isMatchFinished { get; set; }

	public void AwardPlayer(PlayerController2D.Player winningPlayer){
		if(winningPlayer == PlayerController2D.Player.P1){
			// If the opponent holds 4 against 3, the point goes back to 3–3. Winning at 4–3 or at
			// 3 against less than 3 takes the game. For example, 3–3 goes to 4–3 and then to a
			// game.
			if(comScore == 4 && playerScore == 3){
				comScore = 3;
				playerScore = 3;
			}else if (playerScore == 4 && comScore == 3 || playerScore == 3 && comScore < 3){
				comScore = 0;
				playerScore = 0;
				playerGameScore++;
				OnGameFinished();
			} else {
				playerScore++;
			}
		} else {
			if(playerScore == 4 && comScore == 3){
				comScore = 3;
				playerScore = 3;
			}else if (comScore == 4 && playerScore == 3 || comScore == 3 && playerScore < 3){
				comScore = 0;
				playerScore = 0;
				comGameScore++;
				OnGameFinished();
			} else {
				comScore++;
			}
		}

		// This is checked after every point, so the match flag is set as soon as either side
		// reaches 3 games.
		if(comGameScore == 3 || playerGameScore == 3){
			isMatchFinished = true;
		}
	}
	private void OnGameFinished(){
		isGameFinished = true;
	}
	/// <summary>
	/// Only the points and the game flag are cleared; game counts and the match flag stay.
	/// </summary>
	public void reset(){
		isGameFinished = false;
		comScore = playerScore = 0;
	}

	public int getPlayerScoreVal(){
		return scoreToLabel(playerScore);
	}
	public int getComScoreVal(){
		return scoreToLabel(comScore);
	}

	public string getScoreLabel(){
		int playerLabel = scoreToLabel(playerScore);
		int comLabel = scoreToLabel(comScore);
		return "p:com="+playerLabel+":"+comLabel;
	}

	/// <summary>
	/// Counts outside 0–4 show as 0.
	/// </summary>
	private int scoreToLabel(short score){
		int label = 0;
		switch(score){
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
