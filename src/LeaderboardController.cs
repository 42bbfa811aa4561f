/*
 * On Start, asks Unity's Social API for the scores of the leaderboard with id TestLeaderboard.
 * When the callback arrives, it logs how many scores came back and each score.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class LeaderboardController : MonoBehaviour {
	LeaderboardController _instance;
	public LeaderboardController instance
	{
		get { return _instance; }
		set { _instance = value; }
	}
	// Use this for initialization
	void Start () {
		instance = this;
		ILeaderboard board = Social.CreateLeaderboard();
		board.id = "TestLeaderboard";
		board.LoadScores(result =>
		{
			Debug.Log("Received " + board.scores.Length + " scores");
			foreach (IScore score in board.scores) Debug.Log(score);
		});
	}
}
