// Stand-in for the game's Android activity (com.unity3d.player.UnityPlayer's currentActivity, the carrier's billing plug-in
// that SDKController calls through AndroidJavaObject). No payment is ever made: "PayFor" is answered unpaid ("0") through
// the callback the plug-in sends with UnitySendMessage to "_INIT_"; other calls do nothing.
using UnityEngine;

public static class AndroidActivity
{
	public static void Call(string methodName, object[] args)
	{
		if (methodName == "PayFor")
		{
			GameObject receiver = GameObject.Find("_INIT_");
			if (receiver != null)
				receiver.SendMessage("_TNO6_CALLBACK_", "0", SendMessageOptions.DontRequireReceiver);
		}
	}
}
