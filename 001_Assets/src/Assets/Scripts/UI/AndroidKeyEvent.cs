/*
 * Turns named key and controller events into messages: each handler forwards an event name to
 * DispathEvent, which shows it with the current time on a test label and sends it to every
 * transform in targetList. Handler names and forwarded names are separate strings, so several
 * handlers share an output, such as KEYCODE_DPAD_BACK and KEYCODE_BACK, which both send
 * "KEYCODE_BACK". LateUpdate then hides the test label again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidKeyEvent: MonoBehaviour {
	
	public UILabel testLabel;
	
	/// <summary>
	/// Every transform here receives every forwarded name, whether or not it handles it.
	/// </summary>
	public List<Transform> targetList;
	
	private float lastChTime;
	private float timeSpan = 0.5f;
	
	private string inputStr = string.Empty;
	
	#region 无论手柄还是键盘的方向键、select和start
	/// <summary>
	/// Nothing in this class calls these handlers; each is looked up by its name, so renaming one
	/// changes the name any sender must use. The UP_ handlers keep their prefix, giving targets
	/// names separate from the plain KEYCODE_ ones.
	/// </summary>
	private void UP_KEYCODE_DPAD_UP(){
		DispathEvent("UP_KEYCODE_DPAD_UP");
	}
	private void UP_KEYCODE_DPAD_DOWN(){
		DispathEvent("UP_KEYCODE_DPAD_DOWN");
	}
	private void UP_KEYCODE_DPAD_LEFT(){
		DispathEvent("UP_KEYCODE_DPAD_LEFT");
	}
	private void UP_KEYCODE_DPAD_RIGHT(){
		DispathEvent("UP_KEYCODE_DPAD_RIGHT");
	}
	//游戏手柄上的按钮 a、b、x、y、l1、r1、l2和r2
	private void UP_KEYCODE_BUTTON_A(){
		DispathEvent("UP_KEYCODE_BUTTON_A");
	}
	private void UP_KEYCODE_BUTTON_B(){
		DispathEvent("UP_KEYCODE_BUTTON_B");
	}
	private void UP_KEYCODE_BUTTON_X(){
		DispathEvent("UP_KEYCODE_BUTTON_X");
	}
	private void UP_KEYCODE_BUTTON_Y(){
		DispathEvent("UP_KEYCODE_BUTTON_Y");
	}
	private void UP_KEYCODE_BUTTON_L1(){
		DispathEvent("UP_KEYCODE_BUTTON_L1");
	}
	private void UP_KEYCODE_BUTTON_R1(){
		DispathEvent("UP_KEYCODE_BUTTON_R1");
	}
	private void UP_KEYCODE_BUTTON_L2(){
		DispathEvent("UP_KEYCODE_BUTTON_L2");
	}
	private void UP_KEYCODE_BUTTON_R2(){
		DispathEvent("UP_KEYCODE_BUTTON_R2");
	}
	//四个方向键
	private void KEYCODE_DPAD_UP(){
		DispathEvent("KEYCODE_DPAD_UP");
	}
	private void KEYCODE_DPAD_DOWN(){
		DispathEvent("KEYCODE_DPAD_DOWN");
	}
	private void KEYCODE_DPAD_LEFT(){
		DispathEvent("KEYCODE_DPAD_LEFT");
	}
	private void KEYCODE_DPAD_RIGHT(){
		DispathEvent("KEYCODE_DPAD_RIGHT");
	}
	private void KEYCODE_DPAD_CENTER(){
		DispathEvent("KEYCODE_DPAD_CENTER");
	}
	//物理返回键、音量加、音量减、select和start
	private void KEYCODE_DPAD_BACK(){
		DispathEvent("KEYCODE_BACK");
	}
	private void KEYCODE_VOLUME_UP(){
		DispathEvent("KEYCODE_VOLUME_UP");
	}
	private void KEYCODE_VOLUME_DOWN(){
		DispathEvent("KEYCODE_VOLUME_DOWN");
	}
	private void KEYCODE_BUTTON_SELECT(){
		DispathEvent("KEYCODE_BUTTON_SELECT");
	}
	private void KEYCODE_BUTTON_START(){
		DispathEvent("KEYCODE_BUTTON_START");
	}
	private void KEYCODE_MENU(){
		DispathEvent("KEYCODE_MENU");
	}
	private void KEYCODE_HOME(){
		DispathEvent("KEYCODE_HOME");
	}
	//游戏手柄上的按钮 a、b、x、y、l1、r1、l2和r2
	private void KEYCODE_BUTTON_A(){
		DispathEvent("KEYCODE_BUTTON_A");
	}
	private void KEYCODE_BUTTON_B(){
		DispathEvent("KEYCODE_BUTTON_B");
	}
	private void KEYCODE_BUTTON_X(){
		DispathEvent("KEYCODE_BUTTON_X");
	}
	private void KEYCODE_BUTTON_Y(){
		DispathEvent("KEYCODE_BUTTON_Y");
	}
	private void KEYCODE_BUTTON_L1(){
		DispathEvent("KEYCODE_BUTTON_L1");
	}
	private void KEYCODE_BUTTON_R1(){
		DispathEvent("KEYCODE_BUTTON_R1");
	}
	private void KEYCODE_BUTTON_L2(){
		DispathEvent("KEYCODE_BUTTON_L2");
	}
	private void KEYCODE_BUTTON_R2(){
		DispathEvent("KEYCODE_BUTTON_R2");
	}
	/// <summary>
	/// The key string argument is ignored and only the fixed name "KEYCODE_OTHERKEYCODE" is
	/// forwarded; the motion handlers below likewise drop their value.
	/// </summary>
	private void KEYCODE_OTHERKEYCODE (string keyStr){
		DispathEvent("KEYCODE_OTHERKEYCODE");
	}
	private void MotionEventX(string motionX){
		DispathEvent("MotionEventX");
	}
	private void MotionEventY(string motionY){
		DispathEvent("MotionEventY");
	}
	//动作的事件代码
	private void KEYCODE_DPAD_UP_JOYSTICK(){
		DispathEvent("KEYCODE_DPAD_UP");
	}
	private void KEYCODE_DPAD_DOWN_JOYSTICK(){
		DispathEvent("KEYCODE_DPAD_DOWN");
	}
	private void KEYCODE_DPAD_LEFT_JOYSTICK(){
		DispathEvent("KEYCODE_DPAD_LEFT");
	}
	private void KEYCODE_DPAD_RIGHT_JOYSTICK(){
		DispathEvent("KEYCODE_DPAD_RIGHT");
	}
	private void KEYCODE_DPAD_CENTER_JOYSTICK(){
		DispathEvent("KEYCODE_DPAD_CENTER");
	}

	private void KEYCODE_SWITCHAURA(){
		DispathEvent("KEYCODE_SWITCHAURA");
	}
	private void KEYCODE_USERAURA(){
		DispathEvent("KEYCODE_USERAURA");
	}
	
	private void KEYCODE_FIRE1(){
		DispathEvent("KEYCODE_FIRE1");
	}
	private void KEYCODE_FIRE2(){
		DispathEvent("KEYCODE_FIRE2");
	}
	private void KEYCODE_FIRE3(){
		DispathEvent("KEYCODE_FIRE3");
	}
	private void KEYCODE_FIRE4(){
		DispathEvent("KEYCODE_FIRE4");
	}
	private void KEYCODE_SHOOT(){
		DispathEvent("KEYCODE_SHOOT");
	}
	private void KEYCODE_START(){
		DispathEvent("KEYCODE_START");
	}
	private void KEYCODE_BACK(){
		DispathEvent("KEYCODE_BACK");
	}

	#endregion
	/// <summary>
	/// testLabel and targetList must be assigned, as both are used without checks.
	/// </summary>
	private void DispathEvent (string methodName){
		testLabel.text = methodName +"____"+Time.time+inputStr;
		foreach(Transform target in targetList){
			// DontRequireReceiver makes SendMessage skip targets without a matching method instead
			// of logging an error, and a match on any component of that GameObject is invoked.
			target.SendMessage(methodName,SendMessageOptions.DontRequireReceiver);	
		}
	}
	void LateUpdate(){
		if(testLabel && testLabel.enabled){
			testLabel.enabled = false;
		}
	}
	
	
}
