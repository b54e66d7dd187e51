/*
 * Each frame shows texture one, two or three as Variable.Five is 1, 2 or 3.
 */
using UnityEngine;

public class textura_5 : MonoBehaviour
{
public Texture one, two, three;
void Update () {

 if (Variable.Five == 1) renderer.material.mainTexture = one; 
 else if (Variable.Five == 2) renderer.material.mainTexture = two;
 else if (Variable.Five == 3) renderer.material.mainTexture = three; 
}
}
