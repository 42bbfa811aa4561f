/*
 * Cycles a gear knob through stored positions and lowers engine pitch per gear, wrapping from gear
 * 5 back to 2.
 */
using UnityEngine;

public class RACING_GearShifter : MonoBehaviour
{
    public AudioSource enginePlayer;
    public int whichGear;
    public GameObject shiftKnob;
    public Vector3[] gearKnobPos;

    private void Start()
    {
    }

    public void ShiftGears()
    {
        shiftKnob.transform.localPosition = gearKnobPos[whichGear];
        // Pitch drops 0.15 per gear, so gear 0 gives 2.0 and gear 5 gives 1.25.
        enginePlayer.pitch = 2f + whichGear * -0.15f;

        whichGear++;
        if (whichGear > 5)
        {
            whichGear = 2;
        }
    }
}
