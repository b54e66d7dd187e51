/*
 * An editor context-menu command that renames each child, in sibling order, to ENEMY_SPAWN_1,
 * ENEMY_SPAWN_2 and so on.
 */
using UnityEngine;

public class RespawnMgr : MonoBehaviour
{
    [ContextMenu("ReListEnemyRespawnPoint")]
    void ReListEnemyRespawnPoint()
    {
        Transform t = transform;

        int childCount = t.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var child = t.GetChild(i);
            child.name = "ENEMY_SPAWN_" + (i + 1);
        }
    }
}
