/*
 * Holds level-of-detail settings as plain data: visibility and auto flags, a level, the ascending
 * dises table, a current distance and a factor shared by all instances.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/LodChecker")]
public class LodChecker : MonoBehaviour
{
    public bool visible = true; //是否可见
    public bool auto = true;
    public int level = 2;
    public float[] dises = { 10f, 20f, 30f, 40f, 50f, 60f, 70f, 80f, 90f, 100f, 120f, 140f, 160f, 180f, 200f, 240f, 260f, 300f };
    public float distance = 99999f;
    public static float factor = 1f;
    public float temp = 0f;
}
