/*
 * Puts the time scale back to 1 and reloads the RaceTrack scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestartGameBehaviour : MonoBehaviour
{
	public void RestartGame()
	{
        Time.timeScale = 1.0f;
		Application.LoadLevel ("RaceTrack");
	}
}
