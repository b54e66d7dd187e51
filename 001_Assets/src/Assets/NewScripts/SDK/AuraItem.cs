/*
 * Component that attaches one serializable Aura record to a scene object.
 */
using UnityEngine;

public class AuraItem : MonoBehaviour {
	
	public Aura ar;
	
}
