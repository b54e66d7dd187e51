/*
 * Editor context-menu tools for the child transforms used as enemy positions. One copies all the
 * children into the array in sibling order. The other drops each child onto the surface below it
 * and then raises it by a fixed height.
 */
using UnityEngine;

public class EnemyRespawnInfo : MonoBehaviour
{
    public Transform[] enemysPosList;
    public float height = 2;

    [ContextMenu("ResetEnemyPosList")]
    void ResetEnemyPosList()
    {
        int count = transform.childCount;
        // The array is rebuilt from scratch, so children that were removed drop out of it.
        enemysPosList = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            enemysPosList[i] = transform.GetChild(i);
        }
    }

    [ContextMenu("ResetHeight")]
    void ResetChildHeight()
    {
        Transform t = transform;
        int count = t.childCount;
        Ray r = new Ray();
        RaycastHit hit;

        for (int i = 0; i < count; i++)
        {
            Transform child = t.GetChild(i);
            // The ray starts 5 units above the child, so it still finds a surface just above the
            // child's current position. With the 30-unit range, it reaches surfaces down to 25
            // units below the child.
            r.origin = child.position + Vector3.up * 5;
            r.direction = Vector3.down;

            // A child with nothing under it within range keeps its position. For example, ground
            // at y 0 with height 2 puts the child at y 2.
            if (Physics.Raycast(r, out hit, 30))
            {
                child.position = hit.point + Vector3.up * height;
            }
        }
    }
}
