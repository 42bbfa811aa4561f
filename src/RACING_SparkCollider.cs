/*
 * Plays a particle system while a collider tagged SparkCollider is inside this object's trigger
 * and stops it when that collider leaves, logging each change as an error-level message.
 */
using UnityEngine;

public class RACING_SparkCollider : MonoBehaviour
{
    public ParticleSystem particles;

	// Use this for initialization
	void Start ()
    {
        // Stopped at start, so sparks show only during contact.
        particles.Stop();
        Debug.LogError(particles.isStopped);
    }
	
	void OnTriggerEnter(Collider col)
    {
        if (col.tag == "SparkCollider")
        {
            Debug.LogError("Collision Enter Event");
            particles.Play();
            Debug.LogError(particles.isPlaying);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "SparkCollider")
        {
            Debug.LogError("Collision Exit Event");
            particles.Stop();
            Debug.LogError(particles.isPlaying);
        }
    }
}
