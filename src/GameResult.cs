/*
 * Carries a finished game's score, the currency won and whether it was doubled.
 */
using UnityEngine;

public class GameResult
{
	public int score;
	public int currencyWon;
	public bool doubled;
}
