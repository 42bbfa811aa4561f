/*
 * Starts a horse's animator at a random point in one of three idle or trot states, with a random
 * Direction of 0 or 1 and a playback speed between 0.6 and 1.
 */
using UnityEngine;

public class RACING_StableAnimationController : MonoBehaviour
{
    public Animator controller;

    void Start()
    {
        float animationPercent = Random.Range(0f, 1f);

        switch (Random.Range(0, 3))
        {
            case 0:
                controller.Play("Idle01", -1, animationPercent);
                break;
            case 1:
                controller.Play("Idle02", -1, animationPercent);
                break;
            case 2:
                controller.Play("Horse_Trot", -1, animationPercent);
                break;
        }
        // Integer Random.Range excludes its upper bound, so this gives 0 or 1.
        controller.SetInteger("Direction", Random.Range(0, 2));
        controller.speed = Random.Range(0.6f, 1f);
    }
}
