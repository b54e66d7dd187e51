using UnityEngine;

public partial class Rotacion : UnityEngine.MonoBehaviour
{
public float speed;
public Rotacion () { speed = 1f; }
void Update () {
 transform.Rotate(0,speed*Time.deltaTime,0);

}
}
