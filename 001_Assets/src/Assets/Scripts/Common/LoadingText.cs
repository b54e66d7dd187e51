/*
 * Cycles a label through the text entries, stepping once every internalTime seconds and wrapping
 * back to the first.
 */
using UnityEngine;

public class LoadingText: MonoBehaviour {
	public UILabel label;
	public string [] text;
	private int index;
	private float lastTime;
	public float internalTime = 0.33f;
	void Start () {
		label.text = text[index];
		lastTime = Time.time;
	}
	void Update () {
		if(Time.time - lastTime > internalTime){
			lastTime = Time.time;
			index = ++index%text.Length;
			label.text = text[index];
		}

	}


}
