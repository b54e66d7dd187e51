/*
 * Zooms the camera by changing its field of view with the mouse wheel.
 */
using UnityEngine;

public class Camara_f : MonoBehaviour
{
public float speed = 1f;
void Update () {
	camera.fieldOfView -= Input.GetAxis ("Mouse ScrollWheel") * speed;
}
}
