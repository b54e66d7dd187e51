/*
 * Holds one Room reference on a GameObject as an inspector-visible field.
 */
using UnityEngine;

public class RoomInfo : MonoBehaviour {
	public Room r;
}
