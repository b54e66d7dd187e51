/*
 * Holds one tank's combat state and drives its on-screen presentation in Unity. Damage, healing
 * and aura calls change the health, armor, damage and speed stored in template, and most of these
 * paths then report to GameMaster.Instance.onPlayerStatsChanged. Aura slots are built in Start and
 * ticked each frame in Update; onAuraStart and onAuraDead apply and undo each aura's changes in
 * matching pairs. Update also places the overhead health bar and an edge-of-screen direction
 * marker. Body fading runs through InvokeRepeating on fadeOutImpl or fadeInImpl, and
 * resetBodyAlpha needs onBodyChanged to have cached the original shaders first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/*------------------------------------------------
 *
 * GameData
 * 
 * ----------------------------------------------*/

[AddComponentMenu("TankLogic/GameData")]
public class GameData : BaseMono
{
    /// <summary>
    /// Clips are picked by index: 0 for a survived hit, 1 for a killing hit, 2 for the fire effect,
    /// so at least three entries are needed.
    /// </summary>
    public AudioClip[] hitEffectClips;

    /// <summary>
    /// Live stats for the damage, healing and aura code; onDataChanged replaces the whole object.
    /// </summary>
    public PlayerTmpl template = new PlayerTmpl();

    public bool dead = false;
    public int playerID = 0;

    /// <summary>
    /// Start resets these loose stat fields, but the damage and healing methods read and write
    /// template's values.
    /// </summary>
    public float maxHealth = 100;
    public float curHealth = 100;
    public float baseArmor = 10;
    public float currArmor = 10;
    public float baseDamage = 40;
    public float currDamage = 40;
    public float baseSpeed = 4;

    public Transform auraBoard;
    public Transform damageSmoke;
    public Transform fireEffect;
    /// <summary>
    /// Child that Update holds at ground height under the tank while it is unparented; death
    /// detaches it and fadeOutWhenDeath or onPlayerDestroy reattach it.
    /// </summary>
    public Transform unrotates;

    public TextMesh charName;
    public Transform charRank;

    /// <summary>
    /// One slot per aura type, indexed by the enum value cast to int; a slot counts as active while
    /// its remain is above zero.
    /// </summary>
    public GameAura[] auras;
    /// <summary>
    /// Aura list used by hasAura outside single games; within this class only stealthAuraEffect
    /// adds to it, and resetAuraEffect clears it.
    /// </summary>
    public List<GameAura.Type> gameAuras = new List<GameAura.Type>();

    /// <summary>
    /// Raised by rendererVisible and lowered by rendererInvisible; playFireEffect does nothing
    /// while it is zero or below.
    /// </summary>
    protected int mRenderCounter;
    protected Transform mTankBody;
    protected Shader mTransparentShader;
    private Transform mark;

    /// <summary>
    /// Shared size factor for the health bar and the UI-space box that the direction marker is kept
    /// inside.
    /// </summary>
    private static float Scale = 0.8f;

    /// <summary>
    /// Found lazily on first use and cached in mark.
    /// </summary>
    private Transform _Mark
    {
        get
        {
            if (null == mark)
            {
                mark = transform.Find("_MARK/MinimapMark");
            }
            return mark;
        }
    }

    private UISprite _Sprite_PosMark;


    /// <summary>
    /// Builds auras with one slot for each type value from 0 up to Max, each slot reporting back
    /// through onAuraDead, and adds a RenderEvent to every child renderer. The transparent shader
    /// is looked up by name once here for setBodyAlpha.
    /// </summary>
    void Start()
    {
        maxHealth = 100;
        curHealth = 100;
        baseArmor = 10;
        currArmor = 10;

        dead = false;

        auras = new GameAura[(int)GameAura.Type.Max];
        for (int i = 0; i < auras.Length; ++i)
        {
            auras[i] = new GameAura();
            auras[i].type = (GameAura.Type)i;
            auras[i].callback += this.onAuraDead;
        }

        gameAuras.Clear();

        mRenderCounter = 0;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.gameObject.AddComponent<RenderEvent>();
        }

        mTransparentShader = Shader.Find("GarvoTia/Mobile/ColoredAlpha");

    }

    public bool isMainPlayer;
    public Transform BloodPos;
    public UISlider blood;

    /// <summary>
    /// Every frame each aura slot is ticked, then the detached unrotates child is moved to the
    /// tank's x/z at y 0. Dead tanks and the main player stop there; other tanks also get a health
    /// bar and a direction marker placed.
    /// </summary>
    void Update()
    {
        foreach (GameAura a in auras)
        {
            a.update();
        }

        if (unrotates.parent == null)
        {
            unrotates.position = new Vector3(transform.position.x, 0, transform.position.z);
        }

        if (dead || isMainPlayer)
        {
            return;
        }

        // viewPos.z is the distance in front of the camera; targets at or behind z 1 have their
        // bar hidden.
        Vector3 viewPos = _MainCamera.transform.InverseTransformPoint(transform.position);
        if (viewPos.z > 1 && _UICamera)
        {
            blood.gameObject.SetActive(true);
            blood.transform.position = BaseMono.WorldToUI(BloodPos.position);
            // The bar shrinks with distance but never passes Scale: at z 16 the factor is 8/16 =
            // 0.5, while at z 5 it would be 1.6, so the fixed 0.8 is used.
            float barScale = Scale * 10 / viewPos.z;
            if (barScale < 1f)
            {
                blood.transform.localScale = Vector3.one * barScale;
            }
            else
            {
                blood.transform.localScale = Vector3.one * Scale;
            }
        }
        else
        {
            blood.gameObject.SetActive(false);
        }

        if (_Sprite_PosMark && null != _UICamera)
        {
            // width and height are the half-size of the box the marker sits on, in UI units. With
            // activeHeight 720 on a 1280x720 screen: vdelta = 288, screenAspect = 0.4, width =
            // 409.6, height = 230.4.
            float vdelta = _UICamera.transform.parent.GetComponent<UIRoot>().activeHeight * Scale / 2;
            float screenAspect = vdelta / Screen.height;
            float width = Screen.width * screenAspect * 0.8f;
            float height = vdelta * 0.8f;

            //forward
            Vector3 dirToTarget = transform.position - BotAI.mainPlayer.position;
            // angle runs 0 to 180 from the main player's forward; angleToRight above 90 means the
            // target is on the left, so isTargetOnRight becomes -1 there.
            float angle = Vector3.Angle(dirToTarget, BotAI.mainPlayer.forward);
            float angleToRight = Vector3.Angle(dirToTarget, BotAI.mainPlayer.right);
            int isTargetOnRight = angleToRight > 90 ? -1 : 1;
            // The corner angle of the box splits top-edge from side-edge hits; for the example box
            // atan(409.6/230.4) is about 60.6 degrees.
            float visualPickUpAngle = Mathf.Rad2Deg * Mathf.Atan(width / height);
            float visualPickUpAngleR = 90 - visualPickUpAngle;

            float r = height;
            float visualAngle = angle;
            Vector3 localPos = Vector3.zero;
            // Front half: the ray from the box centre at the given angle is cut at the top edge or
            // the side edge. At 30 degrees with height 230.4, r = 230.4/cos30 ≈ 266, giving x ≈
            // 133 and y = 230.4.
            if (visualAngle < 90)
            {
                if (visualAngle < visualPickUpAngle)
                {
                    float cosAngle = Mathf.Cos(visualAngle * Mathf.Deg2Rad);
                    r = height / cosAngle;
                    localPos.x = r * Mathf.Sin(visualAngle * Mathf.Deg2Rad);
                    localPos.y = r * cosAngle;
                }
                else
                {
                    float cosAngle = Mathf.Cos((90 - visualAngle) * Mathf.Deg2Rad);
                    r = width / cosAngle;
                    localPos.x = r * cosAngle;
                    localPos.y = r * Mathf.Sin((90 - visualAngle) * Mathf.Deg2Rad);
                }
            }
            else
            {
                float visualAngleR = angle - 90;
                if (visualAngleR < visualPickUpAngleR)
                {
                    float cosAngle = Mathf.Cos(visualAngleR * Mathf.Deg2Rad);
                    r = width / cosAngle;
                    localPos.x = r * cosAngle;
                    localPos.y = r * Mathf.Sin(visualAngleR * Mathf.Deg2Rad);
                }
                else
                {
                    float cosAngle = Mathf.Cos((90 - visualAngleR) * Mathf.Deg2Rad);
                    r = height / cosAngle;
                    localPos.x = r * Mathf.Sin(visualAngle * Mathf.Deg2Rad);
                    localPos.y = r * cosAngle;
                }
            }
            // The branches above only produce positive coordinates, so side and front/back signs
            // are applied here, and the sprite is turned toward the target.
            localPos.x *= isTargetOnRight;
            localPos.y *= angle > 90 ? -1 : 1;
            Vector3 localAngle = _Sprite_PosMark.transform.localEulerAngles;
            localAngle.z = angle;
            if (isTargetOnRight > 0)
            {
                localAngle.z = 360 - angle;
            }
            _Sprite_PosMark.transform.localEulerAngles = localAngle;
            _Sprite_PosMark.transform.localPosition = localPos;

        }
    }

    /// <summary>
    /// Touching another rigidbody puts this body to sleep; OnCollisionExit wakes it when the
    /// contact ends.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.rigidbody)
        {
            rigidbody.Sleep();
        }
    }

    void OnCollisionExit(Collision col)
    {
        if (col.rigidbody)
        {
            rigidbody.WakeUp();
        }
    }

    void rendererVisible(Transform trans)
    {
        ++mRenderCounter;
    }

    void rendererInvisible(Transform trans)
    {
        --mRenderCounter;
    }

    /// <summary>
    /// True while the render counter is positive.
    /// </summary>
    public bool isRendering()
    {
        return mRenderCounter > 0;
    }

    /// <summary>
    /// Adopts t as the current stats, refreshes the bar, turns the damage smoke on at health 30 or
    /// below and reports the change.
    /// </summary>
    public void onDataChanged(PlayerTmpl t)
    {
        template = t;
        blood.sliderValue = template.health / template.maxHealth;
        if (template.health <= 30)
        {
            playDamageEffect(true);
        }
        else
        {
            playDamageEffect(false);
        }

        GameMaster.Instance.onPlayerStatsChanged(transform);
    }

    /// <summary>
    /// Sets health directly, so unlike onDamaged no armor, clamping or death handling applies.
    /// </summary>
    public void onHealthChanged(float h)
    {
        template.health = h;
        onDataChanged(template);

    }

    /// <summary>
    /// A hit is dropped when dmg is at or below armor; otherwise armor is subtracted once. With
    /// armor 10 and dmg 40 health drops by 30. Health reaching zero is clamped, marks the tank dead
    /// and notifies GameMaster; smoke is only toggled while it stays alive.
    /// </summary>
    public void onDamaged(Transform att, float dmg)
    {
        if (dmg <= template.armor)
        {
            return;
        }

        float real_dmg = dmg - template.armor;
        template.health -= real_dmg;
        blood.sliderValue = template.health / template.maxHealth;
        if (!isMainPlayer)
        {
            // Floating damage numbers are shown only over other tanks.
            LabelDamageMgr.i.getDamageLabel(transform, real_dmg);
        }
        if (template.health <= 0)
        {
            template.health = 0;
            dead = true;
            GameMaster.Instance.onPlayerDead(att, transform);
        }
        else if (template.health >= template.maxHealth)
        {
            template.health = template.maxHealth;
        }
        else if (template.health <= 30)
        {
            playDamageEffect(true);
        }
        else
        {
            playDamageEffect(false);
        }

        // The main player hears clip 0 for a survived hit and clip 1 for a fatal one, but only
        // while the audio source is enabled.
        if (isMainPlayer)
        {
            if (template.health > 0)
            {
                fireEffect.audio.clip = hitEffectClips[0];
            }
            else
            {
                fireEffect.audio.clip = hitEffectClips[1];
            }
            if (fireEffect.audio.enabled)
            {
                fireEffect.audio.Play();
            }
        }
        GameMaster.Instance.onPlayerStatsChanged(transform);
    }

    /// <summary>
    /// Adds hp, which may be negative, and clamps the result to 0..maxHealth; calls made while dead
    /// are ignored. The smoke toggle only runs when neither clamp applied.
    /// </summary>
    public void onHealth(float hp)
    {
        if (dead)
        {
            return;
        }

        template.health += hp;

        if (template.health <= 0)
        {
            template.health = 0;
        }
        else if (template.health >= template.maxHealth)
        {
            template.health = template.maxHealth;
        }
        else if (template.health <= 30)
        {
            playDamageEffect(true);
        }
        else
        {
            playDamageEffect(false);
        }
        GameMaster.Instance.onPlayerStatsChanged(transform);
    }

    /// <summary>
    /// Types outside the open range Empty..Max are ignored. onAuraStart runs only when the slot is
    /// inactive, so applying an aura again while it runs refreshes remain and caster without
    /// stacking its stat changes.
    /// </summary>
    public void onAura(GameAura aura)
    {
        if (aura.type <= GameAura.Type.Empty || aura.type >= GameAura.Type.Max)
        {
            return;
        }

        int type = (int)aura.type;

        Debug.Log("onAura " + aura.type);

        if (auras[type].remain <= 0)
        {
            onAuraStart(aura);
        }

        auras[type].remain = aura.remain;
        auras[type].caster = aura.caster;

        GameMaster.Instance.onPlayerStatsChanged(transform);


        // Reads caster.name, so aura.caster has to be set.
        Debug.Log(transform.name + " receive buffer " + auras[type].type + "; remain " + auras[type].remain + "; caster " + auras[type].caster.name);
    }

    /// <summary>
    /// Single games check the slot's remaining time; other games check the gameAuras list.
    /// </summary>
    public bool hasAura(GameAura.Type auraType)
    {
        if (GameMaster.Instance.singleGame)
        {
            return auras != null ? auras[(int)auraType].remain > 0 : false;
        }
        return gameAuras.Contains(auraType);
    }

    /// <summary>
    /// Returns false if the aura is not active. Otherwise its time is zeroed and its changes are
    /// undone right away through onAuraDead.
    /// </summary>
    public bool delAura(GameAura.Type auraType)
    {
        GameAura a = auras[(int)auraType];

        if (a.remain <= 0)
        {
            return false;
        }

        a.remain = 0;
        onAuraDead(a);

        return true;
    }

    /// <summary>
    /// Each case changes stats that the matching case in onAuraDead takes back: Powerful adds 100
    /// damage and 1.2 scale, Invincible adds 100 armor, SpeedUp doubles speed. Restore only heals
    /// 100 once and so has nothing to undo.
    /// </summary>
    void onAuraStart(GameAura aura)
    {
        switch (aura.type)
        {
            case GameAura.Type.Restore:
                onHealth(100);
                break;
            case GameAura.Type.Powerful:
                transform.localScale = Vector3.one * 1.2f;
                template.damage += 100;
                break;
            case GameAura.Type.Invincible:
                template.armor += 100;
                showAuraEffect(GameAura.Type.Invincible);
                break;
            case GameAura.Type.SpeedUp:
                template.speed *= 2;
                break;
            case GameAura.Type.Shotx3:
                GetComponent<FireCtrl>().setMissileType(Missile.Type.Shoot3);
                break;
            case GameAura.Type.Stealth:
                stealthAuraEffect(true);
                break;
        }
    }

    /// <summary>
    /// Undoes the changes from onAuraStart for the same type, then reports the new stats.
    /// </summary>
    void onAuraDead(GameAura aura)
    {
        switch (aura.type)
        {
            case GameAura.Type.Restore:
                break;
            case GameAura.Type.Powerful:
                transform.localScale = Vector3.one;
                template.damage -= 100;
                break;
            case GameAura.Type.Invincible:
                template.armor -= 100;
                hideAuraEffect();
                break;
            case GameAura.Type.SpeedUp:
                template.speed /= 2;
                break;
            case GameAura.Type.Shotx3:
                GetComponent<FireCtrl>().setMissileType(Missile.Type.Normal);
                break;
            case GameAura.Type.Stealth:
                stealthAuraEffect(false);
                break;
        }
        GameMaster.Instance.onPlayerStatsChanged(transform);

        Debug.Log(transform.name + " remove buffer " + aura.type);
    }

    /// <summary>
    /// Hides the marks, health bar and unrotates, sets health to 0 through onHealthChanged and
    /// clears the aura visuals. unrotates is unparented here so Update keeps it on the ground. Slot
    /// timers and casters are then cleared directly, without calling onAuraDead.
    /// </summary>
    public void onPlayerDead()
    {
        dead = true;
        _Sprite_PosMark.enabled = false;
        _Mark.renderer.enabled = !dead;
        blood.gameObject.SetActive(!dead);
        unrotates.gameObject.SetActive(!dead);
        transform.Find("_MARK").gameObject.SetActive(false);
        onHealthChanged(0);
        resetAuraEffect();


        unrotates.parent = null;
        if (auras == null)
        {
            return;
        }
        foreach (GameAura a in auras)
        {
            a.remain = 0;
            a.caster = null;
        }
    }

    protected float mCurFadeAlpha = 1.0f;
    /// <summary>
    /// Swaps the fade-out callback for fadeOutWhenDeath alone and starts fading from full alpha.
    /// </summary>
    public void onPlayerGhost()
    {
        mCurFadeAlpha = 1.0f;
        mFadeOutCallback = null;
        mFadeOutCallback += this.fadeOutWhenDeath;
        fadeOut();
    }

    /// <summary>
    /// Shows the marks and bar again, stops any fade still running and makes the body and aura
    /// visuals visible or reset.
    /// </summary>
    public void onPlayerRespawn()
    {
        dead = false;
        _Sprite_PosMark.enabled = true;
        _Mark.renderer.enabled = !dead;
        blood.gameObject.SetActive(!dead);
        unrotates.gameObject.SetActive(!dead);
        transform.Find("_MARK").gameObject.SetActive(true);
        CancelInvoke("fadeOutImpl");
        CancelInvoke("fadeInImpl");

        showTankBody();
        resetAuraEffect();
    }

    /// <summary>
    /// Stops pending fades and puts a detached unrotates back under the tank.
    /// </summary>
    public void onPlayerDestroy()
    {

        CancelInvoke("fadeOutImpl");
        CancelInvoke("fadeInImpl");
        if (unrotates.parent == null)
        {
            unrotates.parent = transform;
        }
    }

    /// <summary>
    /// Hides the aura board, puts scale back to 1 and empties gameAuras.
    /// </summary>
    public void resetAuraEffect()
    {
        hideAuraEffect();
        transform.localScale = Vector3.one;
        gameAuras.Clear();
    }

    public void showTankBody()
    {
        LodChecker[] cmps = GetComponentsInChildren<LodChecker>();
        foreach (LodChecker lc in cmps)
        {
            lc.visible = true;
        }
    }

    public void hideTankBody()
    {
        LodChecker[] cmps = GetComponentsInChildren<LodChecker>();
        foreach (LodChecker lc in cmps)
        {
            lc.visible = false;
        }
    }

    public void stopAllEffect()
    {
        ParticleEmitter[] pes = GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter pe in pes)
        {
            pe.emit = false;
        }
    }

    public void hideAuraEffect()
    {
        LodChecker[] cmps = auraBoard.GetComponentsInChildren<LodChecker>();
        foreach (LodChecker lc in cmps)
        {
            lc.visible = false;
        }
    }

    public void showAuraEffect(GameAura.Type type)
    {
        LodChecker[] cmps = auraBoard.GetComponentsInChildren<LodChecker>();
        foreach (LodChecker lc in cmps)
        {
            lc.visible = true;
        }
    }

    /// <summary>
    /// Sent to the whole damageSmoke hierarchy; children without a changeEffectEmitting receiver
    /// are skipped.
    /// </summary>
    public void playDamageEffect(bool visible)
    {
        damageSmoke.BroadcastMessage("changeEffectEmitting", visible, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Plays only while some renderer is visible and the audio source is enabled; moves the effect
    /// to pos, emits particles and plays clip 2.
    /// </summary>
    public void playFireEffect(Vector3 pos)
    {
        if (mRenderCounter <= 0 || !this.fireEffect.audio.enabled)
        {
            return;
        }

        fireEffect.audio.clip = hitEffectClips[2];
        fireEffect.position = pos;
        fireEffect.particleEmitter.Emit();
        fireEffect.audio.Play();
    }


    /// <summary>
    /// Faces the label parent backwards, then puts the rank to the right of the name at the name's
    /// half-width plus 55% of the rank's half-width.
    /// </summary>
    public void fixRankPosition()
    {
        charRank.parent.forward = Vector3.forward * -1;
        Vector3 pos = charRank.localPosition;
        pos.x = charName.renderer.bounds.extents.x + charRank.renderer.bounds.extents.x * 0.55f;
        charRank.localPosition = pos;
    }

    /// <summary>
    /// Shows or hides name and rank together, then refreshes the direction marker and minimap mark.
    /// </summary>
    public void showCharName(bool visible, Color col)
    {
        charName.renderer.material.color = col;
        charName.renderer.enabled = visible;
        charRank.renderer.enabled = charName.renderer.enabled;
        ResetMarkPos();
        ResetMarkInSmallMap();
    }

    /// <summary>
    /// Gets this player's bar by playerID; it is hidden for the local player and its fill is green
    /// for friends and red for enemies.
    /// </summary>
    private void createBloodUI()
    {
        Transform bloodTr = BloodUIMgr.i.getBloodPrefab(playerID);
        blood = bloodTr.GetComponent<UISlider>();
        PlayerTeam team = GameMaster.Instance.checkPlayerTeam(transform);
        if (team == PlayerTeam.Self)
        {
            blood.gameObject.SetActive(false);
        }
        else if (team == PlayerTeam.Friend)
        {
            UISprite s = blood.transform.Find("Foreground").GetComponent<UISprite>();
            s.color = Color.green;
        }
        else if (team == PlayerTeam.Enemy)
        {
            UISprite s = blood.transform.Find("Foreground").GetComponent<UISprite>();
            s.color = Color.red;
        }
        blood.sliderValue = template.health / template.maxHealth;

    }

    /// <summary>
    /// Gets the marker sprite on first use; both branches apply the same team rule, hiding it for
    /// the local player and tinting it otherwise.
    /// </summary>
    private void ResetMarkPos()
    {

        if (null == _Sprite_PosMark)
        {
            Transform markTr = MarkUIMgr.i.getPosMarkPrefab(playerID);
            _Sprite_PosMark = markTr.GetComponent<UISprite>();

            PlayerTeam team = GameMaster.Instance.checkPlayerTeam(transform);
            if (team == PlayerTeam.Self)
            {
                _Sprite_PosMark.gameObject.SetActive(false);
            }
            else if (team == PlayerTeam.Friend)
            {
                _Sprite_PosMark.color = Color.green;
            }
            else if (team == PlayerTeam.Enemy)
            {
                _Sprite_PosMark.color = Color.red;
            }
        }
        else
        {
            PlayerTeam team = GameMaster.Instance.checkPlayerTeam(transform);
            if (team == PlayerTeam.Self)
            {
                _Sprite_PosMark.gameObject.SetActive(false);
            }
            else if (team == PlayerTeam.Friend)
            {
                _Sprite_PosMark.color = Color.green;
            }
            else if (team == PlayerTeam.Enemy)
            {
                _Sprite_PosMark.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Friends and enemies get the shared mark texture tinted green or red at the minimap's mark
    /// scale; anyone else gets the self texture and becomes the minimap's target.
    /// </summary>
    private void ResetMarkInSmallMap()
    {
        PlayerTeam team = GameMaster.Instance.checkPlayerTeam(transform);
        if (team == PlayerTeam.Friend)
        {
            _Mark.renderer.material.mainTexture = Resources.Load("ui/mark", typeof(Texture)) as Texture;

            _Mark.renderer.material.SetColor("_Color", Color.green);
            _Mark.localScale = _MinimapScript._MarkLocalScale;
            _Mark.renderer.enabled = true;
        }
        else if (team == PlayerTeam.Enemy)
        {
            _Mark.renderer.material.mainTexture = Resources.Load("ui/mark", typeof(Texture)) as Texture;
            _Mark.renderer.material.SetColor("_Color", Color.red);
            _Mark.localScale = _MinimapScript._MarkLocalScale;
            _Mark.renderer.enabled = true;
        }
        else
        {
            _Mark.renderer.material.mainTexture = Resources.Load("ui/markself", typeof(Texture)) as Texture;
            _MinimapScript.ResetTarget(this.transform);
            _Mark.renderer.enabled = true;
        }
        Debug.LogError("ResetMarkInSmallMap_________________________________" + _Mark.gameObject.layer);
    }

    /// <summary>
    /// Labels are shown for any living tank that is not the local player; for friends only when the
    /// team-name setting is on. The colour is red in mode 2 or for non-friends. The font is set
    /// before fixRankPosition, which measures the name's bounds; the rank texture comes from a path
    /// such as ranks/level3 for rank 3. createBloodUI runs last and replaces blood.
    /// </summary>
    public void showCharName(string name, int team, int mode, int rank)
    {
        GameServer gs = GameMaster.Instance.gameServer;

        PlayerTeam playerTeam = GameMaster.Instance.checkPlayerTeam(transform);
        bool is_enemy = playerTeam != PlayerTeam.Self;
        bool is_team = playerTeam == PlayerTeam.Friend;
        bool alive = template.health > 0;
        bool team_show = is_team ? gs.cfg.teamName : true;
        charName.text = name;
        charName.characterSize = 0.4f;
        charName.font = gs.lan.strFont(name);
        charName.renderer.material.mainTexture = charName.font.material.mainTexture;
        charName.renderer.enabled = is_enemy && alive && team_show;
        charName.renderer.material.color = mode == 2 || !is_team ? Color.red : Color.green;
        fixRankPosition();
        charRank.renderer.enabled = charName.renderer.enabled;
        charRank.renderer.material.mainTexture = Resources.Load("ranks/level" + rank) as Texture2D;
        ResetMarkInSmallMap();

        ResetMarkPos();

        createBloodUI();
    }

    /// <summary>
    /// Run when the death fade ends: hides labels, re-parents unrotates with a reset local pose,
    /// hides the body and stops particle emission.
    /// </summary>
    private void fadeOutWhenDeath()
    {
        charName.renderer.enabled = false;
        charRank.renderer.enabled = charName.renderer.enabled;

        unrotates.parent = transform;
        unrotates.localPosition = Vector3.zero;
        unrotates.localRotation = Quaternion.identity;
        unrotates.localScale = Vector3.one;
        hideTankBody();
        stopAllEffect();
        resetAuraEffect();
    }

    private void fadeOutWhenHide()
    {
        hideTankBody();
        stopAllEffect();
        resetAuraEffect();
    }

    private void fadeInAfterDeath()
    {
        resetBodyAlpha();
        showTankBody();
        resetAuraEffect();
    }

    private void fadeInAfterHide()
    {
        resetBodyAlpha();
        showTankBody();
    }

    /// <summary>
    /// Original shader per material name, filled by onBodyChanged and read by resetBodyAlpha.
    /// </summary>
    protected Dictionary<string, Shader> mShaderCaches = new Dictionary<string, Shader>();

    protected event Action mFadeOutCallback;
    protected event Action mFadeInCallback;

    /// <summary>
    /// Called every 0.1 s by fadeOut; alpha drops by 0.02 per step, so from 1 it reaches 0 after
    /// about 50 steps, roughly five seconds, then stops and runs mFadeOutCallback.
    /// </summary>
    private void fadeOutImpl()
    {
        mCurFadeAlpha -= 0.02f;
        mCurFadeAlpha = Mathf.Max(0.0f, mCurFadeAlpha);
        setBodyAlpha(mCurFadeAlpha);

        if (mCurFadeAlpha <= 0)
        {
            mCurFadeAlpha = 0.0f;
            CancelInvoke("fadeOutImpl");
            if (mFadeOutCallback != null)
            {
                mFadeOutCallback();
            }
        }
    }

    /// <summary>
    /// Mirror of fadeOutImpl: rises by 0.02 per step until 1, then stops and runs mFadeInCallback.
    /// </summary>
    private void fadeInImpl()
    {
        mCurFadeAlpha += 0.02f;
        mCurFadeAlpha = Mathf.Min(1.0f, mCurFadeAlpha);
        setBodyAlpha(mCurFadeAlpha);
        if (mCurFadeAlpha >= 1)
        {
            mCurFadeAlpha = 1.0f;
            CancelInvoke("fadeInImpl");
            if (mFadeInCallback != null)
            {
                mFadeInCallback();
            }
        }
    }

    /// <summary>
    /// Each direction cancels the other first, so only one fade step method is scheduled at a time.
    /// </summary>
    public void fadeOut()
    {
        CancelInvoke("fadeInImpl");
        InvokeRepeating("fadeOutImpl", 0, 0.1f);
    }

    public void fadeIn()
    {
        CancelInvoke("fadeOutImpl");
        InvokeRepeating("fadeInImpl", 0, 0.1f);
    }

    /// <summary>
    /// Skips the fade: alpha goes straight to 0 and the body is hidden at once.
    /// </summary>
    public void stealthAtOnce()
    {
        CancelInvoke("fadeInImpl");
        CancelInvoke("fadeOutImpl");

        mCurFadeAlpha = 0;
        setBodyAlpha(mCurFadeAlpha);
        fadeOutWhenHide();
    }

    /// <summary>
    /// Turning on: enemy tanks fade out fully and then hide their body, while everyone else shows
    /// at 0.4 alpha; name and rank are made invisible through their colours. Turning off puts
    /// alpha, body and labels back and hides the aura board unless Invincible is still active.
    /// </summary>
    public void stealthAuraEffect(bool enable)
    {
        if (enable)
        {
            gameAuras.Add(GameAura.Type.Stealth);
            PlayerTeam team = GameMaster.Instance.checkPlayerTeam(transform);
            if (team == PlayerTeam.Enemy)
            {
                mFadeOutCallback = null;
                mFadeOutCallback += this.fadeOutWhenHide;
                fadeOut();
            }
            else
            {
                setBodyAlpha(0.4f);
            }

            Color color = charName.renderer.material.GetColor("_Color");
            color.a = 0;
            charName.renderer.material.SetColor("_Color", color);
            charRank.renderer.material.SetColor("_BlendColor", Color.clear);
        }
        else
        {
            gameAuras.Remove(GameAura.Type.Stealth);
            CancelInvoke("fadeOutImpl");
            resetBodyAlpha();

            showTankBody();

            Color color = charName.renderer.material.GetColor("_Color");
            color.a = 1;
            charName.renderer.material.SetColor("_Color", color);
            charRank.renderer.material.SetColor("_BlendColor", Color.white);
            if (!this.hasAura(GameAura.Type.Invincible))
            {
                hideAuraEffect();
            }
        }
    }

    /// <summary>
    /// Only materials whose names start with tank, in any case, are changed: they get the
    /// transparent shader if needed and a white blend colour with the given alpha. mTankBody is
    /// looked up again on each call.
    /// </summary>
    public void setBodyAlpha(float alpha)
    {
        mCurFadeAlpha = alpha;
        mTankBody = transform.FindChild("body");
        MeshRenderer[] mrs = mTankBody.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mr in mrs)
        {
            foreach (Material mm in mr.materials)
            {
                if (!mm.name.ToLower().StartsWith("tank"))
                {
                    continue;
                }
                if (!mm.shader.name.Equals(mTransparentShader.name))
                {
                    mm.shader = mTransparentShader;
                }
                Color c = Color.white;
                c.a = alpha;
                mm.SetColor("_BlendColor", c);
            }
        }
    }

    /// <summary>
    /// Must run after the body meshes change and before resetBodyAlpha, which reads the shaders
    /// cached here.
    /// </summary>
    public void onBodyChanged()
    {
        mShaderCaches.Clear();
        mTankBody = transform.FindChild("body");
        MeshRenderer[] mrs = mTankBody.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mr in mrs)
        {
            foreach (Material mm in mr.materials)
            {
                mShaderCaches[mm.name] = mm.shader;
            }
        }
    }

    /// <summary>
    /// Puts back each tank material's cached shader; a material name missing from mShaderCaches
    /// makes the dictionary lookup throw. mTankBody has to be set by onBodyChanged or setBodyAlpha
    /// first.
    /// </summary>
    public void resetBodyAlpha()
    {
        mCurFadeAlpha = 1.0f;
        MeshRenderer[] mrs = mTankBody.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mr in mrs)
        {
            foreach (Material mm in mr.materials)
            {
                if (!mm.name.ToLower().StartsWith("tank"))
                {
                    continue;
                }
                mm.shader = mShaderCaches[mm.name];
            }
        }
    }

    /// <summary>
    /// A short shove: target is moved back by impulse for time seconds, 0.2 by default.
    /// </summary>
    public class PositionEfx
    {
        public Vector3 impulse = Vector3.zero;
        public Transform target;
        public float time = 0.2f;

        public PositionEfx()
        {
        }

        public PositionEfx(Vector3 ip, Transform tar)
        {
            this.impulse = ip;
            this.target = tar;
            this.time = 0.2f;
        }

        public PositionEfx(Vector3 ip, Transform tar, float t)
        {
            this.impulse = ip;
            this.target = tar;
            this.time = t;
        }
    }

    /// <summary>
    /// Shared by both coroutines; while set, playPositionEfx and playImpulseEfx do nothing.
    /// </summary>
    private bool effectPlaying = false;

    /// <summary>
    /// After the wait the target goes back to local origin, so targets are expected to rest at zero
    /// local position.
    /// </summary>
    private IEnumerator startPositionEfx(PositionEfx pe)
    {
        effectPlaying = true;
        pe.target.position -= pe.impulse;

        yield return new WaitForSeconds(pe.time);
        if (pe.target != null)
        {
            pe.target.localPosition = Vector3.zero;
        }
        effectPlaying = false;
    }

    public void playPositionEfx(PositionEfx pe)
    {
        if (template.health <= 0 || effectPlaying)
        {
            return;
        }
        StartCoroutine(startPositionEfx(pe));
    }

    /// <summary>
    /// Adds 1.5 times the given impulse at the point on the rigidbody's bounds nearest to pos;
    /// ignored while dead or during another effect.
    /// </summary>
    public void playImpulseEfx(Vector3 impluse, Vector3 pos)
    {
        if (template.health <= 0 || effectPlaying)
        {
            return;
        }
        pos = rigidbody.ClosestPointOnBounds(pos);
        transform.rigidbody.AddForceAtPosition(impluse * 1.5f, pos, ForceMode.Impulse);
    }

    /// <summary>
    /// Marks MoveCtrl out of control for the given seconds and holds the shared effect flag for
    /// that time.
    /// </summary>
    private IEnumerator stratOutOfCtrl(float time)
    {
        effectPlaying = true;
        this.GetComponent<MoveCtrl>().outOfControl = true;
        yield return new WaitForSeconds(time);
        this.GetComponent<MoveCtrl>().outOfControl = false;
        effectPlaying = false;
    }

    /// <summary>
    /// Toggles the fire effect's audio source, which the hit and fire sounds check before playing.
    /// </summary>
    private void EnableAudio(bool bTrue)
    {
        if (fireEffect.audio)
        {
            fireEffect.audio.enabled = bTrue;
        }
        else
        {
            Debug.LogError(this.name + "'s\tAudioSource  Is Null!");
        }
    }
}
