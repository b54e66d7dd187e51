/*
 * Component attaching a garvoTia.PreDefine.FPSLevel description to a scene object.
 */
using UnityEngine;

public class SLevelInfo : MonoBehaviour {
	
	public garvoTia.PreDefine.FPSLevel level;
	
}
