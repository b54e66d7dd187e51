/*
 * Holds static values shared between scripts: the animation code and five texture choices, each
 * starting at 1.
 */
using UnityEngine;

public class Variable : MonoBehaviour
{
public static int animacion = 1;
public static int One = 1;
public static int Two = 1;
public static int Three = 1;
public static int Four = 1;
public static int Five = 1;

void Update () {
}
}
