/*
 * Each frame shows texture one, two or three as Variable.Two is 1, 2 or 3.
 */
using UnityEngine;

public class textura_2 : MonoBehaviour
{
public Texture one, two, three;
void Update () {

 if (Variable.Two == 1) renderer.material.mainTexture = one; 
 else if (Variable.Two == 2) renderer.material.mainTexture = two;
 else if (Variable.Two == 3) renderer.material.mainTexture = three; 
}
}
