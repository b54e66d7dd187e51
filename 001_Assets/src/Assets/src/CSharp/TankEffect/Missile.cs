/*
 * A pooled projectile. Awake calls explode, so each instance starts hidden and inactive. shoot
 * activates it and sets an impulse, and Update then moves it by linecasts until a hit or until
 * maxLifeTime runs out. Each new hit and each timeout is reported to GameMaster's onMissileBoom.
 * explode resets lifetime, impulse, the hit list and busy, so the same object can be shot again.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("TankLogic/Missile")]
public class Missile : MonoBehaviour
{
    public enum Type
    {
        Normal,
        Cross,
        Shoot3,
    }

    /// <summary>
    /// True from shoot until explode.
    /// </summary>
    public bool busy;
    public int index;
    public float damage = 30;
    public bool useGravity = true;
    public float gravity = 25;
    public int maxHitCount = 1;
    public bool isMine;
    public Transform creater;
    public float checkRadius = 1.0f;
    public float maxLifeTime = 1;
    protected float mLifeTime;
    protected Vector3 mImpulse = Vector3.zero;
    /// <summary>
    /// Skips layers 10, 11, 12 and IgnoreObstacle. shoot rebuilds the mask so it also skips the
    /// creator's layer.
    /// </summary>
    protected int mCastMask = ~(1 << 10 | 1 << 11 | 1 << 12 | 1 << LayerMask.NameToLayer("IgnoreObstacle"));
    protected List<Transform> mHitObjs = new List<Transform>();

	void Awake() 
    {
        explode();
	}
    public float missleSpd = 100;
    void Update()
    {
        updateImpulse();

        // Checked before time is added. With maxLifeTime 1, the missile explodes on the first
        // frame after a full second has built up.
        if (mLifeTime >= maxLifeTime)
        {
            onCollision();
            return;
        }
        mLifeTime += Time.deltaTime;
    }

    void onCollision()
    {
        explode();
       
        GameMaster.Instance.onMissileBoom(this);
    }

    void onCollision(RaycastHit hit)
    {
        // An empty hit comes from the spawn overlap test in shoot. A multi-hit missile only
        // reports it, while a single-hit missile explodes.
        if (hit.transform == null)
        {
            if (maxHitCount > 1)
            {
                GameMaster.Instance.onMissileBoom(this);
            }
            else
                onCollision();
            return;
        }
        // Each object counts once, so contact that lasts several frames uses only one hit.
        if (mHitObjs.Contains(hit.transform))
        {
            return;
        }
        mHitObjs.Add(hit.transform);
        // Only layers 8 and 9 let the missile pass through. For example, with maxHitCount 3, two
        // layer-8 targets are reported without exploding, and the third target or any other layer
        // ends the flight at the hit point.
        if (mHitObjs.Count >= maxHitCount || (hit.transform.gameObject.layer != 8 && hit.transform.gameObject.layer != 9))
        {
            transform.position = hit.point;
            explode();
        }
       
        GameMaster.Instance.onMissileBoom(this);
    }

    void onHitEffect(RaycastHit hit)
    {
        GameData otherGameData = hit.transform.GetComponent<GameData>();
        if (otherGameData != null && creater != null)
        {
            // Pushes the target horizontally away from the shooter, since y is zeroed before
            // normalizing.
            Vector3 impulseDir = hit.transform.position - creater.position;
            impulseDir.y = 0;
            otherGameData.playImpulseEfx(impulseDir.normalized, hit.point);
        }
        else if (hit.transform.gameObject.layer == 0
              && creater == GameMaster.Instance.getMainPlayer())
        {
        }
    }

    void updateImpulse()
    {
        // A zero impulse marks an idle missile, which is the state explode leaves.
        if (mImpulse != Vector3.zero)
        {
            Vector3 velocity = Vector3.zero;
            if (useGravity)
            {
                mImpulse.y -= gravity * Time.deltaTime;
            }
            // Example: missleSpd 100, gravity 25 and a 0.02 s frame move it 2 units and lower its
            // vertical speed by 0.5.
            velocity = mImpulse * Time.deltaTime;
            RaycastHit hit;
            // Tests the whole step, so a fast missile cannot skip over thin colliders between
            // frames.
            if (Physics.Linecast(transform.position, transform.position + velocity, out hit, mCastMask))
            {
                onCollision(hit);
                onHitEffect(hit);
            }

            transform.position += velocity;
        }
    }

    // explode
    public void explode()
    {
        mLifeTime = 0;
        mImpulse = Vector3.zero;

        busy = false;
        gameObject.SetActive(false);
        transform.forward = Vector3.forward;
        mHitObjs.Clear();

        // hide all components
        foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>())
        {
            r.enabled = false;
        }

        // hide all efx
        foreach (ParticleRenderer r in GetComponentsInChildren<ParticleRenderer>())
        {
            r.enabled = false;
        }

        // hide all emitter
        foreach (ParticleEmitter e in GetComponentsInChildren<ParticleEmitter>())
        {
            e.emit = false;
        }
    }


    /// <summary>
    /// Needs creater set, because its layer goes into the mask.
    /// </summary>
    public void shoot(Vector3 pos, Vector3 dir)
    {
        mCastMask = ~(1 << 10 
                        | 1 << 11
                        | 1 << 12
                        | 1 << creater.gameObject.layer 
                        | 1 << LayerMask.NameToLayer("IgnoreObstacle"));

        mLifeTime = 0;
        mImpulse = dir.normalized * missleSpd;

        busy = true;
        gameObject.SetActive(true);
        transform.position = pos;
        transform.forward = dir.normalized;
        mHitObjs.Clear();

        // show all components
        foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>())
        {
            r.enabled = true;
        }

        // show all efx
        foreach (ParticleRenderer r in GetComponentsInChildren<ParticleRenderer>())
        {
            r.enabled = true;
        }
        // show all emitter
        foreach (ParticleEmitter e in GetComponentsInChildren<ParticleEmitter>())
        {
            e.emit = true;
        }

        // A 0.3-unit sphere catches a missile that spawns inside a collider, which a linecast
        // starting at that point would not detect.
        if (Physics.CheckSphere(pos, 0.3f, mCastMask))
        {
            onCollision(new RaycastHit());
        }
    }
}
