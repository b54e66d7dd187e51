/*
 * While the left button is held, mouse motion adds to the yaw and pitch angles and the object
 * eases toward them.
 */
using UnityEngine;

public class Mouse_1 : MonoBehaviour
{
public float xDeg, yDeg, speed, friction, lerpSpeed;
public Quaternion fromRotation, toRotation;
void Update () {
		
	if (Input.GetMouseButton(0))
	{
	xDeg -= Input.GetAxis ("Mouse X") * speed * friction; 
	yDeg -= Input.GetAxis ("Mouse Y") * speed * friction;
	fromRotation = transform.rotation;
	toRotation = Quaternion.Euler(yDeg,xDeg,0);
	// With lerpSpeed 5 and a 0.02-second frame, t is 0.1, so each frame covers a tenth of the
	// remaining turn.
	transform.rotation = Quaternion.Lerp(fromRotation, toRotation, Time.deltaTime * lerpSpeed);
	}

}
}
