/*
 * Registers the scene's line of road nodes in the static Current when it starts, and on destroy
 * clears Current only if it still refers to this instance, so destroying an older line cannot
 * clear a newer one. Editor gizmos draw the nodes as a closed loop, half transparent normally and
 * opaque when selected.
 */
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class RoadCenterLine : CSharpBehaviour
    {
        public RoadCenterLineNode[] Nodes;

        public static RoadCenterLine Current { get; private set; }

        public void Start()
        {
            Current = this;
        }

        public void OnDestroy()
        {
            if (Current == this) Current = null;
        }

        public void OnDrawGizmos()
        {
            Color prevColor = Gizmos.color;

            Gizmos.color = new Color(1, 1, 1, 0.5f);

            // Needs at least three nodes; the modulo joins the last node back to the first.
            if (Nodes != null && Nodes.Length > 2)
                for (int i = 0; i < Nodes.Length; i++)
                    Gizmos.DrawLine(Nodes[i].transform.position, Nodes[(i + 1) % Nodes.Length].transform.position);

            Gizmos.color = prevColor;
        }

        public void OnDrawGizmosSelected()
        {
            Color prevColor = Gizmos.color;

            Gizmos.color = new Color(1, 1, 1, 1f);

            if (Nodes != null && Nodes.Length > 2)
                for (int i = 0; i < Nodes.Length; i++)
                    Gizmos.DrawLine(Nodes[i].transform.position, Nodes[(i + 1) % Nodes.Length].transform.position);

            Gizmos.color = prevColor;
        }
    }
}
