/*
 * Draws a path node in the Scene view as a sphere, plus a line from its previous node, using the
 * colour and radius of the PathNodeList on its parent.
 */
using UnityEngine;

public class PathNode : MonoBehaviour
{
    public PathNode preNode;
    public PathNode nextNode;
    static PathNode curSelectNode;

    PathNodeList pnList;

    void OnDrawGizmos()
    {
        // The parent list is looked up once and cached, so the node must sit directly under an
        // object that has a PathNodeList.
        if (null == pnList)
        {
            pnList = transform.parent.GetComponent<PathNodeList>();
        }

        Gizmos.color = pnList.color;
        // A node without a previous node draws only its sphere.
        if (preNode)
        {
            Gizmos.DrawLine(preNode.transform.position, transform.position);
        }
        Gizmos.DrawSphere(transform.position, pnList.radius);
    }
}
