/*
 * Aims a tank's turret and gun and fires shells from a pool of three missile objects. Start builds
 * the pool and calls refreshTransform, which caches the turret and gun transforms. Most other
 * methods use those cached transforms, so refreshTransform must run before any aiming or firing.
 * Update eases the turret toward a separate rotation target and advances the cooldown timer. The
 * firing entry points check the cooldown and the free missiles, then fire launches a shell, plays
 * a recoil and, for multi-shot types, schedules shootContinued until shootCounter runs out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("TankLogic/FireCtrl")]    
public class FireCtrl : BaseMono
{
    public int                      numOneShoot = 1;
    public Missile                  missileObj;
    public float                    fireCDTime          ;
    public float                    aimCostTime         ;
    protected Transform             firespoint1         ;
    protected Transform             firespoint2         ;
    protected Transform             mTankBody           ;
    protected Transform             mAimTransform       ;
    protected Transform             turretRotTr         ;
    protected Transform             mGunTransform       ;
    protected Vector3               mGunPos             ;
    protected Missile[]             mMissiles           ;
    protected bool                  mFiring             ;
    protected bool                  mCDing              ;
    protected float                 mFireTimer          ;
    protected float                 mFireAngle          ;
    /// <summary>
    /// Starts far above the 0.1 s threshold, so the first aim adjustment is broadcast at once
    /// instead of after a wait.
    /// </summary>
    protected float                 mRPCTimer           = 1000.0f;
    protected Missile.Type          mMissileType        ;
    private static ParticleEmitter  bombEmitter         ;
    private Transform               _NT_                ;

    /// <summary>
    /// Lazy lookup under mGunTransform, which refreshTransform sets.
    /// </summary>
    protected Transform _FirePoint1 { get { if(null == firespoint1)     firespoint1   = mGunTransform.Find("FirePoint"); return firespoint1;   }}
    protected Transform _FirePoint2 { get { if(null == firespoint2)     firespoint2   = mGunTransform.Find("FirePoint2"); return firespoint2; }}
    protected Transform _TurretRotTr{ get { if(null == turretRotTr)     turretRotTr   = transform.Find("TurretRot"); return turretRotTr;      }}

    private void Start()
    {
        mFiring     = false;
        mCDing      = false;
        mFireTimer  = 0.0f;
        mFireAngle  = 0.0f;
        refreshTransform();

        // The pool is fixed at three missiles. Firing takes the first one that is not busy and is
        // skipped when all three are busy.
        mMissiles = new Missile[3];
        for (int i = 0; i < mMissiles.Length; ++i)
        {
            mMissiles[i] = Instantiate(missileObj) as Missile;
            mMissiles[i].transform.parent   = _MissileRoot;
			mMissiles[i].index              = i;
            mMissiles[i].creater            = transform;
			mMissiles[i].busy               = false;
            mMissiles[i].name               = transform.name + "_missile_" + i;
            mMissiles[i].checkRadius        = 0.3f;
            mMissiles[i].maxLifeTime        = 1.0f;
        }
    }

    private void Update()
    {
        rotateAimTrans();	
    }

	public void setMissileType(Missile.Type t)
	{
		// Returns early when the type is unchanged, so repeated calls don't rewrite missile
		// settings. Cross leaves numOneShoot as it was, and Shoot3 leaves the per-missile settings
		// as they were, so earlier calls carry over.
		if(mMissileType == t)
			return;
		mMissileType = t;
		switch(t)				
		{
		case Missile.Type.Normal:
            numOneShoot = 1;
			for(int i = 0; i < mMissiles.Length; ++i)
			{
				mMissiles[i].maxHitCount    = 1;
				mMissiles[i].useGravity    = true;				
				mMissiles[i].maxLifeTime    = 1.0f;
			}
			break;
		case Missile.Type.Cross:
			for(int i = 0; i < mMissiles.Length; ++i)
			{
				mMissiles[i].maxHitCount    = 100;
				mMissiles[i].useGravity    = false;
				mMissiles[i].maxLifeTime    = 2.0f;
			}
			break;
        case Missile.Type.Shoot3:
            numOneShoot = 3;
            break;
		}
	}

    public void refreshTransform()
    {
        mTankBody       = transform.Find("body");
        mAimTransform   = transform.Find("body/Turret");
        _NT_            = mAimTransform.Find("_NT_");
        mGunTransform   = mAimTransform.Find("GunMain");
        mGunPos         = mGunTransform.localPosition;
    }

    protected void rotateAimTrans()
    {
        if (mAimTransform.eulerAngles != _TurretRotTr.eulerAngles)
        {
            // Moves a fraction deltaTime*10 of the remaining gap each frame. At 60 fps that is
            // about 0.17, so the turret closes quickly but never snaps.
            mAimTransform.rotation = Quaternion.Lerp(mAimTransform.rotation, _TurretRotTr.rotation, Time.deltaTime * 10.0f);
        }

        if (!mCDing)
            return;
        // The timer only grows while mCDing is set. The frame after it reaches fireCDTime, the
        // cooldown clears and the timer resets.
        if (mFireTimer >= fireCDTime)
        {
            mCDing = false;
            mFireTimer = 0.0f;
            return;
        }
        mFireTimer += Time.deltaTime;
    }

    public bool missileAllBusy()
    {
        // A pool that is not built yet counts as all busy, so every firing path bails out before
        // Start has run.
        if (null == mMissiles)
            return true;
        foreach (Missile m in mMissiles)
        {
            if (!m.busy)
                return false;
        }
        return true;
    }

    /// <param name="tp">tp: 射击目标点（逻辑上交给服务器）</param>
    public void autoFire(Vector3 tp)
    {
        if (mCDing || !this.enabled || missileAllBusy())
            return;

        // No shell is launched here. The cooldown starts and the target goes to GameMaster.onFire
        // along with the current turret rotation.
        mCDing = true;
        mFireTimer = 0.0f;

        GameMaster.Instance.onFire(tp, transform, mAimTransform.rotation);
    }

    public void changeAimDirection(Vector3 tp)
    {
        // Detaching makes forward and localRotation world-relative while the angle is measured.
        // The turret is reattached to mTankBody at the end.
        mAimTransform.parent = null;
        Vector3 sp = mAimTransform.position;
        Vector3 dir = tp - sp;
        dir.y = 0;
        dir.Normalize();

        Vector3 tv = mAimTransform.forward;
        tv.y = 0;
        tv.Normalize();
        // The flattened reverse of the turret's forward is treated as its aim direction.
        tv *= -1;

        Vector3 vAxis = mAimTransform.InverseTransformDirection(transform.TransformDirection(Vector3.up));
        // Vector3.Angle is unsigned, so the code first rotates by +ang about the tank's up axis,
        // expressed in turret space. If the result is still more than 5° off, it rotates by
        // -2*ang. Example: a target 30° the other way gives a 60° error after the first turn, and
        // subtracting 60 lands at -30.
        float ang = Vector3.Angle(tv, dir);
        mAimTransform.localRotation = Quaternion.Euler(mAimTransform.localRotation.eulerAngles + vAxis * ang);
        
        tv = mAimTransform.forward;
        tv.y = 0;
        tv.Normalize();
        tv *= -1;
        if (Vector3.Angle(tv, dir) > 5)
        {
            mAimTransform.localRotation = Quaternion.Euler(mAimTransform.localRotation.eulerAngles - 2 * vAxis * ang);
        }
        mAimTransform.parent = mTankBody;
    }
    public Missile getFreeMissile()
    {
        foreach (Missile m in mMissiles)
        {
		    if(!m.busy)
                return m;
        }
        return null;
    }

    public void fire()
    {
        if (missileAllBusy())
            return;

        GameData.PositionEfx positionEfx = new GameData.PositionEfx();
        positionEfx.impulse = transform.forward * 0.3f;
        positionEfx.target = transform.FindChild("body") ;
        GetComponent<GameData>().playFireEffect(_FirePoint1.position);

        
        StartCoroutine(PlayFireAni());		

        Missile m = getFreeMissile();
        // The shell's layer is set two above the tank's layer, which ties its collisions to this
        // tank.
        m.gameObject.layer = transform.gameObject.layer + 2; // 绑定子弹和碰撞
        m.isMine = GameMaster.Instance.needNetWork(transform);
        m.damage = GetComponent<GameData>().template.damage;
        // The first shell flies at speed 600 and follow-up shells at 150.
        m.shoot(_FirePoint1.position, _FirePoint1.forward * 600);

        // Counts the extra shots still to fire. With numOneShoot 3, two more shells go out at 0.3
        // s and 0.6 s.
        shootCounter = numOneShoot - 1;
        if(shootCounter > 0)
        {
            InvokeRepeating("shootContinued", 0.3f, 0.3f);
        }
        else 
        {
            shootCounter = 0;
        }
    }
    // 开火后炮筒回缩效果
    IEnumerator PlayFireAni()
    {
        // 后退
        Vector3 vGunPos = mGunPos;
        // Pushes the gun one unit back along its own local rotation. After 0.2 s it returns to
        // mGunPos, the rest position captured in refreshTransform.
        Vector3 vTargetPos = vGunPos + mGunTransform.localRotation * Vector3.back;
        mGunTransform.localPosition = vTargetPos;
        yield return new WaitForSeconds(0.2f);		
        mGunTransform.localPosition = vGunPos;
    }

    int shootCounter = 0;
    public void shootContinued()
    {
        // A tick where all missiles are busy does not decrement shootCounter, so the repeat keeps
        // running until a shot actually goes out.
        if (missileAllBusy())
            return;

        GetComponent<GameData>().playFireEffect(_FirePoint1.position);
        Missile m = getFreeMissile();
        m.gameObject.layer = transform.gameObject.layer + 2; // 绑定子弹和碰撞
        m.isMine = GameMaster.Instance.needNetWork(transform);
        m.damage = GetComponent<GameData>().template.damage;
        m.shoot(_FirePoint1.position, _FirePoint1.forward * 150);

        --shootCounter;
        if (shootCounter <= 0)
        {
            shootCounter = 0;
            CancelInvoke("shootContinued");
        }
    }

    public void explode(int index)
    {
		// Indexes outside the three-slot pool are ignored.
		if(index < 0 || index >= mMissiles.Length)
			return;
		mMissiles[index].explode();
    }

    public void simulateFire()
    {
        // Same gate as autoFire, but the shell is launched locally by calling fire.
        if (mCDing || !this.enabled || missileAllBusy())
            return;

        mCDing = true;
        mFireTimer = 0.0f;

        fire();
    }

    public void simulateFire(Quaternion rot)
    {
        // Checks only for a free missile, not the cooldown. A cooldown that is already running is
        // not restarted, so this overload can fire mid-cooldown.
        if (missileAllBusy())
            return;

        if(!mCDing)
        {
            mCDing = true;
            mFireTimer = 0.0f;
        }
        mAimTransform.rotation = rot;
        fire();
    }

    /// <summary>
    /// Works out the signed turn angle toward tp the same way changeAimDirection does. It then
    /// restores the original rotation, keeping only mFireAngle and the mFiring flag, and launches
    /// nothing.
    /// </summary>
    public void simulateFire2(Vector3 tp)
    {
        if (missileAllBusy())
            return;

        mAimTransform.parent = null;
        Vector3 sp = mAimTransform.position;
        Vector3 dir = tp - sp;
        dir.y = 0;
        dir.Normalize();

        Vector3 tv = mAimTransform.forward;
        tv.y = 0;
        tv.Normalize();
        tv *= -1;

        Vector3 vAxis = mAimTransform.InverseTransformDirection(transform.TransformDirection(Vector3.up));
        float ang = Vector3.Angle(tv, dir);

        Vector3 ldir = mAimTransform.localRotation.eulerAngles;
        mAimTransform.localRotation = Quaternion.Euler(mAimTransform.localRotation.eulerAngles + vAxis * ang);

        tv = mAimTransform.forward;
        tv.y = 0;
        tv.Normalize();
        tv *= -1;

        mFireAngle = ang;
        mFiring = true;
        mFireTimer = 0.0f;
        if (Vector3.Angle(tv, dir) > 5)
            mFireAngle *= -1;
        mAimTransform.localRotation = Quaternion.Euler(ldir);
        mAimTransform.parent = mTankBody;
    }
    public bool cding()
    {
        return mCDing;
    }

    public void resetCD()
    {
        mFiring = false;
        mCDing = false;
        mFireTimer = 0.0f;
        // Resetting also drops the missile type back to Normal.
        setMissileType(Missile.Type.Normal);
    }

    public void setAimRotation(Quaternion r)
    {
        mAimTransform.rotation = r;
    }


    /// <summary>
    /// 玩家摇杆操控的，服务端需要直接同步给客户端其他玩家
    /// vectOffset 为：摇杆X/Y的坐标值对应屏幕平面坐标系Y/X
    /// </summary>
    /// <param name="vectOffset">Vect offset.</param>
    public void adjustRoatation(Vector2 vectOffset)
    {
        if (vectOffset.Equals(Vector2.zero))
            return;

        {
            // 炮塔方向和炮筒方向
            if (Mathf.Abs(vectOffset.x) >= 0.0f)
            {
                // 旋转炮塔
                if (null == _NT_)
                {
                    // Without an _NT_ child, horizontal input moves the turret's rotation target,
                    // which Update then eases the turret toward. With _NT_ present, it yaws the
                    // gun instead, within the ±15 range passed to ClampAngle.
                    Vector3 rot = _TurretRotTr.localEulerAngles;
                    rot.y += vectOffset.x * DataMgr.rateOfAngle * 2.1f;
                    _TurretRotTr.localEulerAngles = rot;
                }
                else
                {
                    Vector3 rot = mGunTransform.localEulerAngles;
                    rot.y += vectOffset.x * DataMgr.rateOfAngle * 2.1f;
                    rot.y = ClampAngle(rot.y, -15, 15);
                    mGunTransform.localEulerAngles = rot;
                }
            }

            if (Mathf.Abs(vectOffset.y) >= 0.0f)
            {
                // 上下转炮管
                Vector3 rot = mGunTransform.localEulerAngles;
                // Vertical input pitches the gun at -0.5 times the rate, with ±5 passed to
                // ClampAngle.
                rot.x += vectOffset.y * DataMgr.rateOfAngle * -0.5f;
                rot.x = ClampAngle(rot.x, -5, 5);
                mGunTransform.localEulerAngles = rot;
            }

            // 同步其他客户端
            if (mRPCTimer >= 0.1f)
            {
                mRPCTimer = 0.0f;
                GameMaster.Instance.rpcAimRotation(transform, mAimTransform.rotation);
            }
            else
            {
                mRPCTimer += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// 根据s和e的坐标差同步，兼容滑动手势和摄像机偏移
    /// </summary>
    /// <param name="s">S.</param>
    /// <param name="e">E.</param>
    public void adjustRoatation(/*in */Vector3 s, /*in */Vector3 e)
    {
        float offSetX = e.x - s.x;
        // Only the horizontal difference is used, so vertical swipes don't raise the gun.
        adjustRoatation(offSetX);// 使用手势滑动抬炮筒无效
    }

    /// <summary>
    /// 摄像机偏移设置炮筒角度方向
    /// </summary>
    /// <param name="offset">Offset.</param>
    public void adjustRoatation(float offset)
    {
        if (Mathf.Abs(offset) <= 0.0f)
            return;

        // Rotates the turret itself by offset times DataMgr.rateOfAngle, not the rotation target.
        Vector3 rot = mAimTransform.localEulerAngles;
        rot.y += offset * DataMgr.rateOfAngle;
        mAimTransform.localEulerAngles = rot;

        // 同步其他客户端
        if (mRPCTimer >= 0.1f)
        {
            mRPCTimer = 0.0f;
            GameMaster.Instance.rpcAimRotation(transform, mAimTransform.rotation);
        }
        else
        {
            mRPCTimer += Time.deltaTime;
        }
    }

    public void adjustToTarRot(Vector3 tarPos)
    {
        // When the model has an _NT_ child, turret retargeting is skipped.
        if (null != _NT_)
            return;
        Vector3 rot;
        Quaternion fromRot =
            Quaternion.LookRotation(tarPos - transform.position);
        rot = fromRot.eulerAngles;
        // The world look rotation from the tank to the target is applied first. It is then read
        // back in local space with pitch and roll zeroed, so only yaw relative to the parent
        // remains.
        _TurretRotTr.eulerAngles = rot;
        rot = _TurretRotTr.localEulerAngles;
        rot.x = rot.z = 0;
        _TurretRotTr.localEulerAngles = rot;
    }
}
