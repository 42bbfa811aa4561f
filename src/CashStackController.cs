/*
 * Holds a target transform and an array of cash-stack objects, both assigned in the Inspector.
 */
using UnityEngine;

public class CashStackController : MonoBehaviour
{
    public Transform lerpToTransform;
    public GameObject[] cashStacks;

    public void LerpCash()
    {
    }

}
