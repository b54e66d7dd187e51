/*
 * A component that only stores an editable distance, 3 by default.
 */
using UnityEngine;

public class ParentMgr : MonoBehaviour {
		public float distance = 3;
}
