/*
 * Component pairing an index with a PlayerTmpl reference on a scene object.
 */
using UnityEngine;

public class MeshTmpl : MonoBehaviour {
	
	public int index;
	
	public PlayerTmpl pt;
	
}
