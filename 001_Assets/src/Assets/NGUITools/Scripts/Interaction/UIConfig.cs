/**
 * 所有UI界面信息的配置结构体，方便查看
 */

using UnityEngine;


public enum CHATMSG_TYPE
{
    /// <summary>
    /// The order sets the integer values, 0 to 4, that Unity saves for these fields.
    /// </summary>
    NSG_YELLOW = 0,
    MSG_WHITE,
    MSG_BLUE,
    MSG_GREEN,
    MSG_RED,
}

public enum MSG_SIZE
{
    NORMAL = 0,
    MIDDLE,
    BIG,
}

public enum MSG_TYPE
{
    NOALPHA = 0,
    NORMAL,
}

public enum TYPE_SHOP
{
    ALL = 0,
    AURA,
    CJ,
    MESH,
    WEAPON,
}


public enum SUI
{
    /// <summary>
    /// Unity stores enum fields as integers, so inserting a value here shifts every later screen
    /// that is already saved in a scene or prefab.
    /// </summary>
    LOADING = 0,        //进入游戏的读取界面
    MAINUI,             //游戏主菜单界面
    MAINUIFPS,         //游戏内主菜单界面(正常只在调试下才显示，有系统留给游戏按钮）
    SHOP,              //商城按钮
    FPSHOP,            //游戏内购买界面
    GARAGE,            //库存界面
    OPTION,            //设置
    MAP,               //进入的地图子菜单
    SUBMENU,           //子菜单
    EXIT               //退出

}

public enum VIEW_MODE
{
    VIEW_NORMAL,            //正常         
    VIEW_TELEVIEW,          //2万里镜界面                                       
    VIEW_TURRETVIEW,        //炮台界面
}

public enum COLOR
{
    WHITE = 0,
    GREEN,
    RED
}

public enum PlayerTeam
{
    Enemy,
    Friend,
    Self

}

namespace garvoTia.PreDefine
{
    public enum ENEMY_TYPE
    {
        /// <summary>
        /// Zero-based, so ENEMY_9 is 8.
        /// </summary>
        ENEMY_1 = 0,
        ENEMY_2,
        ENEMY_3,
        ENEMY_4,
        ENEMY_5,
        ENEMY_6,
        ENEMY_7,
        ENEMY_8,
        ENEMY_9,
    }
}

public enum BulletType
{
    Bullet,
    BigBullet,
    ShootGunBullet
}



namespace AnimationOrTween
{
    /// <summary>
    /// Type of animation to activate on clicks.
    /// </summary>

    public enum Trigger
    {
        /// <summary>
        /// Play the animation forward when when the OnClick event is received.
        /// </summary>

        OnClick,

        /// <summary>
        /// Play the animation in forward when the mouse hovers over the collider.
        /// </summary>

        OnHover,

        /// <summary>
        /// Play the animation in forward when when the mouse button is pressed down over the collider.
        /// </summary>

        OnPress,

        /// <summary>
        /// Play the animation forward during OnHover event, reverse when not hovering.
        /// </summary>

        OnHoverTrue,

        /// <summary>
        /// Play the animation forward during OnHover event, reverse when not hovering.
        /// </summary>

        OnHoverFalse,

        /// <summary>
        /// Play the animation forward during OnPress event, reverse when releasing the mouse button.
        /// </summary>

        OnPressTrue,

        /// <summary>
        /// Play the animation forward during OnPress event, reverse when releasing the mouse button.
        /// </summary>

        OnPressFalse,

        /// <summary>
        /// Play the animation forward during OnActivate(true) event, reverse during OnActivate(false).
        /// </summary>

        OnActivate,

        /// <summary>
        /// Play the animation forward during OnActivate(true) event.
        /// </summary>

        OnActivateTrue,

        /// <summary>
        /// Play the animation forward during OnActivate(false) event.
        /// </summary>

        OnActivateFalse,

        /// <summary>
        /// Play the animation forward when double-clicked.
        /// </summary>

        OnDoubleClick,

        /// <summary>
        /// Play the animation in forward when the object is selected, reverse when the selection is gone.
        /// </summary>

        OnSelect,

        /// <summary>
        /// Play the animation forward during OnSelect event, reverse when not selected.
        /// </summary>

        OnSelectTrue,

        /// <summary>
        /// Play the animation forward during OnSelect event, reverse when not selected.
        /// </summary>

        OnSelectFalse
    }

    /// <summary>
    /// Direction the tweening should play.
    /// </summary>

    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1
    }

    /// <summary>
    /// Disable condition options.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// The numbers match Direction, so Reverse and DisableAfterReverse are both -1 and Forward
        /// and DisableAfterForward are both 1.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1
    }

    /// <summary>
    /// Enable condition options.
    /// </summary>

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }
}

/// <summary>
/// Center the NGUI Toolbar.
/// </summary>

public enum GUIAlign
{
    Center,
    Left,
    Right,
    Top,
    Bottom,
    LeftTop,
    LeftBottom,
    RightTop,
    RightBottom,
}

public enum MessageTypeForGame
{
    Normal,
    System,
    Chat,
}

/// <summary>
/// Kept as an integer when saved, like the other enums.
/// </summary>
[System.Serializable]
public enum EFFECT_TYPE
{
    BLOOD_NORMAL,
}

namespace NetCode
{
    /// <summary>
    /// 发送命令
    /// </summary>
    public enum CMD_SEND
    {
        /// <summary>
        /// Codes the client sends; the numbers must match the server, so values can be added but
        /// never changed or reordered.
        /// </summary>
        USER_LOGIN                      = 0x201,
        USER_LOGOUT                     = 0x202,
        USER_FIND_PWD                   = 0x204,
        USER_GET_PLAYER                 = 0x205,
        USER_SET_PLY_NAME               = 0x206,
        USER_UPD_PLY_ITEM               = 0x207,
        USER_QUERY_ITEM_PROP            = 0x208,
        USER_UPD_PLY_EQP                = 0x209,
        USER_REQUEST_MALL_ITEMS         = 0x20a,
        USER_BUY_ITEM                   = 0x20b,
        USER_SET_PLAYER                 = 0x20c,
        USER_DEL_ITEM                   = 0x20d,

        /// <summary>
        /// The master codes run in steps of one from 0x1001; inserting a name without an explicit
        /// value would shift every code after it.
        /// </summary>
        USER_MASTER_BASE                = 0x1000,
        USER_HEART_BEAT                 = 0x1001,
        /// <summary>
        /// Several names share one value, so a switch cannot list both aliases as cases, and
        /// ToString on such a value may return either name.
        /// </summary>
        USER_CHECK_DATA                 = USER_HEART_BEAT,
        USER_REGISTER                   = 0x1002,
        USER_MASTER_REGISTER            = USER_REGISTER,
        USER_MASTER_LOGIN               = 0x1003,
        CMD_USER                        = USER_MASTER_LOGIN,
        USER_MASTER_LOGOUT              = 0x1004,
        USER_MASTER_PAUSED              = 0x1005,
        USER_PAUSED                     = USER_MASTER_PAUSED,
        USER_MASTER_JOIN_ROOM           = 0x1006,
        USER_JOIN_ROOM                  = USER_MASTER_JOIN_ROOM,
        USER_MASTER_QUICK_JOIN_ROOM     = 0x1007,
        USER_JOIN_RANDOM_ROOM           = USER_MASTER_QUICK_JOIN_ROOM,
        USER_MASTER_JOIN_RNDM_ROOM      = USER_MASTER_QUICK_JOIN_ROOM,
        USER_EXIT_ROOM                  = 0x1008,
        USER_ENTER_SCENE                = 0x1009,
        USER_MOVE_START                 = 0x100a,
        USER_MOVE_END                   = 0x100b,
        USER_AIM_ROT                    = 0x100c,
        USER_ONE_SHOOT                  = 0x100d,
        USER_BOMB_EXPLODE               = 0x100e,
        USER_PLY_RESPAWN                = 0x100f,
        USER_USE_BONUSBOX               = 0x1010,
        USER_COLLIDE_LANDMINE           = 0x1011,
        USER_EQUIP_ITEM                 = 0x1012,
        USER_CHANGE_AVATAR              = 0x1013,
        USER_USE_ACTBAR                 = 0x1014,
        USER_USE_LANDMINE               = 0x1015,
        USER_REQ_SVR_INFO               = 0x1016,
        USER_SVR_DATA                   = USER_REQ_SVR_INFO,
        USER_REQ_ROOM_LIST              = 0x1017,
        USER_ROOM_LIST                  = USER_REQ_ROOM_LIST,
        USER_REQ_MY_ITEMS               = 0x1018,
        USER_MY_ITEMS                   = USER_REQ_MY_ITEMS,
        USER_REQ_SHOP                   = 0x1019,
        USER_SHOP                       = USER_REQ_SHOP,
        USER_REQ_SHOP_BUY               = 0x101a,
        USER_SHOP_BUY                   = USER_REQ_SHOP_BUY,
        USER_ABANDON_ITEMS              = 0x101b,
        USER_REQ_IPHONE_STORE           = 0x101c,
        USER_ISTORE                     = USER_REQ_IPHONE_STORE,
        USER_REQ_FIND_PASS              = 0x101d,
        USER_FINDPASS                   = USER_REQ_FIND_PASS,
        USER_ISTORE_BUY_OK              = 0x101e,
        USER_REQ_TOP10                  = 0x101f,
        USER_REQUEST_TOP10              = USER_REQ_TOP10,
        USER_RANK_PROMO                 = 0x1020,
        USER_PROMOTION_RANK             = USER_RANK_PROMO,
        USER_CHAT_MSG                   = 0x1021,

        USER_MASTER_AUTH                = 0x1022,
        USER_VERSION_AUTHENTICA         = USER_MASTER_AUTH,
        USER_MASTER_RELAY               = 0x1023,
        USER_MASTER_CREATE_ROOM         = 0x1024,
        USER_MASTER_EXIT_ROOM           = 0x1025,
        USER_MASTER_KICK_ROOM_PLY       = 0x1026,
        USER_MASTER_ROOM_STAT_CHANGE    = 0x1027,
        USER_MASTER_DESTROY_ROOM        = 0x1028,
        USER_MASTER_REQ_ROOM_LIST       = 0x1029,
        USER_BUY_RELIVE                 = 0x102a,
    };


    /// <summary>
    /// 接受命令
    /// </summary>
    public enum CMD_RECV
    {
        //--------- 登陆和账号服务器操作 --------
        USER_LOGIN                  = 0x401,
        USER_LOGOUT                 = 0x402,
        USER_REGISTER               = 0x403,
        USER_FIND_PWD               = 0x404,
        USER_UPD_PLAYER             = 0x405,
        USER_QUERY_ITEM_PROP        = 0x406,
        USER_REQUEST_MALL_ITEMS     = 0x407,
        USER_BUY_ITEM               = 0x408,
        USER_CONFIG                 = 0x409,
        USER_KICK                   = 0x40a,
        USER_RECHARGE               = 0x40b,

        //-------- master服务器 ------------------
        USER_MASTER_BASE            = 0x1200,        
        USER_HEART_BEAT             = 0x1201,
        USER_MASTER_LOGIN           = 0x1202,
        USER_MASTER_LOGOUT          = 0x1203,
        USER_MASTER_JOIN_ROOM       = 0x1204, 
        USER_EXIT_ROOM              = 0x1205,
        USER_ENTER_SCENE            = 0x1206,
        USER_CHANGE_AVATAR          = 0x1207,
        USER_MOVE_START             = 0x1208,
        USER_MOVE_END               = 0x1209,
        USER_AIM_ROT                = 0x120a,
        USER_ONE_SHOOT              = 0x120b,
        USER_BOMB_EXPLODE           = 0x120c,
        USER_PLY_DATA               = 0x120d,
        USER_PLY_DEATH              = 0x120e,
        USER_PLY_RESPAWN            = 0x120f,
        USER_ROUND_START            = 0x1210,
        USER_ROUND_OVER             = 0x1211,
        USER_SVR_INFO               = 0x1212,
        USER_SVR_DATA               = 0x1213,
        USER_ROOM_LIST              = 0x1214,
        USER_MY_ITEMS               = 0x1215,
        USER_REWARD                 = 0x1216,
        USER_BUY_RELIVE             = 0x1217,
        USER_SHOP                   = 0x1218,
        USER_SHOP_BUY               = 0x1219,
        USER_ABANDON_ITEMS          = 0x121a,
        USER_IPHONE_STORE           = 0x121b,
        USER_FINDPASS               = 0x121c,
        USER_ISTORE_BUY_RESULT      = 0x121d,
        USER_TOP10                  = 0x121e,
        USER_PROMO_RANK             = 0x121f,
        USER_CHAT_MSG               = 0x1220,

        GAME_CREATE_BBOX            = 0x1221,
        GAME_REMOVE_BBOX            = 0x1222,
        GAME_CREATE_LMINE           = 0x1223,
        GAME_REMOVE_LMINE           = 0x1224,
        GAME_ADD_AURA               = 0x1225,
        GAME_DEL_AURA               = 0x1226,
        GAME_DROP                   = 0x1227,
        GAME_NEED_BALANCE           = 0x1228,
        GAME_BALANCE                = 0x1229,
        GAME_BOOM_EXPLODE           = 0x122a,
        GAME_USED_ACTBAR            = 0x122b,
        GAME_SYS_MSG                = 0x122c,
        
        USER_MASTER_RELAY               = 0x122d,
        USER_MASTER_UPD_ROOM_LIST       = 0x122e,
        USER_MASTER_CREATE_ROOM         = 0x122f,
        USER_MASTER_EXIT_ROOM           = 0x1230,
        USER_MASTER_KICK_ROOM_PLY       = 0x1231,
        USER_MASTER_DESTROY_ROOM        = 0x1232,
        USER_MASTER_HOST_CHANGE         = 0x1233,
        USER_MASTER_ROOM_STAT_CHANGE    = 0x1234,
        USER_MASTER_SYSTEM_NOTIFY       = 0x1235,        
    };

    /// <summary>
    /// 转发命令
    /// </summary>
    public enum CMD_RELAY
    {
        /// <summary>
        /// Relay sub-commands stay within one byte, 0x01 to 0x22.
        /// </summary>
        RELAY_ROOM_PLY_INFO         = 0x01,
        RELAY_ROOM_HOST_INFO        = 0x02,
        RELAY_ROOM_NEW_FACTION      = 0x03,
        RELAY_ROOM_NEW_STATUS       = 0x04,
        RELAY_ROOM_NEW_MAPID        = 0x05,
        RELAY_GAME_NEW_PLAYER       = 0x06,        
        RELAY_GAME_MOVE_UPDATE      = 0x07,
        RELAY_GAME_MOVE_STOP        = 0x08,
        RELAY_GAME_JUMP_START       = 0x09,
        RELAY_GAME_JUMP_END         = 0x0a,
        RELAY_GAME_TELEPORT         = 0x0b,
        RELAY_GAME_THROW_BOMB       = 0x0c,
        RELAY_GAME_BOMB_STATE       = 0x0d,
        RELAY_GAME_MAKE_DMG         = 0x0e,
        RELAY_GAME_CHANGE_WPN       = 0x0f,
        RELAY_GAME_START_FIRE       = 0x10,
        RELAY_GAME_STOP_FIRE        = 0x11,
        RELAY_GAME_PLAYER_HURT      = 0x12,
        RELAY_GAME_PLAYER_RESPAWN   = 0x13,
        RELAY_GAME_DROP_WEAPON      = 0x14,
        RELAY_GAME_PICK_WEAPON      = 0x15,
        RELAY_GAME_RELOAD_START     = 0x16,
        RELAY_ASSAULT_START         = 0x17,
        RELAY_HIT_BACK              = 0x18,
        RELAY_GAME_PLAY_FIRE_AUDIO  = 0x19,
        RELAY_GAME_RUN_START        = 0x1a,
        RELAY_GAME_RUN_STOP         = 0x1b,
        RELAY_GAME_GROUNDED         = 0x1c,
        RELAY_GAME_FIX_POS          = 0x1d,
        RELAY_GAME_FIRE             = 0x1e,
        RELAY_GAME_EXPLOSION        = 0x1f,
        RELAY_GAME_PLY_DEAD         = 0x20,
        RELAY_GAME_PLY_RESPAWN      = 0x21,
        RELAY_GAME_PLY_JOINED       = 0x22,
    };

    /// <summary>
    /// 返回错误码
    /// </summary>
    public enum CMD_ERR
    {
        /// <summary>
        /// OK, NONE and ERR_OK are all zero. The codes have gaps, for example 1 and 3 to 5 are
        /// absent, so an unlisted server code still casts to this type but Enum.IsDefined is false
        /// for it.
        /// </summary>
        OK                  = 0,            //正常
        NONE                = OK,
        ERR_OK              = OK,
        VERSION_WRONG       = 2,            //版本错误
        ACCT_WRONG          = 6,            //账户错误
        ACCT_LOGINED        = 7,            //账户登陆
        ACCT_NAME_USED      = 8,            //账户名已用
        ACCT_EMAIL_USED     = 9,            //账户email已用
        WRONG_PASSWORD      = 10,           //密码不匹配
        ACCT_NO_REGIST      = 11,           //账户未注册
        ACCT_SHOPITEM_TMPL  = 12,           //商店条目模板错误
        ACCT_ITEM_TMPL      = 13,           //物品模板错误
        MONEY_LEAK          = 14,           //余额不足
        GOLD_LEAK           = 15,           //游戏币不足
        BAG_FULL            = 16,           //背包已满
        ITEM_STACK_FULL     = 17,           //单个物品堆叠满
        DATA_NO_FOUND       = 18,           //数据或记录未找到
        SVR_FULL_PLY        = 19,           //服务器满员
        ROOM_FULL           = 20,           //房间允人满员
        NO_FIND_ROOM        = 21,           //未找到房间
    };

    /// <summary>
    /// player state: an int8 of the join-room reply (NetTester)
    /// </summary>
    public enum CMD_PLAYER_STATE
    {
    };
}
