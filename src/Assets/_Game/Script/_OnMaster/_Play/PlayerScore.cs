/*
 * Serializable value that pairs a client id with that client's score.
 */
using System;

[Serializable]
public struct PlayerScore
{
	public int clientId;
	public int score;

	public PlayerScore(int clientId, int score)
	{
		this.clientId = clientId;
		this.score = score;
	}
}
