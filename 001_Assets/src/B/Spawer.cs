/*
 * Provides static spawning backed by the single instance that Awake registers. Bullets, effects,
 * sparks and attack-tip labels are pooled. Each spawn scans its list for a free entry, and only
 * when none is free does it instantiate from a prefab list indexed by the enum's numeric value.
 * New pooled objects are parented under a named root that is found or created by name. Enemies are
 * always instantiated fresh. Attack tips are UI labels placed by projecting a world point through
 * the main camera and back through the UI camera, then animated with tweens.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BulletPrefab
{
    public BulletType bulletType;
    public Transform prefab;
}

[System.Serializable]
public class EnemyPrefab
{
    public garvoTia.PreDefine.ENEMY_TYPE enemyType;
    public Transform prefab;
	public Texture2D[] skins;
}

[System.Serializable]
public class EffectPrefab
{
    public EFFECT_TYPE effectType;
    public Transform prefab;
}


public class Spawer : MonoBehaviour
{
    Camera uiCamera;

    /// <summary>
    /// Looks up the camera tagged UICamera on first use and caches it.
    /// </summary>
    Camera _UIcamera
    {
        get
        {
            if (null == uiCamera)
            {
                uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            }
            return uiCamera;
        }
    }

    Camera mainCamera;

    Camera _MainCamera
    {
        get
        {
            if (null == mainCamera)
            {
                mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
            }
            return mainCamera;
        }
    }
 
    /// <summary>
    /// Indexed by (int)BulletType, so element order must match the enum values; for example, a type
    /// with value 2 uses element 2.
    /// </summary>
    public List<BulletPrefab> bulletList;
    /// <summary>
    /// These static accessors go through instance, so they fail until some Spawer's Awake has run.
    /// </summary>
    static List<Transform> _Bullets
    {
        get
        {
            return instance.bullets;
        }
    }
    
    public List<EnemyPrefab> EnemyList;

    public List<EffectPrefab> effectList ;
    static List<Transform> _Effects
    {
        get
        {
            return instance.effects;
        }
    }
    

    public List<GameObject> attackTipList;
    static List<GameObject> _SparkList
    {
        get
        {
            return instance.sparkList;
        }
    }

    public GameObject sparkPrefab;
    public GameObject labelDamagePrefab;
    public GameObject attactTipPrefab;
    
    public List<Transform> bullets;
    public List<Transform> effects;
    public List<GameObject> sparkList;

    static Spawer instance;

    /// <summary>
    /// Registers this object as the instance and starts empty bullet, spark and tip lists,
    /// discarding any inspector contents of attackTipList. The effects list and the prefab lists
    /// keep their serialized values.
    /// </summary>
    void Awake()
    {
        Debug.LogError(name);
        instance = this;
        bullets = new List<Transform>();
        sparkList = new List<GameObject>();
        attackTipList = new List<GameObject>();
    }

    /// <summary>
    /// Plain instantiation with no pooling.
    /// </summary>
    public static Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
    {
        return Instantiate(prefab, pos, rot) as Transform;
    }

    public static Transform Spawn(BulletType bulletType, Vector3 pos, Quaternion rot)
    {
        Transform ts = null;


        // The first inactive bullet of the same type is reactivated. A reused bullet keeps its old
        // transform, so callers must place it themselves.
        foreach (Transform trans in _Bullets)
        {
            if (trans &&
                !trans.gameObject.activeSelf &&
                trans.GetComponent<SimpleBullet>().bulletType == bulletType)
            {
                ts = trans;
                ts.gameObject.SetActive(true);
                break;
            }
        }

        if (null == ts)
        {
            GameObject poolRoot = GameObject.Find("__E_BULLETS__");
            if (null == poolRoot)
            {
                poolRoot = new GameObject("__E_BULLETS__");
                poolRoot.name = "__E_BULLETS__";
            }
            int index = (int)bulletType;
            Transform prefab = instance.bulletList[index].prefab;
            ts = Instantiate(prefab, pos, rot) as Transform;
            ts.parent = poolRoot.transform;
            // Numbered by the pool size before adding, so the third bullet created is BULLET_2.
            ts.name = "BULLET_" +_Bullets.Count;
            SimpleBullet simpleBullet = ts.GetComponent<SimpleBullet>();
            simpleBullet.bulletType = bulletType;

            _Bullets.Add(ts);
        }
        if (bulletType == BulletType.ShootGunBullet)
        {
        }
        else if (bulletType == BulletType.BigBullet)
        {
            // A BigBullet restarts its child emitters, clearing old particles first.
            var emitters = ts.GetComponentsInChildren<ParticleEmitter>();
            foreach (var emitter in emitters)
            {
                emitter.ClearParticles();
                emitter.Emit();
            }
        }
        else
        {
            
        }
        return ts;
    }



    //得到武装分子
    public static Transform Spawn(garvoTia.PreDefine.ENEMY_TYPE enemyType, Vector3 pos, Quaternion rot)
    {
        
        int index = (int)enemyType;

        EnemyPrefab ep = instance. EnemyList[index];

        return Instantiate(ep.prefab, pos, rot) as Transform;
    }

    

    public static Transform Spawn(EFFECT_TYPE effectType, Vector3 pos,Quaternion rot)
    {
        Transform ts = null;
        // An effect is free when its first child's particle system has stopped and its EffectType
        // matches. A reused effect is returned without being moved.
        foreach (Transform trans in _Effects)
        {
            if (trans &&
                !trans.GetChild(0).particleSystem.isPlaying &&
                effectType == trans.GetComponent<EffectType>().type)
            {
                ts = trans;
                break;
            }
        }

        if (null == ts)
        {
            GameObject poolRoot = GameObject.Find("__S_BLOODS__");
            if (null == poolRoot)
            {
                poolRoot = new GameObject("__S_BLOODS__");
                poolRoot.name = "__S_BLOODS__";
            }
            int index = (int)effectType;
            Transform prefab = instance.effectList[index].prefab;
            ts = Instantiate(prefab, pos, rot) as Transform;
            ts.parent = poolRoot.transform;
            ts.name = "BLOOD_" + _Bullets.Count;
            _Effects.Add(ts);
        }
        return ts;
    }


    public static Transform SpawnSpark(Vector3 pos, Quaternion rot)
    {
        GameObject spark = null;
        foreach (GameObject trans in _SparkList)
        {
            // A spark is free once its emitter's emit flag is off. A reused spark is returned as
            // is, without being moved or re-emitted.
            if(!trans.particleEmitter.emit)  
            {
                spark = trans;
                break;
            }
        }

        if (null == spark)
        {
            spark = Instantiate(instance.sparkPrefab, pos, rot) as GameObject;
            spark.name = "Spark__" + _SparkList.Count;
            GameObject poolRoot = GameObject.Find("__SPARKS__");
            if (null == poolRoot)
            {
                poolRoot = new GameObject("__SPARKS__");
                poolRoot.name = "__SPARKS__";
            }
            spark.transform.parent = poolRoot.transform;
            _SparkList.Add(spark);
        }

        return spark.transform;
    }

    /// <summary>
    /// A tip is free once its previous alpha fade has reached 0.
    /// </summary>
    public static UILabel SpawnAttackTip(Vector3 pos, int damageMode)
    {
        GameObject atTip = null;
        foreach (GameObject tip in instance.attackTipList)
        {
            if (tip.GetComponent<TweenAlpha>().alpha <= 0)
            {
                atTip = tip;
                break;
            }
        }

        if (null == atTip)
        {
            atTip = Instantiate(instance.attactTipPrefab) as GameObject;
            Vector3 uiPos = WorldToUI(pos);
            atTip.transform.position = uiPos;
            atTip.name = "Label_AttackTip_" + Time.time;
            atTip.transform.parent = AttackTipMgr.instance.transform;
            instance.attackTipList.Add(atTip);
        }


        // Each tip is placed one unit above the world point. It then rises 10 local units over 0.7
        // s after 0.1 s and fades from 1 to 0 over 0.5 s after 0.12 s. The scale tween has
        // duration 0, so the label jumps straight to scale 20.
        Vector3 uiposs = WorldToUI(pos + Vector3.up * 1);

        atTip.transform.position = uiposs;
        Vector3 tweenPos = atTip.transform.localPosition + Vector3.up * 10;
        TweenPosition tp = TweenPosition.Begin(atTip, 0.7f, tweenPos);
        tp.delay = 0.1f;
        TweenAlpha ta = TweenAlpha.Begin(atTip, 0.5f, 0);
        ta.delay = 0.12f;
        ta.from = 1;
        ta.to = 0;
        TweenScale ts = TweenScale.Begin(atTip, 0.2f, Vector3.one * 20);
        ts.duration= 0;
        ts.from = Vector3.one * 14;
        ts.to = Vector3.one * 20;
        return atTip.GetComponent<UILabel>();
    }

    /// <summary>
    /// Converts a world point to a screen point with the main camera, then to a UI world point with
    /// the UI camera. Setting z to 0 flattens it onto the UI plane.
    /// </summary>
    static Vector3 WorldToUI(Vector3 worldPos)
    {
        Vector3 screenPos = instance._MainCamera.WorldToScreenPoint(worldPos);
        Vector3 uiPos = instance._UIcamera.ScreenToWorldPoint(screenPos);
        uiPos.z = 0;
        return uiPos;
    }
}
