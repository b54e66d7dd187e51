/*
 * Moves a projectile along a fixed velocity once shoot is called and raycasts each frame's step
 * for hits. Before the bullet flies, shoot casts one long ray to find the body part it will
 * strike. That ray's result sets the damage, and it can tell FollowBullet to follow a killing
 * shot. Each frame, Update deactivates the bullet when its lifetime ends. Otherwise it moves the
 * bullet. A hit on the enemy layer reports damage or an explosion to FPSGamemaster, plays hit
 * effects and sound, and deactivates the bullet so Spawer's pool can hand it out again.
 */
using UnityEngine;

public class SimpleBullet : MonoBehaviour {
    public BulletType bulletType;
	public float damage = 10;
	public float speed = 300;
	public float lifeTime = 1;
    public float spawnTime;
    public float dist = 10000;
    public float damageDis = 2;

    private Transform creater;

    private int damageMode;
    /// <summary>
    /// Part index taken from the last character of the hit object's name, used only for legs and
    /// tails.
    /// </summary>
    private int NO;
    
    Vector3 mImpluse;
    public float _DamageDis
    {
        get { return damageDis; }
    }

    public Transform _Creater
    {
        get { return creater; }
    }

    float flySpd;
    float dropBlood;
    //是否在飞行
    bool bFly;
    /// <summary>
    /// Records the owner and resets the lifetime clock. A reused pooled bullet starts its lifetime
    /// from here.
    /// </summary>
    public void InitBullet(Transform ts)
    {
        spawnTime = Time.time;
        creater = ts;
        
    }


    void Update()
    {
        if (!bFly) return;

        // With lifeTime 1, a bullet shot at 5.0 s deactivates on the first frame after 6.0 s.
        if (Time.time > spawnTime + lifeTime)
        {
            gameObject.SetActive(false);
            FollowBullet.instance.EndFollow();
        }
        updateImpluse();
    }


    //沿射击方向移动，命中时的处理
    void updateImpluse()
    {
        // Moves first, then casts back from the previous position along forward for the step
        // length, so nothing between the two positions is skipped. For example, speed 300 at 0.02
        // s per frame covers 6 units per step.
        Vector3 currentPos = transform.position;
        currentPos += (mImpluse * Time.deltaTime);
        transform.position = currentPos;
        RaycastHit hit;

        Ray ray = new Ray();
        ray.origin = currentPos - mImpluse * Time.deltaTime;
        ray.direction = transform.forward;
        if (Physics.Raycast(ray, out hit, mImpluse.magnitude * Time.deltaTime))
        {
            Transform roleTs = hit.transform.root;
            int layer = roleTs.gameObject.layer;
            // The root object's layer decides whether the hit counts as an enemy.
            if (layer == LayerController.instance.enemyLayer)
            {
                Vector3 HitPoint = hit.point;
                FPSGameData role = roleTs.GetComponent<FPSGameData>();


                // Damage counts only when the bullet has an owner and the root carries
                // FPSGameData; otherwise only hit effect 1 is shown.
                if (creater && null != role)
                {
                    // A BigBullet explodes at the hit point instead of dealing the precomputed
                    // direct damage.
                    if (bulletType == BulletType.BigBullet)
                    {
                        FPSGamemaster.Instance.Explode(HitPoint, this);
                    }
                    else
                    {
                        FPSGamemaster.Instance.onDamage(creater, roleTs, HitPoint, damageMode, dropBlood);
                    }
                    FPSGamemaster.Instance.onHitEffect(hit.point, hit.normal, 0);
                }
                else
                {
                    FPSGamemaster.Instance.onHitEffect(hit.point, hit.normal, 1);
                }
                FPSGamemaster.Instance.PlayExplodeSound(this);
                gameObject.SetActive(false);
                FollowBullet.instance.EndFollow();
            }
            else
            {
                FPSGamemaster.Instance.onHitEffect(hit.point, hit.normal, 1);
                FollowBullet.instance.EndFollow();
            }
            gameObject.SetActive(false);
        }
    }


    public void shoot(Vector3 direction, float spd)
    {
        // Flight is paused while the damage is precomputed, so Update cannot move the bullet with
        // a stale velocity.
        bFly = false;
        transform.rotation = Quaternion.LookRotation(direction);
        flySpd = spd;

        Ray ray = new Ray(transform.position, direction);
        GetRayCastHitInfo(ray);

 
        // direction is not normalized here, so its length scales the speed along with spd.
        mImpluse = direction * flySpd;
        bFly = true;
        spawnTime = Time.time;
    }


    
    private void GetRayCastHitInfo(Ray ray)
    {
        RaycastHit hit;
        // Only objects on the shootable layers within 5000 units count. With no hit, damageMode,
        // NO and dropBlood keep their values from the previous shot.
        if (Physics.Raycast(ray, out hit, 5000, LayerController.instance.shootableLayer))
        {
            CheckHitPart(hit.transform.name, out damageMode, out NO);
            CalDropBlood(hit.transform.root.GetComponent<FPSGameData>(), hit.point);
        }
    }


    //判断命中部位
    private void CheckHitPart(string hitName, out int damageMode, out int NO)
    {
        NO = 0;
        if (hitName.Contains("T_Head"))
        {
            damageMode = 0;
        }
        else if (hitName.Contains("T_Neck"))
        {
            damageMode = 1;
        }
        else if (hitName.Contains("T_Body"))
        {
            damageMode = 2;
        }
        else if (hitName.Contains("T_Leg"))
        {
            NO = GetPartNO(hitName);
            damageMode = 3;
        }
        else if (hitName.Contains("T_Tail"))
        {
            damageMode = 4;
            NO = GetPartNO(hitName);
        }
        else
        {
            damageMode = 5;
        }
    }

    int GetPartNO(string name)
    {
        // Parses only the final character, so a name ending in a non-digit makes int.Parse throw.
        return int.Parse(name.Substring(name.Length - 1, 1));
    }

    
    //计算伤害附加值
    private void CalDropBlood(FPSGameData fgd, Vector3 hitPoint)
    {
        float maxHealth = fgd.tmpl.maxHealth;
        dropBlood = damage;
        if (damageMode == 0)
        {
            dropBlood = maxHealth;
        }
        else if (damageMode == 1)
        {
            dropBlood *= 0.6f;
        }
        else if (damageMode == 2)
        {
            dropBlood *= 0.5f;
        }
        else if (damageMode == 3)
        {
            dropBlood *= 0.2f;
            float add = 0;
            if (NO == 1)
            {
                add = 1.0f;
            }
            else if (NO == 2)
            {
                add = 0.5f;
            }
            else if (NO == 3)
            {
                add = 0.25f;
            }
            dropBlood *= (1 + Mathf.Max(add, 0));
        }
        else if (damageMode == 4)
        {
            dropBlood *= 0.1f;
            float add = 0;
            if (NO == 1)
            {
                add = 1.0f;
            }
            else if (NO == 2)
            {
                add = 0.5f;
            }
            else if (NO == 3)
            {
                add = 0.25f;
            }
            else if (NO == 4)
            {
                add = 0.125f;
            }
            else if (NO == 5)
            {
                add = 0.1f;
            }

            dropBlood *= (1 + Mathf.Max(add, 0));
        }
        else
        {
            dropBlood *= 0.3f;
        }

        //击杀
        if (dropBlood >= fgd.tmpl.health)
        {


            FollowBullet.instance.SetFollowTarget(transform, hitPoint, flySpd);
        }
    }
}
