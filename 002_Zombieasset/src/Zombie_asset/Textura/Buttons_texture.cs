/*
 * Offers three buttons that set all five texture choices in Variable to the same type, 1, 2 or 3.
 * The scripts textura_1 to textura_5 then apply that type every frame.
 */
using UnityEngine;

public class Buttons_texture : MonoBehaviour
{
void OnGUI () {

	if (GUI.Button (new Rect (580,140,60,20), "Type 1")) 
		{ Variable.One = 1; Variable.Two = 1; Variable.Three = 1; Variable.Four = 1; Variable.Five = 1;}

	else if (GUI.Button (new Rect (580,180,60,20), "Type 2")) 
		{ Variable.One = 2; Variable.Two = 2; Variable.Three = 2; Variable.Four = 2; Variable.Five = 2;}

	else if (GUI.Button (new Rect (580,220,60,20), "Type 3")) 
		{ Variable.One = 3; Variable.Two = 3; Variable.Three = 3; Variable.Four = 3; Variable.Five = 3;}
}
}
