/*
 * Each frame shows texture one, two or three as Variable.One is 1, 2 or 3.
 */
using UnityEngine;

public class textura_1 : MonoBehaviour
{
public Texture one, two, three;
void Update () {

 if (Variable.One == 1) renderer.material.mainTexture = one; 
 else if (Variable.One == 2) renderer.material.mainTexture = two;
 else if (Variable.One == 3) renderer.material.mainTexture = three; 
}
}
