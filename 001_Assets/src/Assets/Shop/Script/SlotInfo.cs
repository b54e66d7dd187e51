/*
 * Holds one Slot reference on a GameObject as an inspector-visible field.
 */
using UnityEngine;

public class SlotInfo : MonoBehaviour {
	public Slot sl;
}
