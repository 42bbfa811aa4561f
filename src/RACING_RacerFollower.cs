/*
 * Keeps this object's local position tracking a racer at the end of every frame, mapping the
 * racer's world z to local x and world x to local y.
 */
using UnityEngine;
using System.Collections;

public class RACING_RacerFollower : MonoBehaviour
{
    public Transform racerToFollow;

    public void Start ()
    { 
        StartCoroutine(UpdateGUI());
    }

    IEnumerator UpdateGUI()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        while (true)
        {
            // Example: a racer at x 10, z 100 gives a local position of (100, −15, 0).
            transform.localPosition = new Vector3(racerToFollow.position.z * 0.45f + 55, racerToFollow.position.x * 0.5f - 20f, 0);
            yield return wait;
        }
    }
}
