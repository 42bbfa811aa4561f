// Stand-in for Unity's trigger colliders: axis-aligned boxes that send OnTriggerEnter and OnTriggerExit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // At the object's world position plus center, the size scaled by the world scale, not rotated.
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 mid = transform.position + center;
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
            min = mid - half;
            max = mid + half;
        }
    }

    internal static class Triggers
    {
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Clear()
        {
            touching.Clear();
        }

        // Enter on the first frame two boxes overlap, Exit on the first they don't (or one is gone).
        internal static void Check(List<GameObject> objects)
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (GameObject g in objects)
            {
                if (g.activeInHierarchy)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is BoxCollider box && box.enabled)
                        {
                            boxes.Add(box);
                        }
                    }
                }
            }
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                boxes[i].Bounds(out Vector3 minA, out Vector3 maxA);
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    // Pairs need only one trigger. Unity also requires a Rigidbody on one of the
                    // two before it sends trigger messages, and this stub has no such check.
                    if (a.go == b.go || !a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    b.Bounds(out Vector3 minB, out Vector3 maxB);
                    if (minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y && minA.z < maxB.z && minB.z < maxA.z)
                    {
                        now.Add((a, b));
                    }
                }
            }
            HashSet<(BoxCollider, BoxCollider)> before = touching;
            touching = now;
            // Nothing is sent for pairs that keep overlapping, unlike Unity, which sends
            // OnTriggerStay each physics step.
            foreach ((BoxCollider a, BoxCollider b) in now)
            {
                if (!before.Contains((a, b)))
                {
                    Notify(a, b, "OnTriggerEnter");
                    Notify(b, a, "OnTriggerEnter");
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in before)
            {
                if (!now.Contains((a, b)))
                {
                    Notify(a, b, "OnTriggerExit");
                    Notify(b, a, "OnTriggerExit");
                }
            }
        }

        static void Notify(Collider self, Collider other, string message)
        {
            if (self.go != null && self.go.activeInHierarchy)
            {
                foreach (MonoBehaviour mb in UnityHost.Behaviours(self.go))
                {
                    UnityHost.Send(mb, message, other);
                }
            }
        }
    }
}
