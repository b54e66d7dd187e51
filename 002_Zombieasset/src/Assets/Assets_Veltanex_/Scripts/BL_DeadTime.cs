using UnityEngine;

public partial class BL_DeadTime : UnityEngine.MonoBehaviour
{
void Awake () {
	Destroy(gameObject,deadTime);}
}
