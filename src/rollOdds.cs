/*
 * Serializable holder for one integer array named sequence, so it can be edited in the Unity
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class rollOdds
{
    public int[] sequence;
}
