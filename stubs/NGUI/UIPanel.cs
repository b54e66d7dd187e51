// Stands in for NGUI 2.x: UIPanel. Holds only the members the game calls.
// clipRange is the panel's visible area: centre x, y and size width (z), height (w).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;
}
