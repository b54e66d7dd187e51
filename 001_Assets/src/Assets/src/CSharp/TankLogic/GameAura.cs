/*
 * Holds one timed buff or debuff with its type, remaining seconds and caster. update counts the
 * time down and calls callback when it runs out.
 */
using System;
using UnityEngine;

public class GameAura
{
    //buff类型：buff效果一致，根据组合区分
public enum Type
    {
        Empty       = 0,
        Restore     = 1,// 1正常回血，2有伤害时缓慢回血
        Powerful    = 2,// 1子弹直线 2跳弹
        Invincible  = 3,//无敌
        SpeedUp     = 8,
        Shotx3      = 11,
        Stealth     = 12,
        Max
    } ;
    public      Type    type;	
    public      float   remain;
    public      bool    debuffer;
    public      Transform  caster;
    protected   float   mTimer;

    public delegate void callbackOnDead(GameAura buff);
    public callbackOnDead callback;

    public GameAura()
    {
        type = Type.Empty;
        remain = 0.0f;
        debuffer = false;
        caster = null;
        callback = null;
        mTimer = 0.0f;
    }

    public void update() 
    {
		// Once remain drops to zero or below, later updates return here, so callback runs once.
		// Example: remain 0.05 with deltaTime 0.1 becomes -0.05 and fires the callback.
		if(remain <= 0.0f || type == Type.Empty)
		{
			return;
		}
		remain -= Time.deltaTime;
		if(remain <= 0)
		{
			if(callback != null)
                callback(this);
			return;
		}
    }
}
