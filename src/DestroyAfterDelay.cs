/*
 * Destroys its own GameObject delay seconds after Start, counted in scaled time, so a lower
 * Time.timeScale stretches the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyAfterDelay : MonoBehaviour
{

    public float delay = 1;
    void Start()
    {
        StartCoroutine(DestroyDelay());
    }

    IEnumerator DestroyDelay()
    {
        yield return new WaitForSeconds(delay);

        Destroy(gameObject);
    }
}
