/*
 * Reports its index to the event controller when a collider tagged "Finish" enters this trigger.
 */
using UnityEngine;

public class RACING_PhotoFinishTrigger : MonoBehaviour
{
    public int index;

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Finish")
        {
            RACING_EventController.instance.PhotoFinishEvent(index);
        }
    }
}
