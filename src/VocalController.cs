/*
 * Plays announcer clips through one AudioSource, reached through a static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class VocalController : MonoBehaviour
{
    private static VocalController _instance;

    public static VocalController instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    public AudioClip[] numbers, position;
	public AudioSource audioSource, vocalAudio;

	void Awake()
	{
        instance = this;
	}
	
	/// <summary>
	/// Plays the clip from position at posToPlay. A new call cuts off the previous clip.
	/// </summary>
	public void PlayVocals (int posToPlay, int numToPlay)
	{
		audioSource.clip = position [posToPlay];
		audioSource.Play ();
	}

    /// <summary>
    /// Plays the clip from numbers at numToPlay on the same source.
    /// </summary>
    public void PlayNumber(int numToPlay)
    {
        audioSource.clip = numbers[0];
        audioSource.clip = numbers[numToPlay];
        audioSource.Play();
    }
}
