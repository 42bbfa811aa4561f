/*
 * Swaps the visible canvas: it shows the game canvas and hides the canvas on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenu : MonoBehaviour
{	
	public Canvas gameCanvas;
	public void StartGame()
	{
		gameCanvas.enabled = true;
		gameObject.GetComponent<Canvas> ().enabled = false;
	}
}
