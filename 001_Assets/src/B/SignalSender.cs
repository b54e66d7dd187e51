/*
 * Sends a named message to each configured receiver after that receiver's own delay, running the
 * waits as coroutines on the given MonoBehaviour. When beOnce is set, only the first
 * BeginSendSignals call sends anything.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SignalSender
{
	public bool hasFire;
	public bool beOnce;
	
	[System.Serializable]
	public class ReceiverItem
	{
		public string action = string.Empty;
		public Transform receiver;
		public float delay;
		
		public IEnumerator SendSignalWithDelay(MonoBehaviour sender)
		{
			yield return new WaitForSeconds(delay);
			
			if (receiver)
			{
				receiver.SendMessage(action);
			}
		}
	}
	
	public ReceiverItem[] receiver;
	
	public void BeginSendSignals(MonoBehaviour sender)
	{
		if (!hasFire || !beOnce)
		{
			foreach (var item in receiver)
				sender.StartCoroutine(item.SendSignalWithDelay(sender));
			hasFire = true;
		}
	}
}
