/*
 * Runs the settings panel: it copies the music, sound, name-display, graphics-detail and volume
 * fields into the checkbox and slider widgets under UI_SETTING, and writes widget changes back
 * into those fields. Init must run before Show, because Init sets the static instance and routes
 * each widget's events to this GameObject by method name. Show fills the widgets from the stored
 * values before it makes the panel visible. The two slider handlers apply their value right away
 * to LodChecker.factor and AudioListener.volume, while the checkbox handlers only store the flag.
 */
using UnityEngine;

public class SOptionController : Controller
{	
	public bool bshowPlayerName = false;
	public bool bOpenMusic;
	public bool bOpenSound;
    public float musicvolumn;
    public float soundvolumn;
    public float lodfactor = 1.0f;
    public static SOptionController i = null;
    /// <summary>
    /// Looks up the panel root by path under the UI camera on first access and caches it in the
    /// inherited root field; a null result is looked up again on the next access.
    /// </summary>
    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = Controller._UICamera.transform.Find("Anchor/Panel/UI_SETTING");
            }
            return root;
        }
    }

    /// <summary>
    /// Pushes stored values into the widgets. The one volume slider shows musicvolumn, and no
    /// widget here shows soundvolumn.
    /// </summary>
    private void UpdateData()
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
        // The widgets are filled before the panel is activated, so they already show the current
        // values when it appears.
        UpdateData();
        _ROOT.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        base.Hide();
        _ROOT.gameObject.SetActive(false);
    }

    public override void Init()
    {
        base.Init();
        i = this;
        UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BTN_CLOSE").gameObject).onClick = ON_BTN_CLOSE_CLICKED_SETTINGUI_MAINMENU_HANDLER;

        // Each functionName string must match a handler method name below exactly, because the
        // widget finds its callback by this string rather than by a typed reference.
        _ROOT.Find("_OFFSET/CHECKBOX_MUSIC").GetComponent<UICheckbox>().eventReceiver = this.gameObject;
        _ROOT.Find("_OFFSET/CHECKBOX_MUSIC").GetComponent<UICheckbox>().functionName = "ON_CHECKBOX_MUSIC_CLICKED_SETTINGUI_MAINMENU_HANDLER";
        _ROOT.Find("_OFFSET/CHECKBOX_SOUND").GetComponent<UICheckbox>().eventReceiver = this.gameObject;
        _ROOT.Find("_OFFSET/CHECKBOX_SOUND").GetComponent<UICheckbox>().functionName = "ON_CHECKBOX_SOUND_CLICKED_SETTINGUI_MAINMENU_HANDLER";
        _ROOT.Find("_OFFSET/CHECKBOX_SHOWNAME").GetComponent<UICheckbox>().eventReceiver = this.gameObject;
        _ROOT.Find("_OFFSET/CHECKBOX_SHOWNAME").GetComponent<UICheckbox>().functionName = "ON_CHECKBOX_SHOWNAME_CLICKED_SETTINGUI_MAINMENU_HANDLER";
        _ROOT.Find("_OFFSET/SLIDER_GRAPHIC").GetComponent<UISlider>().eventReceiver = this.gameObject;
        _ROOT.Find("_OFFSET/SLIDER_GRAPHIC").GetComponent<UISlider>().functionName = "ON_SLIDER_GRAPHIC_SETTINGUI_MAINMENU_HANDLER";
        _ROOT.Find("_OFFSET/SLIDER_VOLUM").GetComponent<UISlider>().eventReceiver = this.gameObject;
        _ROOT.Find("_OFFSET/SLIDER_VOLUM").GetComponent<UISlider>().functionName = "ON_SLIDER_VOLUM_SETTINGUI_MAINMENU_HANDLER";
    }

    #region 事件 call back 处理
     /// <summary>
     /// Forwards the close request to the listener as a message key; with no listener it logs and
     /// does nothing.
     /// </summary>
     void ON_BTN_CLOSE_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_SETTING_CLOSE",null);
    }

     void ON_CHECKBOX_MUSIC_CLICKED_SETTINGUI_MAINMENU_HANDLER(bool bTrue)
     {
         bOpenMusic = bTrue;
     }
     void ON_CHECKBOX_SOUND_CLICKED_SETTINGUI_MAINMENU_HANDLER(bool bTrue)
     {
         bOpenSound = bTrue;
     }
     void ON_CHECKBOX_SHOWNAME_CLICKED_SETTINGUI_MAINMENU_HANDLER(bool bTrue)
     {
         bshowPlayerName = bTrue;
     }
     void ON_SLIDER_GRAPHIC_SETTINGUI_MAINMENU_HANDLER(float val)
     {
         lodfactor = val;
         // LodChecker.factor is updated as the slider moves, so the detail change applies while
         // the panel is still open.
         LodChecker.factor = val;
     }
     void ON_SLIDER_VOLUM_SETTINGUI_MAINMENU_HANDLER(float val)
     {
         musicvolumn = val;
         // AudioListener.volume is Unity's global master volume in the 0 to 1 range, so the slider
         // value is used directly and affects all audio, not just music.
         AudioListener.volume = musicvolumn;
     }
    
    #endregion
}
