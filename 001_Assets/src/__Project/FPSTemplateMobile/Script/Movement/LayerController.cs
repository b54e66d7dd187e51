/*
 * Publishes itself as a static instance in Start and looks up three physics layers by name.
 */
using UnityEngine;

public class LayerController : MonoBehaviour
{
    public static LayerController instance;
    public int enemyLayer;
    public int playerLayer;
    public int shootableLayer;

    void Start()
    {
        instance = this;

        playerLayer = LayerMask.NameToLayer("Group1");
        enemyLayer = LayerMask.NameToLayer("Group2");
        // Unlike the two layer indices above, this value is a one-bit mask, shaped for layer-mask
        // arguments.
        shootableLayer = 1 << LayerMask.NameToLayer("BulltHit");
    }
}
