using UnityEngine;

public partial class BL_DeadTime : UnityEngine.MonoBehaviour
{
public float deadTime;
void Awake () {
	Destroy(gameObject,deadTime);}
}
