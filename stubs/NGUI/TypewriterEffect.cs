// Stands in for NGUI 2.x's TypewriterEffect (an example script the game's end screens use).
// When it starts, the label on its object shows its text from nothing, charsPerSecond
// characters a second, until the whole text shows; then the effect is done and disables itself.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 40;

	UILabel mLabel;
	string mText;
	float mShown;

	void Start()
	{
		mLabel = GetComponent<UILabel>();
		if (mLabel == null)
		{
			enabled = false;
			return;
		}
		mText = mLabel.text;
		mShown = 0f;
		mLabel.text = "";
	}

	void Update()
	{
		if (mLabel == null) return;
		mShown += Mathf.Max(1, charsPerSecond) * Time.deltaTime;
		int count = Mathf.Min(mText.Length, (int)mShown);
		mLabel.text = mText.Substring(0, count);
		if (count >= mText.Length) enabled = false;
	}
}
