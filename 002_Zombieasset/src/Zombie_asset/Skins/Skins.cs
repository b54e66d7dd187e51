/*
 * Shows five small buttons that choose which of five assigned GameObjects is visible by switching
 * their renderers. The pressed button enables its own object's renderer and disables the other
 * four, so exactly one of the five shows after any press. All five fields must be assigned, and
 * each object must have a renderer.
 */
using UnityEngine;

public class Skins : MonoBehaviour
{
public GameObject one, two, three, four, five;
void OnGUI () {

	// The buttons sit in a row at y 60, from x 250 to x 490 in 60-pixel steps.
	if (GUI.Button (new Rect (250,60,40,18), "One")) 		
		{ 
		one.renderer.enabled = true;
		two.renderer.enabled = false;
		three.renderer.enabled = false;
		four.renderer.enabled = false;
		five.renderer.enabled = false;
		}

	if (GUI.Button (new Rect (310,60,40,18), "Two")) 
		{ 
		one.renderer.enabled = false;
		two.renderer.enabled = true;
		three.renderer.enabled = false;
		four.renderer.enabled = false;
		five.renderer.enabled = false;
		}

	if (GUI.Button (new Rect (370,60,45,18), "Three")) 
		{ 
		one.renderer.enabled = false;
		two.renderer.enabled = false;
		three.renderer.enabled = true;
		four.renderer.enabled = false;
		five.renderer.enabled = false;
		}

	if (GUI.Button (new Rect (430,60,40,18), "Four")) 
		{ 
		one.renderer.enabled = false;
		two.renderer.enabled = false;
		three.renderer.enabled = false;
		four.renderer.enabled = true;
		five.renderer.enabled = false;
		}

	if (GUI.Button (new Rect (490,60,40,18), "Five")) 
		{ 
		one.renderer.enabled = false;
		two.renderer.enabled = false;
		three.renderer.enabled = false;
		four.renderer.enabled = false;
		five.renderer.enabled = true;
		}
}
}
