/*
 * A component whose gizmo callback draws nothing in the Scene view.
 */
using UnityEngine;

public class EnemyPos : MonoBehaviour
{
    void OnDrawGizmos()
    {
    }
}
