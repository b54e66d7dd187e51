/*
 * Holds the sub-menu screen and the listener that routes its messages. SSubMenuController swaps
 * each button's background sprite on hover and press, and sends a message string through
 * onBtnClicked when a button is pressed down. In Start, SSubMenuListener assigns its own dispatch
 * method to that delegate on both the sub-menu and SOptionController, loads saved settings into
 * SOptionController's fields and sets the global volume. The dispatcher switches screens, saves
 * settings when the settings panel closes, loads the garage scene or quits. Start needs both
 * controllers' static i fields to be set beforehand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

	public class SSubMenuController:Controller
	{
		public static SSubMenuController i=null;
		protected override Transform _ROOT
		{
			get
			{
				if(null == root){
					root = _UICamera.transform.Find("Anchor/Panel/UI_SUBMENU");
				}
				return root;
			}
		}
		void UpdateData()
		{
		}
			public override void Show()
			{
				_ROOT.gameObject.SetActive(true);
			}
			public override void Hide()
			{
				_ROOT.gameObject.SetActive(false);
			}
			public override void Init()
			{
                i=this;
                // Each button gets a hover and a press handler; the sprite base names are subbtn1
                // for battle, subbtn3 for setting and subbtn2 for exit.
                UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BUTTONS/BTN_BATTLE").gameObject).onHover = ON_BTN_BATTLE_STATUS_HOVER_SUBMENU_MAINMENU_HANDLER;
                UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BUTTONS/BTN_BATTLE").gameObject).onPress = ON_BTN_BATTLE_STATUS_PRESS_SUBMENU_MAINMENU_HANDLER;
                UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BUTTONS/BTN_SETTING").gameObject).onHover = ON_BTN_SETTING_STATUS_HOVER_SUBMENU_MAINMENU_HANDLER;
                UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BUTTONS/BTN_SETTING").gameObject).onPress = ON_BTN_SETTING_STATUS_PRESS_SUBMENU_MAINMENU_HANDLER;
                UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BUTTONS/BTN_EXIT").gameObject).onHover = ON_BTN_EXIT_STATUS_HOVER_SUBMENU_MAINMENU_HANDLER;
                UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BUTTONS/BTN_EXIT").gameObject).onPress = ON_BTN_EXIT_STATUS_PRESS_SUBMENU_MAINMENU_HANDLER;
			}
        void ON_BTN_BATTLE_STATUS_HOVER_SUBMENU_MAINMENU_HANDLER(GameObject _GO,bool bTrue)
		{			
				_GO.transform.Find("Background").GetComponent<UISprite>().spriteName=bTrue?"subbtn1_hor":"subbtn1_nor";
		}
        void ON_BTN_BATTLE_STATUS_PRESS_SUBMENU_MAINMENU_HANDLER(GameObject _GO, bool bTrue)
        {
            // Pressing shows the _nor sprite, and releasing shows _hor, the same sprite the hover
            // handler uses.
            _GO.transform.Find("Background").GetComponent<UISprite>().spriteName = bTrue ? "subbtn1_nor" : "subbtn1_hor";
            // The message goes out on press down, not on release, so the action starts before the
            // button is let go.
            if(bTrue)
            {
                if (null == onBtnClicked)
                {
                    Debug.LogError("onBtnClicked is mull");
                    return ;
                }
				onBtnClicked("MSG_SUBMENU_BATTLE",null);
			}
        }

		void ON_BTN_SETTING_STATUS_HOVER_SUBMENU_MAINMENU_HANDLER(GameObject _GO,bool bTrue)
		{
			_GO.transform.Find("Background").GetComponent<UISprite>().spriteName=bTrue?"subbtn3_hor":"subbtn3_nor";
		}
		void ON_BTN_SETTING_STATUS_PRESS_SUBMENU_MAINMENU_HANDLER(GameObject _GO,bool bTrue)
		{
			_GO.transform.Find("Background").GetComponent<UISprite>().spriteName=bTrue?"subbtn3_nor":"subbtn3_hor";
            if (bTrue)
            {
                if(null == onBtnClicked)
                {
                    Debug.LogError("onBtnClicked is mull");
                    return ;
                }
                onBtnClicked("MSG_SUBMENU_SETTING",null);
            }
		}
		void ON_BTN_EXIT_STATUS_HOVER_SUBMENU_MAINMENU_HANDLER(GameObject _GO,bool bTrue)
		{
			_GO.transform.Find("Background").GetComponent<UISprite>().spriteName=bTrue?"subbtn2_hor":"subbtn2_nor";
		}
 		void ON_BTN_EXIT_STATUS_PRESS_SUBMENU_MAINMENU_HANDLER(GameObject _GO,bool bTrue)
		{
			_GO.transform.Find("Background").GetComponent<UISprite>().spriteName=bTrue?"subbtn2_nor":"subbtn2_hor";
            if (bTrue)
            {
                if(null == onBtnClicked)
                {
                    Debug.LogError("onBtnClicked is mull");
                    return ;
                }
                onBtnClicked("MSG_SUBMENU_EXIT",null);
            }
		}
	}

	public class SSubMenuListener:Controller
	{
		void Start()
		{
			Debug.LogError("SSubMenuListener_________________________________________TEST");
            // Inside this class onBtnClicked names the private method below, which hides the
            // inherited member, so both controllers now send their messages to this dispatcher.
            SSubMenuController.i.onBtnClicked = onBtnClicked;
            SOptionController.i.onBtnClicked = onBtnClicked;
            InitMusic();
        }

        /// <summary>
        /// Without a game server nothing is read and the option fields keep their defaults;
        /// otherwise the config is read, copied into SOptionController, and its music volume
        /// becomes the global volume.
        /// </summary>
        private void InitMusic()
        {
            if (null == _GameServer)
            {
                return;
            }
            ConfigParser cp = _GameServer.cfg;
            cp.read();

            // When isTno is 1, both volumes are forced from IsMusicEnabled(): 1.0 if true, 0.0 if
            // false. The config is copied into the options and then written back with those
            // volumes.
            if (1 != SDKController.isTno)
            {
                SOptionController.i.bOpenMusic = cp.bOpenMusic;
                SOptionController.i.bOpenSound = cp.bOpenSound;
                SOptionController.i.bshowPlayerName = cp.teamName;
                SOptionController.i.musicvolumn = cp.musicVolume;
                SOptionController.i.soundvolumn = cp.soundVolume;
                SOptionController.i.lodfactor = cp.lodfactor;
            }
            else
            {
                bool isMusicOpen = CmBillingAndroid.Instance.IsMusicEnabled();
                cp.musicVolume = isMusicOpen ? 1.0f : 0.0f;
                cp.soundVolume = isMusicOpen ? 1.0f : 0.0f;

                SOptionController.i.bOpenMusic = cp.bOpenMusic;
                SOptionController.i.bOpenSound = cp.bOpenSound;
                SOptionController.i.bshowPlayerName = cp.teamName;
                SOptionController.i.musicvolumn = cp.musicVolume;
                SOptionController.i.soundvolumn = cp.soundVolume;
                SOptionController.i.lodfactor = cp.lodfactor;

                cp.write();
            }
            AudioListener.volume = cp.musicVolume;
        }

        /// <summary>
        /// The reverse of InitMusic: copies the option fields into the config and writes it;
        /// without a game server nothing is saved.
        /// </summary>
        void SaveCFG()
        {
            if (null == _GameServer)
            {
                return;
            }
            ConfigParser cp = _GameServer.cfg;
            cp.bOpenMusic = SOptionController.i.bOpenMusic;
            cp.bOpenSound = SOptionController.i.bOpenSound;
            cp.teamName = SOptionController.i.bshowPlayerName;
            cp.musicVolume = SOptionController.i.musicvolumn;
            cp.soundVolume = SOptionController.i.soundvolumn;
            cp.lodfactor = SOptionController.i.lodfactor;

            cp.write();
        }

		private void onBtnClicked(string message,object obj)
		{
			// The key is the message up to its last underscore, so "MSG_SUBMENU_BATTLE" gives
			// "MSG_SUBMENU". A message with no underscore makes LastIndexOf return -1 and
			// Substring throw.
			string key=message.Substring(0,message.LastIndexOf('_'));
			switch(key)
			{
				case "MSG_SETTING":
					if("MSG_SETTING_CLOSE" == message)
					{
                        // Closing the settings panel is where changed options are written, before
                        // the sub-menu is shown again.
                        SaveCFG();
						ShowUI(SUI.SUBMENU);
					}
				break;
				case "MSG_SUBMENU":
					if("MSG_SUBMENU_BATTLE" == message)
					{
                        // Loads the scene named "Garage_Single" through LoadSceneMgr without
                        // hiding the menus here.
                        LoadSceneMgr.LoadScene("Garage_Single");
					}
					else if("MSG_SUBMENU_SETTING" == message)
					{
						ShowUI(SUI.OPTION);
					}
					else if("MSG_SUBMENU_EXIT" == message)
					{
						QuidApplication();
					}
				break;
				default:
				break;
			}
		}
		private void HideAllUI()
		{
			SOptionController.i.Hide();
			SSubMenuController.i.Hide();
		}
		/// <summary>
		/// Hides both panels first so at most one is visible; an SUI value other than OPTION or
		/// SUBMENU leaves both hidden.
		/// </summary>
		private void ShowUI(SUI sui)
		{
			HideAllUI();
			
			if(sui == SUI.OPTION){
				SOptionController.i.Show();
			}
            else if (sui == SUI.SUBMENU)
            {
                SSubMenuController.i.Show();
            }
		}
		private void QuidApplication()
		{
			// Application.Quit does nothing while running inside the Unity editor.
			Application.Quit();
		}
}
