/*
 * Component attaching a garvoTia.PreDefine.FPSMapDes description to a scene object.
 */
using UnityEngine;

public class SMapInfo : MonoBehaviour {
	
	public garvoTia.PreDefine.FPSMapDes map;
}
