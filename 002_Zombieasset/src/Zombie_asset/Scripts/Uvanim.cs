/*
 * Scrolls the main texture along U by the offset -Time.time × scrollSpeed.
 */
using UnityEngine;

public class Uvanim : MonoBehaviour
{
public float scrollSpeed;
void Update () {
    float uvnos = Time.time * scrollSpeed;
    renderer.material.SetTextureOffset ("_MainTex", new Vector2(-uvnos,0)); }
}
