using UnityEngine;

public partial class Camara_f : UnityEngine.MonoBehaviour
{
public float speed;
public Camara_f () { speed = 1f; }
void Update () {
	camera.fieldOfView -= Input.GetAxis ("Mouse ScrollWheel") * speed;
}
}
