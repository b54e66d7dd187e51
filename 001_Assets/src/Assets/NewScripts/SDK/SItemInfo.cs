/*
 * Component attaching an SItem shop entry and a PropData record to an object.
 */
using UnityEngine;

public class SItemInfo : MonoBehaviour {
	
	public SItem sit;
	public PropData pd;
}
