/*
 * Drives one zombie's animation, sound and navigation as a small state machine over idle, move,
 * attack, shoot and dead, all aimed at the static aimTarget shared by every instance. Each frame
 * Update measures the ground distance to the target to pick the next state and clip, then starts
 * PlayAnimation, whose bAfx flag blocks new clips until the current one ends. onDamage and
 * onZombieDead are called from outside to force hit and death reactions, and PlayAnimation reports
 * attacks and finished deaths to FPSGamemaster. onReRespawn must run before use, since it sets
 * clip layers and wrap modes and resets the idle timer.
 */
using System;
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(CharacterController))]
public class ZombieAnimation : MonoBehaviour {

    public enum ANI_TYPE
    {
        TYPE_IDLE = 0,
        TYPE_MOVE=1,
        TYPE_SHOOT=2,
        TYPE_ATTACK=3,
        TYPE_DEAD=4,
    };

    public enum MOVE_MODE
    {
        WALK = 0,
        RUN = 1,
        CRAWLING = 2,
    }

    /// <summary>
    /// Animation taken from the child named Body, looked up on first access and cached; an error is
    /// logged if that child has none.
    /// </summary>
    Animation m_ani = null;
    Animation _ANI
    {
        get
        {
            if (null == m_ani)
            {
                m_ani = transform.Find("Body").GetComponent<Animation>();
                if (null == m_ani)
                {
                    Debug.LogError("m_ani is null________________TEST");
                }
            }
            return m_ani;
        }
    }
    public AnimationClip[] idleClips;
    public AnimationClip[] runClips;
    public AnimationClip[] walkClips;
    public AnimationClip[] shootUpClips;
    public AnimationClip[] shootDownClips;
    public AnimationClip[] shootHeadClips;
    public AnimationClip[] hyperShootClips;
    public AnimationClip[] attackClips;
    public AnimationClip deadFallFront;
    public AnimationClip deadFallBack;
    public AnimationClip crawling;
    public AnimationClip crawling_attack;
    public AnimationClip crawling_shoot;
    public AnimationClip crawlng_dead;
    public AnimationClip standFromBackClip;
    public AnimationClip standFromFront;
    public AnimationClip eatClip;

    /// <summary>
    /// Current state; Update and PlayAnimation branch on it, and onDamage and onZombieDead
    /// overwrite it from outside.
    /// </summary>
    public ANI_TYPE aniType = ANI_TYPE.TYPE_IDLE;
    public ANI_TYPE lastAniType = ANI_TYPE.TYPE_IDLE;
    public MOVE_MODE moveMode = MOVE_MODE.WALK;
    /// <summary>
    /// Clip that Update restarts whenever no animation is in progress; each state change picks a
    /// new one.
    /// </summary>
    public AnimationClip tarClip;

    public AudioClip[] attackSoundClips;
    public AudioClip[] zombieSoundClips;
    public AudioClip[] zombieCrush;
    public AudioSource zombieSource;
    /// <summary>
    /// Shared by attack sounds and moans, so playing either one also delays the other.
    /// </summary>
    private float lastPlayZombieSoundTime = 0;
    /// <summary>
    /// Minimum gap before the next moan; after each moan it is re-rolled to 1 to 3 s, so the 5 s
    /// value only gates the first.
    /// </summary>
    public float zombieSoundTimeSpan = 5.0f;
    /// <summary>
    /// bSFX stays true while PlaySound waits out its clip, and bAfx while PlayAnimation waits out
    /// its clip; each blocks starting another of its kind.
    /// </summary>
    public bool bSFX = false;
    public bool bAfx = false;

    /// <summary>
    /// Editor context-menu action that fills character from this object.
    /// </summary>
    [ContextMenu("GetCharacter")]
    void ResetCharacter()
    {
        character = GetComponent<CharacterController>();
    }
    public CharacterController character;
    public bool dead = false;



    /// <summary>
    /// NavMeshAgent on this object, fetched on first access and cached.
    /// </summary>
    NavMeshAgent m_agent = null;
    NavMeshAgent _Agent
    {
        get
        {
            if (null == m_agent)
            {
                m_agent = GetComponent<NavMeshAgent>();
            }
            return m_agent;
        }
    }

    /// <summary>
    /// Minimum seconds between attack sounds.
    /// </summary>
    float attackTimeSpan = 1.0f;
    /// <summary>
    /// Base idle delay; respawn waits a random 0.2 to 1.0 of it, and hit reactions set the timer as
    /// multiples of it.
    /// </summary>
    float idleTime = 1.0f;

    private void Awake()
    {
        if (null == character)
        {
            character = GetComponent<CharacterController>();
        }
    }

    /// <summary>
    /// Seconds left in idle before the next decision; it counts down only in the idle state.
    /// </summary>
    float timer = 0;
    /// <summary>
    /// Returns the zombie to a live idle state with a random start delay, e.g. idleTime 1 gives 0.2
    /// to 1.0 s, so zombies respawned together start at different times.
    /// </summary>
    public void onReRespawn()
    {
        dead = false;
        timer = UnityEngine.Random.Range(idleTime * .2f, idleTime);
        lastAniType = aniType = ANI_TYPE.TYPE_IDLE;
        tarClip = idleClips[UnityEngine.Random.Range(0, idleClips.Length)];
        InitAnimationCLip();
    }

    /// <summary>
    /// Idle, walk and run clips loop on the base layer; hit reactions play once on layer 2 at full
    /// weight so they override locomotion; stand-up clips hold their last frame on layer 2; death
    /// clips hold their last frame on layer 3, above the rest. Each clip is looked up by name, so
    /// every one listed must exist on the Body Animation.
    /// </summary>
    void InitAnimationCLip()
    {
        foreach (AnimationClip clip in walkClips)
        {
            _ANI[clip.name].wrapMode = WrapMode.Loop;
        }
        foreach (AnimationClip clip in runClips)
        {
            _ANI[clip.name].wrapMode = WrapMode.Loop;
        }
        foreach (AnimationClip clip in idleClips)
        {
            _ANI[clip.name].wrapMode = WrapMode.Loop;
        }
        foreach (AnimationClip clip in shootDownClips)
        {
            _ANI[clip.name].wrapMode = WrapMode.Once;
            _ANI[clip.name].layer = 2;
            _ANI[clip.name].weight = 1.0f;
        }
        foreach (AnimationClip clip in shootUpClips)
        {
            _ANI[clip.name].wrapMode = WrapMode.Once;
            _ANI[clip.name].layer = 2;
            _ANI[clip.name].weight = 1.0f;
        }
        foreach (AnimationClip clip in shootHeadClips)
        {
            _ANI[clip.name].wrapMode = WrapMode.Once;
            _ANI[clip.name].layer = 2;
            _ANI[clip.name].weight = 1.0f;
        }
        foreach (AnimationClip clip in hyperShootClips)
        {
            _ANI[clip.name].wrapMode = WrapMode.Once;
            _ANI[clip.name].layer = 2;
            _ANI[clip.name].weight = 1.0f;
        }

        _ANI[crawling_shoot.name].wrapMode = WrapMode.Once;
        _ANI[crawling_shoot.name].layer = 2;
        _ANI[crawling_shoot.name].weight = 1.0f;

        _ANI[standFromBackClip.name].wrapMode = WrapMode.ClampForever;
        _ANI[standFromBackClip.name].layer = 2;
        _ANI[standFromBackClip.name].weight = 1.0f;
        
        _ANI[standFromFront.name].wrapMode = WrapMode.ClampForever;
        _ANI[standFromFront.name].layer = 2;
        _ANI[standFromFront.name].weight = 1.0f;

        _ANI[deadFallBack.name].wrapMode = WrapMode.ClampForever;
        _ANI[deadFallBack.name].layer = 3;
        _ANI[deadFallBack.name].weight = 1.0f;

        _ANI[deadFallFront.name].wrapMode = WrapMode.ClampForever;
        _ANI[deadFallFront.name].layer = 3;
        _ANI[deadFallFront.name].weight = 1.0f;

        _ANI[crawlng_dead.name].wrapMode = WrapMode.ClampForever;
        _ANI[crawlng_dead.name].layer = 3;
        _ANI[crawlng_dead.name].weight = 1.0f;
    }

    /// <summary>
    /// Shared by every zombie; while it is null all of Update is skipped.
    /// </summary>
    static public Transform aimTarget = null;
    public float attDis = 1.0f;
    public float walkDis = 5.0f;
    public float gravity = 20.0f;
    /// <summary>
    /// Speed for the agent and MoveToTarget, set from walkSPd, runSpd or crawSpd when movement
    /// starts.
    /// </summary>
    private float moveSpd = 2;
    public float walkSPd = 0.3f;
    public float runSpd = 0.5f;
    public float crawSpd = 0.2f;
    void Update()
    {
        if (null == aimTarget || dead)
        {
            return;
        }

        if (dead)
        {
            return;
        }
        // Idle decides only once timer has run out and no clip is playing: within attDis it
        // attacks, otherwise it turns toward the target first and starts moving only when facing
        // within 3 degrees. Beyond walkDis it runs, else walks; e.g. with walkDis 5 a target 8
        // away runs at runSpd 0.5 and one 4 away walks at 0.3. Crawlers keep crawling.
        if (ANI_TYPE.TYPE_IDLE == aniType)
        {
            lastAniType = aniType;
            if (timer < 0 && !bAfx)
            {
                // Height difference is dropped so distance and facing are measured on the ground
                // plane.
                Vector3 dir = aimTarget.position - transform.position;
                dir.y = 0;
                float dis = dir.magnitude;
                if (dis < attDis)
                {
                    aniType = ANI_TYPE.TYPE_ATTACK;
                    tarClip = moveMode == MOVE_MODE.CRAWLING ? crawling_attack : attackClips[UnityEngine.Random.Range(0, attackClips.Length)];
                }
                else
                {
                    Quaternion DestinationRotation = Quaternion.LookRotation(dir);
                    float agAngle = Vector3.Angle(dir, transform.forward);
                    // Lerp by Time.deltaTime closes a fraction of the remaining angle each frame,
                    // so turning slows as it nears the target direction.
                    if (agAngle > 3)
                        transform.rotation = Quaternion.Lerp(transform.rotation, DestinationRotation, Time.deltaTime);
                    else
                    {
                        aniType = ANI_TYPE.TYPE_MOVE;
                        if (moveMode != MOVE_MODE.CRAWLING)
                        {
                            if (dis > walkDis)
                            {
                                moveMode = MOVE_MODE.RUN;
                                tarClip = runClips[UnityEngine.Random.Range(0, runClips.Length)];
                                moveSpd = runSpd;
                            }
                            else
                            {
                                moveMode = MOVE_MODE.WALK;
                                tarClip = walkClips[UnityEngine.Random.Range(0, walkClips.Length)];
                                moveSpd = walkSPd;
                            }
                        }
                        else
                        {
                            tarClip = crawling;
                            moveSpd = crawSpd;
                        }
                        PlayZombileSound();
                        _Agent.speed = moveSpd;
                        _Agent.SetDestination(aimTarget.position);
                    }
                }
                // Returning skips the clip restart at the end of Update for this frame.
                return;
            }
            else
            {
                timer -= Time.deltaTime;
            }
        }
        else if (ANI_TYPE.TYPE_MOVE == aniType)
        {
            // On reaching attDis, move switches to an attack clip matching the move mode and halts
            // the agent; otherwise it keeps moaning on its throttle.
            lastAniType = aniType;
            Vector3 dir = aimTarget.position - transform.position;
            dir.y = 0;
            float dis = dir.magnitude;
            if (dis < attDis)
            {
                aniType = ANI_TYPE.TYPE_ATTACK;
                if (moveMode == MOVE_MODE.CRAWLING)
                {
                    tarClip = crawling_attack;
                }
                else
                {
                    tarClip = attackClips[UnityEngine.Random.Range(0, attackClips.Length)];
                }
                _Agent.Stop();
            }
            else
            {
                PlayZombileSound();
            }
            // The normalized direction is passed, but MoveToTarget steps along transform.forward.
            MoveToTarget(dir / dis);
        }
        else if (ANI_TYPE.TYPE_ATTACK == aniType)
        {
            // Attack keeps turning toward the target and sounding attacks while it stays within
            // attDis; once it leaves, the zombie goes idle and the agent stops, so idle picks the
            // next step.
            lastAniType = aniType;
            Vector3 dir = aimTarget.position - transform.position;
            dir.y = 0;
            float dis = dir.magnitude;
            if (dis < attDis)
            {
                Quaternion DestinationRotation = Quaternion.LookRotation(dir);
                float agAngle = Vector3.Angle(dir, transform.forward);
                if (agAngle > 3)
                    transform.rotation = Quaternion.Lerp(transform.rotation, DestinationRotation, Time.deltaTime);
                AttactTarget();
            }
            else
            {
                aniType = ANI_TYPE.TYPE_IDLE;
                _Agent.Stop();
            }            
        }

        // Clips restart only when none is in progress. PlayAnimation sets bAfx before its first
        // yield, so later frames skip this until the clip's length has passed; an attack clip thus
        // repeats, reporting damage once per play.
        if (!bAfx)
        {
            if (null != tarClip)
            {
                StartCoroutine(BlendAnimation(tarClip));
                StartCoroutine(PlayAnimation(tarClip));
            }
        }
    }

    /// <summary>
    /// Steps only while bAfx is true, i.e. while a clip plays, and only if the agent is enabled and
    /// the zombie alive; each step is moveSpd times the frame time along the facing.
    /// </summary>
    void MoveToTarget(Vector3 dir)
    {
        if (!bAfx)
            return;

        if (!_Agent.enabled || dead)
            return;
        _Agent.Move(transform.forward * moveSpd * Time.deltaTime);
    }

    /// <summary>
    /// Plays a random attack sound at most once per attackTimeSpan and never over a sound still
    /// playing; does nothing while the audio source is disabled.
    /// </summary>
    void AttactTarget()
    {
        if (!zombieSource.enabled)
            return;

        if (!bSFX && Time.time - lastPlayZombieSoundTime > attackTimeSpan)
        {
            StartCoroutine(PlaySound(attackSoundClips[UnityEngine.Random.Range(0, attackSoundClips.Length)]));
            lastPlayZombieSoundTime = Time.time;
        }
    }

    /// <summary>
    /// Same throttle for moans, gated by zombieSoundTimeSpan instead.
    /// </summary>
    void PlayZombileSound()
    {
        if (!zombieSource.enabled)
            return;

        if (!bSFX && Time.time - lastPlayZombieSoundTime > zombieSoundTimeSpan)
        {
            StartCoroutine(PlaySound(zombieSoundClips[UnityEngine.Random.Range(0, zombieSoundClips.Length)]));
            lastPlayZombieSoundTime = Time.time;
            zombieSoundTimeSpan = UnityEngine.Random.Range(1.0f, 3.0f);
        }
    }
    /// <summary>
    /// Holds bSFX for the clip's length so the sound methods wait until it ends.
    /// </summary>
    IEnumerator PlaySound(AudioClip clip)
    {
        bSFX = true;
        zombieSource.clip = clip;
        zombieSource.Play();
        yield return new WaitForSeconds(clip.length);
        bSFX = false;
    }
    /// <summary>
    /// Cross-fades over 0.2 s and reports damage at the start of each attack clip. After the clip's
    /// length, a death hands the transform to FPSGamemaster and disables this component, while a
    /// hit reaction stops the agent and falls back to a random idle clip.
    /// </summary>
    IEnumerator PlayAnimation(AnimationClip clip)
    {
        bAfx = true;
        _ANI.CrossFade(clip.name, .2f);

        if (ANI_TYPE.TYPE_ATTACK == aniType )
        {
            FPSGamemaster.Instance.onDamage(transform, aimTarget);
        }

        yield return new WaitForSeconds(clip.length);

        if (aniType == ANI_TYPE.TYPE_DEAD)
        {
            FPSGamemaster.Instance.onDestroyPlayer(transform);
            enabled = false;
        }
        else if (aniType == ANI_TYPE.TYPE_SHOOT)
        {
            _Agent.Stop();
            aniType = ANI_TYPE.TYPE_IDLE;
            tarClip = idleClips[UnityEngine.Random.Range(0, idleClips.Length)];
        }
        bAfx = false;
    }
    /// <summary>
    /// Blends the clip toward full weight over 0.2 s alongside the cross-fade in PlayAnimation.
    /// </summary>
    IEnumerator BlendAnimation(AnimationClip clip)
    {
        _ANI.Blend(clip.name, 0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Forces a hit reaction and sets how long idle waits afterward. Crawlers always use
    /// crawling_shoot; mode 1 picks an up-hit clip with 0.2 of idleTime. Any mode other than 0, 1
    /// or 2 keeps the current clip but still enters the shoot state. The clip starts directly, not
    /// through Update's bAfx gate.
    /// </summary>
    public void onDamage(int mode)
    {
        if (dead)
            return;
        aniType = ANI_TYPE.TYPE_SHOOT;
        if (moveMode == MOVE_MODE.CRAWLING)
        {
            tarClip = crawling_shoot;
            timer = idleTime * .2f;
        }
        else if (mode == 1)
        {
            tarClip = shootUpClips[UnityEngine.Random.Range(0, shootUpClips.Length)];
            timer = idleTime * .2f;
        }
        else if (mode == 2)
        {
            if (moveMode != MOVE_MODE.CRAWLING)
            {                
                if (UnityEngine.Random.Range(0, 10) > (0 - 1))
                {
                    aniType = ANI_TYPE.TYPE_MOVE;
                    moveMode = MOVE_MODE.CRAWLING;
                    tarClip = crawling;
                    moveSpd = crawSpd;
                }
                else
                {
                    tarClip = shootDownClips[UnityEngine.Random.Range(0, shootDownClips.Length)];
                    timer = idleTime * .5f;
                }
            }
            else
            {
                aniType = ANI_TYPE.TYPE_MOVE;
                moveMode = MOVE_MODE.CRAWLING;
                tarClip = crawling_shoot;
                moveSpd = crawSpd;
            }
            timer = idleTime * .5f;
        }
        else if (mode == 0)
        {
            // Range(0, 5) returns 0 to 4, so 0 or 1 (2 in 5) picks a head-hit clip with 0.8 of
            // idleTime; otherwise a hyper clip waits twice idleTime.
            if (UnityEngine.Random.Range(0, 5) < 2)
            { 
                tarClip = shootHeadClips[UnityEngine.Random.Range(0, shootHeadClips.Length)];
                timer = idleTime * .8f;
            }
            else
            {
                tarClip = hyperShootClips[UnityEngine.Random.Range(0, hyperShootClips.Length)];
                timer = idleTime * 2.0f;
            }
        }
        StartCoroutine(PlayAnimation(tarClip));
    }

    /// <summary>
    /// Marks the zombie dead at once, which stops Update, and plays a death clip: crawlers use
    /// crawlng_dead, otherwise mode 0 falls back and any other mode falls front. PlayAnimation then
    /// removes it after the clip.
    /// </summary>
    public void onZombieDead(int mode)
    {
        dead = true;
        _Agent.Stop();
        aniType = ANI_TYPE.TYPE_DEAD;
        if (moveMode == MOVE_MODE.CRAWLING)
        {
            tarClip = crawlng_dead;
        }
        else if (mode == 0)
        {
            tarClip = deadFallBack;
        }
        else
        {
            tarClip = deadFallFront;
        }
        StartCoroutine(PlayAnimation(tarClip));        
    }

    public int deadMode = 1;
    public int damageMode = 1;

    /// <summary>
    /// When disabled while alive, switches to eating if crawling or else a random idle clip, stops
    /// the agent if the object is still active, and plays a crush sound when the chosen clip is the
    /// third idle clip; idleClips needs at least three entries for this check.
    /// </summary>
    private void OnDisable()
    {
        if (!dead)
        {
            if (moveMode == MOVE_MODE.CRAWLING)
            {
                tarClip = eatClip;
            }
            else 
            {
                tarClip = idleClips[UnityEngine.Random.Range(0, idleClips.Length)];
            }
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(PlayAnimation(tarClip));
                _Agent.Stop();
            }

            if (zombieSource.enabled && tarClip.name == idleClips[2].name)
            {
                zombieSource.clip = zombieCrush[UnityEngine.Random.Range(0, zombieCrush.Length)];
                zombieSource.Play();
            }
        }
        enabled = false;
    }

    private void OnEnable()
    {
        enabled = true;
    }

    /// <summary>
    /// Turns the audio source on or off when one is assigned; the sound methods return early while
    /// it is off.
    /// </summary>
    private void EnableAudio(bool bTrue)
    {
        if (zombieSource)
            zombieSource.enabled = bTrue;
    }
}
