/*
 * Base class for the UI panel controllers: it lazily finds and caches the game server, the UI
 * camera and the main camera, and gives each panel Init, Show, Hide and Reset plus the
 * onBtnClicked callback its buttons report through. Unity's Awake runs Init, so each subclass's
 * wiring happens once when the object wakes.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{

    public enum KEYCODE
    {
        KEYCODE_START,
        KEYCODE_BUTTON_A,
        KEYCODE_BUTTON_B,
        KEYCODE_BUTTON_X,
        KEYCODE_BUTTON_Y,
        KEYCODE_BUTTON_L1,
        KEYCODE_BUTTON_R1,
        KEYCODE_BACK,
        KEYCODE_CENTER,
        KEYCODE_UP,
        KEYCODE_DOWN,
        KEYCODE_LEFT,
        KEYCODE_RIGHT,

    };
    
    protected  GameServer gameServer;
    public OnBtnClickd onBtnClicked;
    /// <summary>
    /// Static, so one cached UI camera is shared by every controller.
    /// </summary>
    protected static Camera uicamera;
    private static Camera mainCamera;
    protected Transform root;

    protected int version = 5;
    protected string url = string.Empty;
    protected float timeSpan = 0.3f; 

    /// <summary>
    /// Stays null when no object named GameServer exists, and the lookup is tried again on the next
    /// access.
    /// </summary>
    protected GameServer _GameServer
    {
        get
        {
            if (null == gameServer)
            {
                GameObject go = GameObject.Find("GameServer");
                if (null != go)
                {
                    gameServer = go.GetComponent<GameServer>();
                }
            }
            return gameServer;
        }
    }

    protected static Camera _UICamera
    {
        get
        {
            if (null == uicamera)
            {
                uicamera = GameObject.FindWithTag("UICamera").GetComponent<UICamera>().camera;
            }
            return uicamera;
        }
    }

    protected static Camera _MainCamera
    {
        get
        {
            if (null == mainCamera)
            {
                mainCamera = Camera.main;
            }
            return mainCamera;
        }
    }

    protected virtual Transform _ROOT
    {
        get
        {
            return root;
        }
    }

    // Use this for initialization
    void Awake()
    {
        Init();
    }

    /// <summary>
    /// The base versions only switch the component on and off; subclasses that override without
    /// calling base leave the enabled flag alone.
    /// </summary>
    public virtual void Init()
    {
        this.enabled = false;
    }

    public virtual void Show()
    {
        this.enabled = true;
    }

    public virtual void Hide()
    {
        this.enabled = false;
    }

    public virtual void Reset()
    {

    }

    /// <summary>
    /// Sets x to orgWidth, lets MakePixelPerfect set the sprite's native scale, then keeps that
    /// aspect: a native 40 by 20 gives a ratio of 0.5, so orgWidth 100 ends as 100 by 50, with z
    /// kept from before.
    /// </summary>
    protected void ResetLocalScale(UISprite sp, float orgWidth)
    {
        Vector3 scale = sp.cachedTransform.localScale;
        scale.x = orgWidth;
        sp.MakePixelPerfect();
        float rat = sp.cachedTransform.localScale.y / sp.cachedTransform.localScale.x;
        scale.y = scale.x * rat;
        sp.cachedTransform.localScale = scale;
    }

    public delegate void OnBtnClickd(string message, object obj = null);
}
