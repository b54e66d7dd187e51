/*
 * Drives the settings panel found under the UI camera. Init binds the close button through
 * UIEventListener, and binds the checkboxes and sliders through a receiver object plus a handler
 * name string. Each handler copies its new value into a public field, and the graphics and volume
 * sliders also apply it at once to LodChecker.factor and AudioListener.volume. Show pushes the
 * fields back into the widgets, so saved settings must be loaded into these fields before Show.
 * Closing sends "MSG_SETTING_CLOSE" through onBtnClicked to whoever assigned that delegate.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionController : Controller
{
	public List<GameObject> goList=null;
	private float lastChTime=0;
	/// <summary>
	/// Creates the list on first access while goList is null, so Init can add to it without a
	/// separate setup step.
	/// </summary>
	private List<GameObject> _GOList
	{
		get
		{
			if(null==goList)
			{
				goList=new List<GameObject>();
			}
			return goList;
		}
	}

	public static OptionController i = null;
	/// <summary>
	/// Found once by path under the UI camera and cached in root; if UI_SETTING is renamed or
	/// moved, Find returns null and every later _ROOT.Find call throws.
	/// </summary>
	protected override Transform _ROOT
	{
		get
		{
			if(null == root){
				root = _UICamera.transform.Find("Anchor/Panel/UI_SETTING");
			}
			return root;
		}
	}

    public bool bshowPlayerName;
    public bool bOpenMusic;
    public bool bOpenSound;
    public float musicvolumn;
    public float soundvolumn;

    private int curSelectIndex = -1;
    private Color normalColor = Color.white;
    private Color selectedColor = Color.green;
	/// <summary>
	/// Copies the stored fields into the widgets; the volume slider shows musicvolumn, and the
	/// graphics slider shows lodfactor, whose default of 1.0 is the slider's full end.
	/// </summary>
	void UpdateData()
	{
        _ROOT.Find("_OFFSET/CHECKBOX_MUSIC").GetComponent<UICheckbox>().isChecked = bOpenMusic;
        _ROOT.Find("_OFFSET/CHECKBOX_SOUND").GetComponent<UICheckbox>().isChecked = bOpenSound;
        _ROOT.Find("_OFFSET/CHECKBOX_SHOWNAME").GetComponent<UICheckbox>().isChecked = bshowPlayerName;
		_ROOT.Find("_OFFSET/SLIDER_GRAPHIC").GetComponent<UISlider>().sliderValue = lodfactor;

        _ROOT.Find("_OFFSET/SLIDER_VOLUM").GetComponent<UISlider>().sliderValue = musicvolumn;
	}
		public override void Show()
		{
			base.Show();
			UpdateData();
            _ROOT.gameObject.SetActive(true);
		}
		public override void Hide()
		{
			base.Hide();
            _ROOT.gameObject.SetActive(false);
		}
		public override void Reset()
		{
		}
		public override void Init()
		{
			base.Init();
			i = this;			
			UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_CLOSE").gameObject).onClick=ON_BTN_CLOSE_CLICKED_SETTINGUI_MAINMENU_HANDLER;
			
            _ROOT.Find("_OFFSET/CHECKBOX_MUSIC").GetComponent<UICheckbox>().eventReceiver = this.gameObject;
			// The handler is named by a string and looked up when the event fires, so these
			// strings must match the private method names below exactly; a rename breaks the link
			// without a compile error.
			_ROOT.Find("_OFFSET/CHECKBOX_MUSIC").GetComponent<UICheckbox>().functionName = "ON_CHECKBOX_MUSIC_CLICKED_SETTINGUI_MAINMENU_HANDLER";
            _ROOT.Find("_OFFSET/CHECKBOX_SOUND").GetComponent<UICheckbox>().eventReceiver = this.gameObject;
            _ROOT.Find("_OFFSET/CHECKBOX_SOUND").GetComponent<UICheckbox>().functionName = "ON_CHECKBOX_SOUND_CLICKED_SETTINGUI_MAINMENU_HANDLER";
            _ROOT.Find("_OFFSET/CHECKBOX_SHOWNAME").GetComponent<UICheckbox>().eventReceiver = this.gameObject;
            _ROOT.Find("_OFFSET/CHECKBOX_SHOWNAME").GetComponent<UICheckbox>().functionName = "ON_CHECKBOX_SHOWNAME_CLICKED_SETTINGUI_MAINMENU_HANDLER";
			
			_ROOT.Find("_OFFSET/SLIDER_GRAPHIC").GetComponent<UISlider>().eventReceiver = this.gameObject;
			_ROOT.Find("_OFFSET/SLIDER_GRAPHIC").GetComponent<UISlider>().functionName = "ON_SLIDER_GRAPHIC_SETTINGUI_MAINMENU_HANDLER";

            _ROOT.Find("_OFFSET/SLIDER_VOLUM").GetComponent<UISlider>().eventReceiver = this.gameObject;
            _ROOT.Find("_OFFSET/SLIDER_VOLUM").GetComponent<UISlider>().functionName = "ON_SLIDER_VOLUM_SETTINGUI_MAINMENU_HANDLER";

			_GOList.Add(_ROOT.Find("_OFFSET/BTN_CLOSE").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/CHECKBOX_MUSIC").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/CHECKBOX_SOUND").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/SLIDER_VOLUM").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/SLIDER_GRAPHIC").gameObject);

		}

		/// <summary>
		/// Does not hide the panel or save anything itself; that is left to the onBtnClicked
		/// receiver, and with no receiver it only logs an error.
		/// </summary>
		private void ON_BTN_CLOSE_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO)
		{
            if (null == onBtnClicked)
            {
                Debug.LogError("onBtnClicked is mull");
                return;
            }

            onBtnClicked("MSG_SETTING_CLOSE", null);
		}
        private void ON_CHECKBOX_MUSIC_CLICKED_SETTINGUI_MAINMENU_HANDLER(bool bTrue)
		{
			bOpenMusic=bTrue;
		}
        private void ON_CHECKBOX_SOUND_CLICKED_SETTINGUI_MAINMENU_HANDLER(bool bTrue)
		{	
			bOpenSound=bTrue;
		}

        private void ON_CHECKBOX_SHOWNAME_CLICKED_SETTINGUI_MAINMENU_HANDLER(bool bTrue)
        {
            bshowPlayerName = bTrue;
        }

        #region graphic settings
        public float lodfactor = 1.0f;
        private void ON_SLIDER_GRAPHIC_SETTINGUI_MAINMENU_HANDLER(float sliderValue)
		{
            lodfactor = sliderValue;
            // Applies the new level of detail at once through the static LodChecker.factor, not
            // only when settings are saved.
            LodChecker.factor = sliderValue;
		}
        #endregion

        private void ON_SLIDER_VOLUM_SETTINGUI_MAINMENU_HANDLER(float sliderValue)
        {
            musicvolumn = sliderValue;
            // AudioListener.volume is Unity's global volume, so this slider scales all audio,
            // although only musicvolumn stores the value.
            AudioListener.volume = musicvolumn;
        }
}
