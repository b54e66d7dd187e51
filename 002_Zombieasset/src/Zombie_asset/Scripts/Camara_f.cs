using UnityEngine;

public partial class Camara_f : UnityEngine.MonoBehaviour
{
public Camara_f () { speed = 1f; }
void Update () {
	camera.fieldOfView -= Input.GetAxis ("Mouse ScrollWheel") * speed;
}
}
