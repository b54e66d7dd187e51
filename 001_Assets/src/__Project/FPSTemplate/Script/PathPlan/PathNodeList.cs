/*
 * Keeps the ordered list of PathNode children that make up one path, plus the colour and radius
 * its nodes read when drawing their gizmos. Two editor context-menu commands rebuild the list from
 * the children and rename them node_1, node_2 and so on. One counts from the first child, the
 * other from the last.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class PathNodeList : MonoBehaviour
{
    public List<PathNode> pathNodeList;
    public Transform target;
    public Color color;
    public float radius = 1;
    public float height = 2;

    [ContextMenu("ResetPathnodeName")]
    void ResetPathnodeName()
    {
        // The list is emptied first, so a rebuild never keeps stale or duplicate entries. A child
        // without a PathNode adds a null entry.
        pathNodeList.Clear();

        int childCount = transform.childCount;
        Transform t = transform;
        Transform child = null;
        for (int i = 0; i < childCount; i++)
        {
            child = t.GetChild(i);
            child.name = "node_" + (i + 1);
            pathNodeList.Add(child.GetComponent<PathNode>());
        }
    }
    
    [ContextMenu("ResetPathnodeNameByDesc")]
    void ResetPathnodeNameByDesc()
    {
        pathNodeList.Clear();

        int childCount = transform.childCount;
        Transform t = transform;
        Transform child = null;
        for (int i = 0; i < childCount; i++)
        {
            // Walks the children from last to first. With three children, the last becomes node_1
            // and the first becomes node_3.
            child = t.GetChild(childCount - 1 - i);
            child.name = "node_" + (i + 1);
            pathNodeList.Add(child.GetComponent<PathNode>());
        }

        // Reversing restores sibling order, so the list still runs from the first child to the
        // last while the names count down from the first child.
        pathNodeList.Reverse();
    }
}
