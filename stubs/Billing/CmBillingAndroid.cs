// Stand-in for the carrier billing SDK's CmBillingAndroid (China Mobile game billing on Android).
// There is no carrier here: no payment is ever made. Each DoBilling request is answered "not paid"
// through the callback the game names, as the SDK answers through UnitySendMessage ("<index>|<code>", 1 = paid).
using UnityEngine;

public class CmBillingAndroid
{
	private static CmBillingAndroid instance;
	public static CmBillingAndroid Instance
	{
		get
		{
			if (instance == null)
				instance = new CmBillingAndroid();
			return instance;
		}
	}

	public void InitializeApp()
	{
	}

	// The SDK shows its exit dialog, then quits.
	public void ExitWithUI()
	{
		Application.Quit();
	}

	public void ShowMoreGames()
	{
	}

	public bool IsMusicEnabled()
	{
		return true;
	}

	public void DoBilling(bool useSms, bool isRepeated, string index, string cpparam, string gameObject, string callbackMethod)
	{
		GameObject receiver = GameObject.Find(gameObject);
		if (receiver != null)
			receiver.SendMessage(callbackMethod, index + "|2", SendMessageOptions.DontRequireReceiver);
	}
}
