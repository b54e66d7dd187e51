/*
 * Each frame shows texture one, two or three as Variable.Four is 1, 2 or 3.
 */
using UnityEngine;

public class textura_4 : MonoBehaviour
{
public Texture one, two, three;
void Update () {

 if (Variable.Four == 1) renderer.material.mainTexture = one; 
 else if (Variable.Four == 2) renderer.material.mainTexture = two;
 else if (Variable.Four == 3) renderer.material.mainTexture = three; 
}
}
