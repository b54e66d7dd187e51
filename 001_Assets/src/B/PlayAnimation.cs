/*
 * Drives an enemy's legacy Animation layers and its shooting from its own movement and its
 * distance to a fire target. Start places the clips on layers: locomotion on 1, idle on 2, firing
 * poses on 3 and death clips on 4. It also copies distances and the fire target from moveAI.
 * Update measures local horizontal velocity each frame. LateUpdate then picks an AI_TYPE, tells
 * moveAI the movement mode, toggles the firing clips and calls onShoot while firing is allowed.
 * onPlayerDead stops both loops, plays a death clip chosen from the current state, and then asks
 * FPSGamemaster to destroy the root object.
 */
using UnityEngine;
using System.Collections;

public class PlayAnimation : MonoBehaviour
{
    public Transform firePoint;
    public enum AI_TYPE
    {
        AI_WALK_FORWARD,
        AI_WALK_BACK,
        AI_WALK_FIRE,
        AI_FROM_LAY_TO_STAND,
        AI_RUN,
        AI_FIRE,
        AI_FROM_STAND_TO_LAY,
        AI_LAY,
        AI_LAY_FIRE,
        AI_FIRE_SQUAT,
    };


    public float maxIdleSpeed = 0.2f;
	public float minWalkSpeed = 0.8f;
	public float minRunSpeed = 2.0f;
    /// <summary>
    /// These defaults are overwritten in Start by the values on moveAI.
    /// </summary>
    private float minWalkDis = 15f;
    private float minRunDis = 10f;

    /// <summary>
    /// Start recomputes this as half of minWalkDis, so this default is never used for decisions.
    /// </summary>
    private float minAttackDis = 5.0f;
    private float minFireWalkDis = 5.0f;

    /// <summary>
    /// State for the current frame, chosen in LateUpdate. onPlayerDead also reads it to pick the
    /// death clip.
    /// </summary>
    AI_TYPE ai_type = AI_TYPE.AI_WALK_FORWARD;

    public EnemyMoveAI moveAI;
    public AnimationClip[] animations;
	public AnimationClip walkForwardClip;
	public AnimationClip walkBackClip;
    public AnimationClip runClip;
	public AnimationClip idleClip;
    public AnimationClip walkFireClip;
    public AnimationClip lyFireClip;
    public AnimationClip fromStandToLyClip;
    public AnimationClip fromLyToStandClip;
    public AnimationClip fireSquat;

	private Animation aniCmp;
    public float speed;
    Vector3 lastPos;
	/// <summary>
	/// Velocity in this transform's local space with vertical motion removed, written by Update.
	/// Its z sign tells forward from backward movement.
	/// </summary>
	public Vector3 localVecility;
    public Vector3 relativePoint;
    /// <summary>
    /// Smoothed weight of the idle clip on layer 2. It eases toward 1 when standing still and
    /// toward 0 when walking.
    /// </summary>
    public float idleWeight;

    /// <summary>
    /// Shots per second: 5 gives at least 0.2 s between bullets.
    /// </summary>
    public float fireFrequency = 5.0f;
    public float force = 100.0f;

    private Transform tr;
    private Transform moveTarget;
    private Transform fireTarget;
	AnimationClip lastClip;
    /// <summary>
    /// True while a PlayAni coroutine waits out a clip. While set, LateUpdate starts no new
    /// crossfade and leaves the firing clips as they are.
    /// </summary>
    private bool bPlayingClip;

    public bool bCanFire;
    private float lastFireTime;
    private bool dead;
    private bool bGameOver;

    /// <summary>
    /// 0 or 1, picked once in Start. When there is no move target, 0 selects lying fire and 1
    /// selects squatting fire.
    /// </summary>
    private int fireMode;
    public AI_TYPE _AI_TYPE
    {
        get { return ai_type; }
    }

    void Start()
    {
        aniCmp = GetComponent<Animation>();

        foreach (AnimationClip clip in animations)
        {
            // Every clip in animations goes on layer 1 and is enabled, so the clips blend by
            // weight rather than replace each other.
            aniCmp[clip.name].layer = 1;
            aniCmp[clip.name].enabled = true;
        }

		// SyncLayer keeps the normalized times of the layer 1 clips in step, so crossfading
		// between walk and run does not jump mid-stride.
		aniCmp.SyncLayer(1);
        // Idle sits above locomotion on layer 2, and LateUpdate drives its weight.
        aniCmp[idleClip.name].layer = 2;
        lastPos = transform.position;


        // The three firing poses share layer 3 at full weight and start disabled. LateUpdate
        // switches them on one at a time.
        aniCmp[walkFireClip.name].layer = 3;
        aniCmp[walkFireClip.name].weight = 1;
        aniCmp[walkFireClip.name].enabled = false;

        aniCmp[lyFireClip.name].layer = 3;
        aniCmp[lyFireClip.name].weight = 1;
        aniCmp[lyFireClip.name].enabled = false;

        aniCmp[fireSquat.name].layer = 3;
        aniCmp[fireSquat.name].weight = 1;
        aniCmp[fireSquat.name].enabled = false;

        // ClampForever holds the last frame, so a dead body keeps its final pose until the root is
        // destroyed.
        squatDayingClip.wrapMode = WrapMode.ClampForever;
        LyDayingClip.wrapMode = WrapMode.ClampForever;
        dayingOnBackClip.wrapMode = WrapMode.ClampForever;
        dayingOnBeltClip.wrapMode = WrapMode.ClampForever;

        // Death clips sit on layer 4, the highest layer used here, so a crossfade into one
        // overrides everything below it.
        aniCmp[squatDayingClip.name].enabled = false;
        aniCmp[squatDayingClip.name].layer = 4;
        aniCmp[squatDayingClip.name].weight = 1;

        aniCmp[LyDayingClip.name].enabled = false;
        aniCmp[LyDayingClip.name].layer = 4;
        aniCmp[LyDayingClip.name].weight = 1;

        aniCmp[dayingOnBackClip.name].enabled = false;
        aniCmp[dayingOnBackClip.name].layer = 4;
        aniCmp[dayingOnBackClip.name].weight = 1;

        aniCmp[dayingOnBeltClip.name].enabled = false;
        aniCmp[dayingOnBeltClip.name].layer = 4;
        aniCmp[dayingOnBeltClip.name].weight = 1;

		aniCmp.Blend(runClip.name);

        // Distances are measured from the parent, and onShoot also credits the parent as the
        // bullet's creator.
        tr = transform.parent;

        minRunDis = moveAI.minRunDIs;
        minWalkDis = moveAI.minWalkDis;
        fireTarget = moveAI.fireTarget;
        // For example, minWalkDis 20 gives minAttackDis 10, so the enemy squats to fire within 10
        // units and walks while firing between 10 and 20.
        minAttackDis = minWalkDis * 0.5f;

        // The integer overload of Random.Range excludes the maximum, so this yields only 0 or 1.
        fireMode = Random.Range(0, 2);
    }

    void Update()
    {
        if (dead) return;

        // Displacement divided by frame time: moving 0.1 units in 0.05 s gives 2 units/s. Zeroing
        // y keeps falling or climbing from counting as walking.
        Vector3 dv = (transform.position - lastPos) / Time.deltaTime;
        dv.y = 0;
        localVecility = transform.InverseTransformDirection(dv);
        lastPos = transform.position;
    }


    //武装分子攻击英雄逻辑
    void LateUpdate()
    {
        if (dead || bGameOver) return;
        // The move target is read again each frame. When it is null the enemy fires in place using
        // fireMode, whatever its distance.
        moveTarget = moveAI.moveTarget;
        if ((null == moveTarget))
        {
            ai_type = fireMode == 0 ? AI_TYPE.AI_LAY_FIRE : AI_TYPE.AI_FIRE_SQUAT;
        }
        else 
        {
            speed = localVecility.magnitude;

            // InverseLerp maps speed from minWalkSpeed (0.8) down to maxIdleSpeed (0.2) onto 0..1,
            // so speed 0.5 gives 0.5 and speed 0.1 clamps to 1. The Lerp with deltaTime*10 smooths
            // the change over a few frames.
            idleWeight = Mathf.Lerp(idleWeight, Mathf.InverseLerp(minWalkSpeed, maxIdleSpeed, speed), Time.deltaTime * 10);
            aniCmp[idleClip.name].weight = idleWeight;

            // Horizontal distance from the parent to the fire target selects the state.
            Vector3 dv = fireTarget.position - tr.position;
            dv.y = 0;
            float dis = dv.magnitude;
            //判断角色移动没
            if (dis > minWalkDis)
            {
                aniCmp[walkFireClip.name].enabled = false;
                aniCmp[lyFireClip.name].enabled = false;
                aniCmp[fireSquat.name].enabled = false;

                if (dis > minRunDis)
                {
                    // A negative local z means the body is moving backwards, which picks the
                    // walk-back clip even at run distance.
                    if (localVecility.z >= 0)
                    {
                        ai_type = AI_TYPE.AI_RUN;
                    }
                    else
                    {
                        ai_type = AI_TYPE.AI_WALK_BACK;
                    }
                }
                else if (localVecility.z < 0)
                {
                    ai_type = AI_TYPE.AI_WALK_BACK;
                }
                else
                {
                    ai_type = AI_TYPE.AI_WALK_FORWARD;
                }
            }
            else if (dis > minAttackDis)
            {
                ai_type = AI_TYPE.AI_WALK_FIRE;
            }
            else
            {
                ai_type = AI_TYPE.AI_FIRE_SQUAT;
            }
        }

        // Each state sets the numeric movement mode that moveAI reads and decides whether onShoot
        // runs this frame.
        switch (ai_type)
        {
            case AI_TYPE.AI_RUN:
                moveAI._MoveMode = 0;
                bCanFire = false;
                // A locomotion clip starts only when no PlayAni is pending, so each clip plays its
                // full length before the next crossfade.
                if (!bPlayingClip) StartCoroutine(PlayAni(runClip));
                break;
			case AI_TYPE.AI_WALK_BACK:
                moveAI._MoveMode = 2;
                bCanFire = false;
                if (!bPlayingClip) StartCoroutine(PlayAni(walkBackClip));
				break;
            case AI_TYPE.AI_WALK_FORWARD:
                moveAI._MoveMode = 1;
                bCanFire = false;
                if (!bPlayingClip) StartCoroutine(PlayAni(walkForwardClip));
                break;
            case AI_TYPE.AI_WALK_FIRE:
                moveAI._MoveMode = 3;
                bCanFire = true;
                if (!bPlayingClip)
                {
                    aniCmp[lyFireClip.name].enabled = false;
                    aniCmp[fireSquat.name].enabled = false;
                    aniCmp[walkFireClip.name].enabled = true;
                }
                break;
            case AI_TYPE.AI_LAY_FIRE:
                // Lying fire and squatting fire share movement mode 4 and differ only in which
                // layer 3 clip is enabled.
                moveAI._MoveMode = 4;
                bCanFire = true;
                if (!bPlayingClip)
                {
                    aniCmp[walkFireClip.name].enabled = false;
                    aniCmp[lyFireClip.name].enabled = true;
                }
                break;
            case AI_TYPE.AI_FIRE_SQUAT:
                moveAI._MoveMode = 4;
                bCanFire = true;
                if (!bPlayingClip)
                {
                    aniCmp[walkFireClip.name].enabled = false;
                    aniCmp[fireSquat.name].enabled = true;
                }
                break;
        }
        //攻击
        if (bCanFire) onShoot();
	}

    /// <summary>
    /// Crossfades to the clip over 0.2 s and holds bPlayingClip for the clip's length. LateUpdate
    /// can only switch clips after that wait ends.
    /// </summary>
    IEnumerator PlayAni(AnimationClip clip)
	{
		aniCmp.CrossFade(clip.name, 0.2f);
        bPlayingClip = true;
		yield return new WaitForSeconds(clip.length);
        bPlayingClip = false;
		lastClip = clip;
    }

    IEnumerator aniBlend(AnimationClip clip)
    {
        aniCmp.Blend(clip.name);
        yield return new WaitForSeconds(0.2f);
    }


    //射击
    void onShoot()
    {
        // The shot fires only after 1/fireFrequency seconds: with fireFrequency 5, a shot at 3.0 s
        // allows the next after 3.2 s.
        if (Time.time > lastFireTime + 1f/fireFrequency)
        {
            // The bullet comes from Spawer's pool and may be a reused object. The next lines
            // therefore reset its layer, owner and position.
            Transform bulletTs = Spawer.Spawn(BulletType.Bullet, firePoint.position, firePoint.rotation);
            bulletTs.gameObject.layer = LayerMask.NameToLayer("Bullet2");
            SimpleBullet simpleBullet = bulletTs.GetComponent<SimpleBullet>();
            simpleBullet.InitBullet(transform.parent);
            bulletTs.position = firePoint.position;

            // The root's forward direction sets both the facing and the rigidbody velocity,
            // replacing the firePoint rotation passed to Spawn. For example, force 100 gives 100
            // units/s.
            Vector3 forw = transform.root.forward;
            bulletTs.rotation = Quaternion.LookRotation(forw);
            bulletTs.rigidbody.velocity = forw * force;

            lastFireTime = Time.time;
        }
    }

    public AnimationClip squatDayingClip;
    public AnimationClip LyDayingClip;
    public AnimationClip dayingOnBackClip;
    public AnimationClip dayingOnBeltClip;
    /// <summary>
    /// Setting dead makes Update and LateUpdate return early from now on. The clip follows the last
    /// state: lying fire falls lying, walking forward or running falls on the back, squatting falls
    /// from the squat, and walking fire, walking back or any other state falls on the belly.
    /// </summary>
    public void onPlayerDead()
    {
        dead = true;
        AnimationClip deadClip = LyDayingClip;
        if (ai_type == AI_TYPE.AI_LAY_FIRE)
        {
            deadClip = LyDayingClip;
        }
        else if (ai_type == AI_TYPE.AI_WALK_FORWARD || ai_type == AI_TYPE.AI_RUN)
        {
            deadClip = dayingOnBackClip;
        }
        else if (ai_type == AI_TYPE.AI_WALK_FIRE)
        {
            deadClip = dayingOnBeltClip;
        }
        else if (ai_type == AI_TYPE.AI_FIRE_SQUAT)
        {
            deadClip = squatDayingClip;
        }
        else deadClip = dayingOnBeltClip;
        StartCoroutine(PlayDeadAnimation(deadClip));
    }

    /// <summary>
    /// The root is destroyed at 80% of the clip, for example 1.6 s into a 2 s clip, before the
    /// clamped last frame is reached.
    /// </summary>
    IEnumerator PlayDeadAnimation(AnimationClip clip)
    {
        aniCmp.CrossFade(clip.name, 0.2f);
        yield return new WaitForSeconds(clip.length * 0.8f);
        FPSGamemaster.Instance.onDestroyPlayer(transform.root);
    }

    /// <summary>
    /// Disabling this component sets bGameOver, which keeps LateUpdate idle. Nothing here sets it
    /// back, so re-enabling does not resume the AI.
    /// </summary>
    void OnDisable()
    {
        bGameOver = true;
        bCanFire = false;
    }

}
