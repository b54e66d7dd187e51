/*
 * Spins the object about its local Y axis at speed degrees per second.
 */
using UnityEngine;

public class Rotacion : MonoBehaviour
{
public float speed = 1f;
void Update () {
 transform.Rotate(0,speed*Time.deltaTime,0);

}
}
