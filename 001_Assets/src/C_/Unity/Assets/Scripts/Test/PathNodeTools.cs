/*
 * An editor context-menu helper that renames each direct child to the prefix plus its 1-based
 * index, such as PN_1 and PN_2.
 */
using UnityEngine;

public class PathNodeTools : MonoBehaviour {
	public string preFixStr = "PN_";
	[ContextMenu("RenameChildren")]
	void RenameChildren () {
		Transform root = transform;
		int len = root.childCount;
		for(int i = 0;i < len;i++)
			root.GetChild(i).name = preFixStr + (i+1);
	}
}
