/*
 * An editor context-menu command that renames every child of this object in sibling order.
 */
using UnityEngine;

public class EnemyPosMgr : MonoBehaviour
{
    [ContextMenu("ReListEnemyPos")]
    void ReListEnemyPos()
    {
        Transform t = transform;
        int childCount = t.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var child = t.GetChild(i);
            // Numbering starts at 1, so the first child becomes ENEMY_POS_1.
            child.name = "ENEMY_POS_" + (i + 1);
        }
    }
}
