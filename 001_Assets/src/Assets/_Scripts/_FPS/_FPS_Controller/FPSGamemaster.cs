/*
 * Runs a single-player FPS match. On the first Update it spawns the main player and starts a
 * coroutine that shows a 3-2-1-GO countdown and then places enemy spawners wave by wave. While the
 * match is playing, Update counts gameTimer down and ends the match once kills reach maxBotNumber
 * or time runs out; the main player's death ends it too. The public methods record respawns and
 * deaths, scale damage, apply explosions and spawn hit effects, with damage passed on to each
 * target's FPSGameData. mPlayers maps player ids to transforms and is the set walked by
 * explosions, sound toggling and unloading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Timers;
public class FPSGamemaster : BaseMono
{
    public Camera viewCamera;
    public UILabel labelReadTime;
    public AudioSource explodeAudio;

    public PlayerTmpl tmpl;
    public Transform GunPrefabControllerPrefab;
    public Transform EnemyRespawnPrefab;

    /// <summary>
    /// bGameInit makes setup run once on the first Update. bGamePlaying gates the timer and the end
    /// check. bGameEnd starts true and turns false only when the countdown finishes.
    /// </summary>
    public bool bGameInit=false;
    public bool bGamePlaying = false;
    public bool bGameEnd = true;
    Transform mainPlayerTr;
    public Transform _MainPlayer{get{return mainPlayerTr;}}
    public int kills=0;
    public List<EnemyRespawn> mEnemyRespawn;
    Transform respawnRoot;
    Dictionary<string, Transform> mPlayers;
    public Dictionary<string, Transform> _MPlayers { get { return mPlayers; } }
    public int curSelectLevel = 1;
    public int maxBotNumber = 1;
    /// <summary>
    /// 20 * 60 = 1200 seconds. gameTimer is reset to this in createMainPlayer and counts down from
    /// it.
    /// </summary>
    float maxGameTime = 20 * 60;
    float gameTimer = 0;
    public SignalSender beginSignal;
    public SignalSender dsSignal;

    /// <summary>
    /// Assigned in Awake, so it holds whichever instance woke last.
    /// </summary>
    public static FPSGamemaster Instance = null;
    public garvoTia.PreDefine.FPSLevel fpsLevel;
    private void Awake()
    {
        labelReadTime.text = string.Empty;
        Instance = this;
        mPlayers = new Dictionary<string, Transform>();
        viewCamera.gameObject.SetActive(false);
    }
    void Start()
    {
        mEnemyRespawn = new List<EnemyRespawn>();
    }
    void Update()
    {
        
        // On the first frame the UI is told the game is initialising before the player is created.
        // On later frames only the timer and end check run, and only while playing.
        if (!bGameInit)
        {
            bGameInit = true;
            GameUIListener.instance.onGameInit();
            OnInitGame();
        }
        else
        {
            if(!bGamePlaying)
                return;
            //记录游戏时间
            gameTimer -= Time.deltaTime;
            GameUIListener.instance.onUpdateGameTimer(gameTimer);
            checkGameEnd();
        }
    }

    public bool isGameEnded()
    {
        return bGameEnd;
    }

    void checkGameEnd()
    {
        // For example, with maxBotNumber 5 the match ends on the fifth kill. Because bGamePlaying
        // is cleared in OnGameOver, Update stops calling this afterwards.
        if (kills >= maxBotNumber || gameTimer <= 0)
        {
            OnGameOver();
        }
    }

    void OnGameOver()
    {
        bGamePlaying = false;
        // bGamePlaying was just cleared, so this sets bGameEnd to true.
        bGameEnd = !bGamePlaying;
        //延时清空敌人
        UnLoad();
        //记录游戏记录
        SaveGameRecord();
        // Invoke finds the method by name after 2 seconds, so renaming ShowGameOverUI silently
        // stops the game-over UI.
        Invoke("ShowGameOverUI", 2f);
    }

    void ShowGameOverUI()
    {
        if (mEnemyRespawn != null)
        {
            foreach (var v in mEnemyRespawn)
            {
                v.SendMessage("EnableAudio", false);
            }
        }
        GameUIListener.instance.OnGameOver();
    }

    void SaveGameRecord()
    {
        // The win flag comes from SingleMaster's kill info rather than the local kills field: the
        // match counts as won when those kills reach maxBotNumber.
        SingleMaster.UpdateGameRecord(SingleMaster.i.mKillInfo.kills >= maxBotNumber);
    }

    void UnLoad()
    {
        // Unity's bool conversion skips destroyed transforms. BroadcastMessage calls any OnDisable
        // method on each player and its children.
        foreach (var v in mPlayers.Values)
        {
            if(v)
            v.BroadcastMessage("OnDisable");
        }
    }

    //初始化玩家
    void OnInitGame()
    {
        // Kill info is reset before the player exists, so the record starts at zero for this
        // match.
        SingleMaster.i.mKillInfo.Reset();
        createMainPlayer();
    }


    //创建玩家
    void createMainPlayer()
    {
        // The timer is reset and shown before the countdown, but it only starts falling once the
        // coroutine sets bGamePlaying.
        gameTimer = maxGameTime;
        GameUIListener.instance.onUpdateGameTimer(gameTimer);

        fpsLevel = SingleMaster.i.selectFPLevel;
        curSelectLevel = fpsLevel.level;
        maxBotNumber = fpsLevel.enemys;
        Debug.LogError(curSelectLevel + "_____________createMainPlayer_");
        // Needs a scene object tagged RespawnRoot, with a PLAYERPOS child named by
        // fpsLevel.playerPos. Otherwise the lookups return null and the following accesses throw.
        respawnRoot = GameObject.FindWithTag("RespawnRoot").transform;
        
        Debug.LogError(fpsLevel.playerPos);
        Transform playerPos = respawnRoot.Find("PLAYERPOS/"+fpsLevel.playerPos);

        
        // A fixed key for the main player in mPlayers. Dictionary.Add throws if the same id is
        // added again.
        string id = "000000&M&";
        mainPlayerTr = Spawer.Spawn(GunPrefabControllerPrefab,playerPos.position,playerPos.rotation);
        
        _MinimapScript.ResetTarget(mainPlayerTr);

        mainPlayerTr.gameObject.layer = LayerController.instance.playerLayer;

        
        mainPlayerTr.GetComponent<FPSGameData>().playerid = id;
        mainPlayerTr.GetComponent<FPSGameData>().onPlayerRespawn();

        
        mPlayers.Add(id, mainPlayerTr);

        // The shared template's stats are overwritten with fixed values. Its damage of 20 feeds
        // every damage formula below where the main player attacks.
        PlayerTmpl tmplc = GameServer.i.myPlyData.tmpl;
        tmplc.health = 100;
        tmplc.maxHealth = 100;
        tmplc.damage = 20;
        tmplc.armor = 5;
        tmplc.speed = 6;
        mainPlayerTr.GetComponent<FPSGameData>().tmpl = tmplc;
        // The player prefab must contain GunCamera/GunPrefab with a WeaponController.
        mainPlayerTr.Find("GunCamera/GunPrefab").GetComponent<WeaponController>().SwitchSweapon(SingleMaster.i.GetCurWeapon().transform);

        mainPlayerTr.SendMessage("EnableAudio", GameServer.i.cfg.bOpenSound,SendMessageOptions.DontRequireReceiver);

        GameUIListener.instance.SetMainPlayer(mainPlayerTr);
        StartCoroutine(createEnemyRespawn());
    }
    /// <summary>
    /// Counts down from readTime 3, showing num3, num2, num1 and numGO; the loop exits when
    /// readTime reaches -1, after four steps. Each step waits 0.2 s for the scale tween, then 0.6 +
    /// (0.2 + 0.1) = 0.9 s, so 1.1 s per step after an initial 1 s wait.
    /// </summary>
    IEnumerator createEnemyRespawn()
    {
        bool bCanInit = false;
        float readTime = 3;
        yield return new WaitForSeconds(1);
        Color textCl = labelReadTime.GetComponent<UILabel>().color;
        bool bPlaySound = GameServer.i.cfg.bOpenSound;
        while(!bCanInit)
        {
            if(readTime>0)
            {
                labelReadTime.text = "num"+Mathf.CeilToInt(readTime);
            }
            else
            {
                labelReadTime.text = "numGO";//"现在" 
            }
            if(bPlaySound)
            dsSignal.BeginSendSignals(this);
            float duration = 0.2f;
            TweenScale ts = TweenScale.Begin(labelReadTime.gameObject, duration, Vector3.one * 6);
            ts.delay = 0;
            ts.from = Vector3.one * 3;
            yield return new WaitForSeconds(duration);

            // The GO sound is chosen by comparing the label text, so this string must match the
            // one set above.
            if(labelReadTime.text == "numGO" && bPlaySound)
            {
                beginSignal.BeginSendSignals(this);
            }
            
            duration = 0.6f;
            TweenAlpha ta = TweenAlpha.Begin(labelReadTime.gameObject, duration, 0.3f);
            ta.delay = ts.duration + 0.1f;
            ta.from = 1.0f;
            
            yield return new WaitForSeconds(duration+ta.delay);
            readTime--;
            if(readTime <= -1)
            {
                bCanInit = true;
                labelReadTime.text = string.Empty;
            }
            else
            {
                // The alpha tween left the label at 0.3 alpha, so the original colour is restored
                // before the next number.
                labelReadTime.GetComponent<UILabel>().color = textCl;
            }
        }
        // Play starts only after the countdown, which is when gameTimer begins to fall.
        bGamePlaying = true; bGameEnd = false;
        int waveCount = fpsLevel.waveCount;
        // An existing _SPWN_ROOT_ object is reused; otherwise one is created to parent the
        // spawners.
        GameObject _SPWN_ROOT = GameObject.Find("_SPWN_ROOT_");
        if (null == _SPWN_ROOT)
        {
            _SPWN_ROOT = new GameObject();
            _SPWN_ROOT.name = "_SPWN_ROOT_";
        }
        ConfigParser cfg = GameServer.i.cfg;
        Transform spawnRoot = respawnRoot;
        // Spawning stops early if the match ends between waves, and each wave waits
        // fpsLevel.spanTime before the next.
        for(int i=0;i<waveCount && bGamePlaying;i++)
        {
            garvoTia.PreDefine.FPSWave wave = fpsLevel.GetWaveByIndex(i);
            // wave.spanPos is a child path under the respawn root. That child must carry an
            // EnemyRespawnInfo component for the route.
            Transform spawnPosTr = spawnRoot.Find(wave.spanPos);

            Transform spawnPoint = Spawer.Spawn(EnemyRespawnPrefab, spawnPosTr.position, spawnPosTr.rotation);
            spawnPoint.parent = _SPWN_ROOT.transform;
            spawnPoint.name = "ENEMY_SPAWN" + wave.NO;
            EnemyRespawn eSpawn = spawnPoint.GetComponent<EnemyRespawn>();
            //为敌人布置路线
            eSpawn._RespawnInfo = spawnPosTr.GetComponent<EnemyRespawnInfo>();
            eSpawn.enemyLayer = LayerMask.NameToLayer("Group2");
            eSpawn._RespawnRoot = respawnRoot;
            eSpawn.SetWave(wave);
            //设置该创建器中出生的敌人的种类
            spawnPoint.GetComponent<EnemyRespawn>().num = i + 1;
            mEnemyRespawn.Add(spawnPoint.GetComponent<EnemyRespawn>());
            spawnPoint.SendMessage("EnableAudio", cfg.bOpenSound);
            yield return new WaitForSeconds(fpsLevel.spanTime);
        }
        // If the match ended while waves were spawning, this leaves bGameEnd true; otherwise it
        // stays false.
        bGameEnd = !bGamePlaying;
    }

    void OnLevelWasLoaded(int iLevel)
    {

    }

    void OnApplicationQuit()
    {
        

    }

    /// <summary>
    /// Stops the countdown and wave coroutines, switches GameServer back to single mode and resets
    /// player data before loading the garage scene.
    /// </summary>
    public void returnRoomList()
    {
        this.StopAllCoroutines();
        clear();
        GameServer GS = GameServer.i;
        if (null != GS)
        {
            GS.mode = GAME_MODE.GM_SINGLE;
            GS.myPlyData.reset();
        }
        LoadSceneMgr.LoadScene("Garage_Single");
    }

    void clear()
    {
        
        GameServer GS = GameServer.i;
        // Returns early when there is no GameServer; otherwise it stops coroutines again.
        if (null == GS) return;
        StopAllCoroutines();
    }

    public void onPlayerRespawn(string playerid, Transform ts)
    {
        ts.GetComponent<FPSGameData>().onPlayerRespawn();
        // Add throws on a duplicate id. The main player is already registered in createMainPlayer,
        // so its id must not come through here.
        mPlayers.Add(playerid, ts);
        if (ts != _MainPlayer)
        {
            ts.SendMessage("EnableAudio", GameServer.i.cfg.bOpenSound,SendMessageOptions.DontRequireReceiver);
        }
    }
    //玩家死亡统一管理
    public void onPlayerDead(Transform att, Transform ts)
    {
        // Only kills made by the main player count toward the end condition. The two checks are
        // independent, so a kill and a death can both be handled in one call.
        if (att == _MainPlayer)
        {
            kills++;
            GameUIListener.instance.OnPlayerDead(att, ts);
        }
        if (ts == _MainPlayer)
        {
            OnGameOver();
        }
        // Game-over handling for the main player runs before its own FPSGameData death logic.
        FPSGameData gd = ts.GetComponent<FPSGameData>();
        gd.OnPlayerDead();
    }

    public void PlayExplodeSound(SimpleBullet bullet)
    {
        if (bullet.bulletType == BulletType.BigBullet)
        {
            explodeAudio.transform.position = bullet.transform.position;
            explodeAudio.Play();
        }
    }

    /// <summary>
    /// Each living player on a different layer from the bullet's creator is checked. Distance is
    /// measured horizontally only, and r = 1 - distance / _DamageDis must exceed 0.2. For example,
    /// with _DamageDis 10, a target 5 away gets r = 0.5, while one 8 or more away gets nothing.
    /// </summary>
    public void Explode(Vector3 pos,SimpleBullet bullet)
    {
        FPSGameData atd = bullet._Creater.GetComponent<FPSGameData>();

        foreach (var v in mPlayers)
        {
            var ts = v.Value;
            if(ts.GetComponent<FPSGameData>().dead || ts.gameObject.layer == atd.gameObject.layer)
                continue;
            Vector3 d = pos - ts.position;
            d.y = 0;
            float m = d.magnitude;
            float r = 1f-m / bullet._DamageDis;
            if(r>0.2f)
            {
                onDamage(bullet._Creater, ts, bullet, r, 0);
            }
        }
    }
    public void onDamage(Transform att, Transform ts, SimpleBullet bullet,float rate = 1,int hitLayer= 0)
    {
        if(ts.GetComponent<FPSGameData>().dead)
            return;
        // The main player takes bullet.damage * 0.2 * rate plus the attacker's damage * 0.2,
        // unscaled by rate. For bullet 50, rate 0.5 and attacker damage 20, that is 5 + 4 = 9.
        // Other targets take (20 + 50) * 0.5 = 35.
        if (ts == _MainPlayer)
        {
            GameUIListener.instance.PlayBloodEffect();
            FPSGameData fgd = ts.GetComponent<FPSGameData>();
            fgd.OnDamage(att, bullet.damage*0.2f*rate+ att.GetComponent<FPSGameData>().tmpl.damage*0.2f);
            GameUIListener.instance.UpdatePlayerStatus();
        }
        else
        {
            //爆炸伤害
            FPSGameData fgd = ts.GetComponent<FPSGameData>();
            fgd.OnDamage(att, att.GetComponent<FPSGameData>().tmpl.damage*rate+bullet.damage*rate);
        }
    }
    public void onDamage(Transform att, Transform ts, SimpleBullet bullet,int damageMode,Vector3 hitPoint,int NO = 0)
    {
        if(ts.GetComponent<FPSGameData>().dead)
            return;
        //受伤者
        
        //受伤基数
        FPSGameData gd = ts.GetComponent<FPSGameData>();
        // Hit zones 0 to 5 scale the damage from 2 down to 0.1, and any other mode keeps 1. A
        // nonzero NO adds (5 - NO) / 5, clamped at 0. For a head shot with NO 1 and bullet damage
        // 30: 30 * 2 * 1.8 = 108.
        float baseRate = 1;
        if(damageMode == 0)//头部伤害
        {
            baseRate = 2f;
        }
        else if(damageMode == 1)//腹部
        {
            baseRate = 0.8f;
        }
        else if(damageMode == 2)//左右大臂
        {
            baseRate = 0.6f;
        }
        else if(damageMode == 3)//左右小臂
        {
            baseRate = 0.3f;
        }
        else if(damageMode == 4)//左右大腿
        {
            baseRate = 0.2f;
        }
        else if(damageMode == 5)//左右小腿
            baseRate = 0.1f;
        if(NO!=0)
        {
            float level = (5f-NO)/5f;
            
            baseRate *= 1f+Mathf.Max(level,0);
        }

        //播放伤害数字
        UILabel attst = Spawer.SpawnAttackTip(hitPoint,damageMode);
        // The tip text is a language-table lookup keyed by DM plus the zone number.
        attst.text = DataMgr.lan.str("DM" + damageMode);//0(没伤害) 1（非常弱） 2（弱）  3（普通）  4（伤害）  5（重伤）
        gd.OnDamage(att, bullet.damage*baseRate, damageMode);
    }
    public void onDamage(Transform att, Transform ts,Vector3 hitPoint, int damageMode,float damage)
    {
        // Applies the given damage unscaled, always passing zone 0 to FPSGameData whatever
        // damageMode the tip showed.
        if(ts.GetComponent<FPSGameData>().dead)
            return;
        UILabel attst = Spawer.SpawnAttackTip(hitPoint,damageMode);
        attst.text = DataMgr.lan.str("DM" + damageMode);//0(没伤害) 1（非常弱） 2（弱）  3（普通）  4（伤害）  5（重伤）
        FPSGameData gd = ts.GetComponent<FPSGameData>();
        gd.OnDamage(att, damage, 0);
    }
    //爆炸伤害用此方法
    public void onDamage(Transform att, Transform ts)
    {
        if(ts.GetComponent<FPSGameData>().dead)
            return;
        FPSGameData gd = ts.GetComponent<FPSGameData>();
        // Uses the attacker's template damage times 100. With the main player's 20, that is 2000.
        gd.OnDamage(att, att.GetComponent<FPSGameData>().tmpl.damage*100);
        if(ts == _MainPlayer)
        {
            GameUIListener.instance.UpdatePlayerStatus();
            GameUIListener.instance.PlayBloodEffect();
        }
    }






    /// <summary>
    /// Other players leave mPlayers and are destroyed after 2 seconds. The main player stays
    /// registered, with only its marker and gun hidden.
    /// </summary>
    public void onDestroyPlayer(Transform target)
    {
        Debug.LogError("onDestroyPlayer______________" + target.name);
        string id = target.GetComponent<FPSGameData>().playerid;
        if (target != mainPlayerTr)
        {
            mPlayers.Remove(id);
            Destroy(target.gameObject, 2);
        }
        else
        {
            target.Find("_MARK").gameObject.SetActive(false);
            target.Find("GunCamera/GunPrefab").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Type 0 spawns blood at a random scale of 0.3 to 0.8; any other type spawns a spark. Both are
    /// pushed 0.3 along the normal and face along it.
    /// </summary>
    public void onHitEffect(ContactPoint cp,int type)
    {
        Transform hit = null;
        if(type == 0)
        {
            hit = Spawer.Spawn(EFFECT_TYPE.BLOOD_NORMAL, Vector3.zero, Quaternion.identity);
            hit.position = cp.point+cp.normal*0.3f;
            hit.rotation = Quaternion.LookRotation(cp.normal);
            hit.localScale = Vector3.one*UnityEngine.Random.Range(0.3f,0.8f);
        }
        else
        {
            hit = Spawer.SpawnSpark(Vector3.zero, Quaternion.identity);
            hit.position = cp.point+cp.normal*0.3f;
            hit.rotation = Quaternion.LookRotation(cp.normal);
        }
        hit.GetComponent<EmitParticle>().Init();
    }
    public void onHitEffect(Vector3 cp,Vector3 normal,int type)
    {
        Transform hit = null;
        if(type == 0)
        {
            hit = Spawer.Spawn(EFFECT_TYPE.BLOOD_NORMAL, Vector3.zero, Quaternion.identity);
            hit.position = cp+normal*0.3f;
            hit.rotation = Quaternion.LookRotation(normal);
            hit.localScale = Vector3.one*UnityEngine.Random.Range(0.3f,0.8f);
        }
        else
        {
            hit = Spawer.SpawnSpark(Vector3.zero, Quaternion.identity);
            hit.position = cp+normal*0.3f;
            hit.rotation = Quaternion.LookRotation(normal);
        }
        hit.GetComponent<EmitParticle>().Init();
    }
    public void SwitchWeapon(Transform target)
    {
        // Replaces the gun with the next weapon prefab from SingleMaster.
        target.Find("GunCamera/GunPrefab").GetComponent<WeaponController>().SwitchSweapon(SingleMaster.i.GetNextWeaponPrefab().transform);
    }

    public void ReloadBullets(Transform target)
    {
        // The argument is overwritten, so this reloads the main player's gun whatever target is
        // passed.
        target = _MainPlayer;
        target.Find("GunCamera/GunPrefab/Body").GetComponent<GunAnimation>().Reload();
    }

    public void EnablePlayersSound(bool bTrue)
    {
        if (mPlayers!=null && mPlayers.Count>0)
        {
            foreach (var v in mPlayers.Values)
            {
                v.SendMessage("EnableAudio", bTrue, SendMessageOptions.DontRequireReceiver);
            }
        }
        if (mEnemyRespawn!=null)
        {
            foreach (var v in mEnemyRespawn)
            {
                // This call has no DontRequireReceiver option, so Unity logs an error for any
                // spawner without an EnableAudio method.
                v.SendMessage("EnableAudio", bTrue);
            }
        }

        _UICamera.SendMessage("EnableAudio", bTrue, SendMessageOptions.DontRequireReceiver);
    }
}
