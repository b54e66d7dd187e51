// Stands in for NGUI 2.x: UICheckbox. Holds only the members the game calls.
// A click toggles it; every change of state is sent to eventReceiver's functionName(bool).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;

	bool mChecked = true;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}
