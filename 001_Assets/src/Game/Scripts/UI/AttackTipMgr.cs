/*
 * Publishes the last awakened instance through a static field.
 */
using UnityEngine;

public class AttackTipMgr : MonoBehaviour
{
    public static AttackTipMgr instance;
    void Awake()
    {
        instance = this;
    }
}
