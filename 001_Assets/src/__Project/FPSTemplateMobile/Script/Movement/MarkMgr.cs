/*
 * Exposes itself through the static field i from Awake, alongside a prefab and two mark names set
 * in the Inspector.
 */
using UnityEngine;

public class MarkMgr : MonoBehaviour {

    public Transform prefab;
    public static MarkMgr i;

    public string enemyMarkName;
    public string selfMarkName;

    void Awake () {
        i = this;
    }
}
