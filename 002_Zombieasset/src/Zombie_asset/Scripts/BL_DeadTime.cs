/*
 * Destroys its GameObject deadTime seconds after the object wakes.
 */
using UnityEngine;

public class BL_DeadTime : MonoBehaviour
{
public float deadTime;
void Awake () {
	Destroy(gameObject,deadTime);}
}
