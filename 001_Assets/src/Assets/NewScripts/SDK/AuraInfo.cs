/*
 * Component holding an aura template id, a count and a flag named cding.
 */
using UnityEngine;

public class AuraInfo : MonoBehaviour {
	
	public int tmpl = -1;
	public int num = 0;
	
	public bool cding = false;
	
	public void Reset()
	{
		// Reset restores the same defaults as the field initializers but leaves cding as it is.
		tmpl = -1;
		num = 0;
	}
}
