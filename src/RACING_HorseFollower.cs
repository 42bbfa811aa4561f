/*
 * Moves a GUI marker every frame to a scaled position taken from a followed racer's world
 * position.
 */
using UnityEngine;
using System.Collections;

public class RACING_HorseFollower : MonoBehaviour {

    public Transform racerToFollow;

    public void Start()
    {
        StartCoroutine(UpdateGUI());
    }

    private IEnumerator UpdateGUI()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while(true)
        {
            // World z sets the marker's x and world x sets its y, so a racer at z 100, x 40 puts
            // the marker at 100, 0.
            transform.localPosition = new Vector3(racerToFollow.position.z * .45f + 55, racerToFollow.position.x * .5f - 20, 0);
            yield return wait;
        }
    }
}
