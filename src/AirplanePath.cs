using UnityEngine;

/// <summary>
/// Moves a racer along its lane, a closed chain of cubic Bezier segments, at speed world units per
/// second. A run goes once round the loop and along the home straight again, ending at node 1.
/// </summary>
public class AirplanePath : MonoBehaviour
{
    [System.Serializable]
    public class PathNode
    {
        public Vector3 Position;
        // The handle coming into the node, then the handle going out of it.
        public Vector3[] controlPoints = new Vector3[2];
        // The turn this node starts (0 to 3), or -1; turnExit marks the end of a turn.
        public int turnCase = -1;
        public bool turnExit;
    }

    public Transform plane;
    public PathNode[] nodes;
    public int racerIndex;
    public float speed;
    public int Index;
    public float time;

    private bool lapDone;
    private bool finished;

    // Segment Index runs from node Index to the next node, the last one back to node 0.
    public Vector3 p0 { get { return nodes[Index].Position; } }
    public Vector3 p1 { get { return nodes[Index].controlPoints[1]; } }
    public Vector3 p2 { get { return nodes[(Index + 1) % nodes.Length].controlPoints[0]; } }
    public Vector3 p3 { get { return nodes[(Index + 1) % nodes.Length].Position; } }

    public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float u = 1 - t;
        return u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
    }

    void Update()
    {
        if (finished)
        {
            return;
        }
        plane.position = CalculateBezierPoint(time, p0, p1, p2, p3);
        float u = 1 - time;
        Vector3 tangent = 3 * u * u * (p1 - p0) + 6 * u * time * (p2 - p1) + 3 * time * time * (p3 - p2);
        plane.LookAt(plane.position + tangent);

        time += speed * Time.deltaTime / SegmentLength();
        while (time >= 1 && !finished)
        {
            if (lapDone && Index == 0)
            {
                // Back on the home straight after a full lap: the run ends at node 1.
                time = 1;
                finished = true;
                plane.position = p3;
                RACING_EventController.instance.FinishEvent(this, racerIndex);
                return;
            }
            time -= 1;
            Index = (Index + 1) % nodes.Length;
            if (Index == 0)
            {
                lapDone = true;
            }
            if (nodes[Index].turnCase >= 0)
            {
                RACING_EventController.instance.SetTurnEvent(nodes[Index].turnCase, racerIndex);
            }
            if (nodes[Index].turnExit)
            {
                RACING_EventController.instance.SetTurnExitEvent(racerIndex);
            }
        }
    }

    float SegmentLength()
    {
        float length = 0;
        Vector3 last = p0;
        for (int i = 1; i <= 10; i++)
        {
            Vector3 next = CalculateBezierPoint(i / 10f, p0, p1, p2, p3);
            length += Vector3.Distance(last, next);
            last = next;
        }
        return Mathf.Max(length, 0.01f);
    }
}
