/*
 * Swings paired gate doors over 0.2 seconds. For each of the first eight children, grandchild 0
 * turns between yaw 325 and 270, and grandchild 1 between 215 and 270. Opening brings both to 270,
 * and closing spreads them back apart. Setting world rotation means the parent's own rotation is
 * ignored.
 */
using UnityEngine;
using System.Collections;

public class GateController : MonoBehaviour {
	public void OpenGate()
	{
		StartCoroutine(GateOpen());
	}

	public void CloseGate()
	{
		StartCoroutine(GateClose());
	}

	public IEnumerator GateOpen () {
		float startTime = Time.time;
		var wait = new WaitForEndOfFrame();
		while(Time.time - startTime < 0.2f) {
			for(int i = 0; i < 8; i++)
			{
				// Halfway through (0.1 s), grandchild 0 sits at 297.5 and grandchild 1 at 242.5.
				transform.GetChild(i).GetChild(0).transform.rotation = Quaternion.Euler(0, Mathf.Lerp(325, 270, (Time.time - startTime) / 0.2f), 0);
				transform.GetChild(i).GetChild(1).transform.rotation = Quaternion.Euler(0, Mathf.Lerp(215, 270, (Time.time - startTime) / 0.2f), 0);
			}
			yield return wait;
		}
		// The loop can exit before t reaches 1, so the exact end angles are set afterwards.
		for(int i = 0; i < 8; i++)
		{
			transform.GetChild(i).GetChild(0).transform.rotation = Quaternion.Euler(0, 270, 0);
			transform.GetChild(i).GetChild(1).transform.rotation = Quaternion.Euler(0, 270, 0);
		}
		yield return null;
	}

	/// <summary>
	/// Assumes, like GateOpen, at least eight children, each with two children of its own.
	/// </summary>
	public IEnumerator GateClose () {
		float startTime = Time.time;
		var wait = new WaitForEndOfFrame();
		while(Time.time - startTime < 0.2f) {
			for(int i = 0; i < 8; i++)
			{
				transform.GetChild(i).GetChild(0).transform.rotation = Quaternion.Euler(0, Mathf.Lerp(270, 325, (Time.time - startTime) / 0.2f), 0);
				transform.GetChild(i).GetChild(1).transform.rotation = Quaternion.Euler(0, Mathf.Lerp(270, 215, (Time.time - startTime) / 0.2f), 0);
			}
			yield return wait;
		}
		for(int i = 0; i < 8; i++)
		{
			transform.GetChild(i).GetChild(0).transform.rotation = Quaternion.Euler(0, 325, 0);
			transform.GetChild(i).GetChild(1).transform.rotation = Quaternion.Euler(0, 215, 0);
		}
		yield return null;
	}
}
