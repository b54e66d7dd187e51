/*
 * Holds one Item reference on a GameObject as an inspector-visible field.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour {
	public Item it;
}
