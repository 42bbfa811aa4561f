/*
 * Loads the RacerSelect scene two seconds after start.
 */
using UnityEngine;

public class RACING_Title : MonoBehaviour
{
	public void Start()
	{
        Invoke("StartGame", 2); 
	}
	
	public void StartGame()
	{
        Application.LoadLevel("RacerSelect");
	}
}
