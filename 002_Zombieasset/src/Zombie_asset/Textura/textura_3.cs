/*
 * Each frame shows texture one, two or three as Variable.Three is 1, 2 or 3.
 */
using UnityEngine;

public class textura_3 : MonoBehaviour
{
public Texture one, two, three;
void Update () {

 if (Variable.Three == 1) renderer.material.mainTexture = one; 
 else if (Variable.Three == 2) renderer.material.mainTexture = two;
 else if (Variable.Three == 3) renderer.material.mainTexture = three; 
}
}
