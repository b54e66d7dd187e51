/*
 * Drives a first-person gun. Each frame, Update reads flags set by callers (StartShoot, StopShoot,
 * shoot, Reload) and picks one branch: reload, single shot, automatic fire, or return to idle.
 * Coroutines play animation clips and sounds, and they hold the bAFX and bSFX busy flags for their
 * duration; these flags decide when the next shot or reload may start. Each shot spawns a bullet
 * aimed along the gun camera's forward, spends one round, refreshes the ammo label through
 * BulletMgr, and forces a reload when the magazine is empty. Start must run first: it caches the
 * clips, derives the fire interval and sets bGunStart.
 */
using UnityEngine;
using System.Collections;

public class GunAnimation : MonoBehaviour {
	
	public AnimationClip runClip;
	public AnimationClip walkClip;
	public AnimationClip idleClip;
	public AnimationClip jumpClip;
	public AnimationClip showClip;
	public AnimationClip hideClip;
	public AnimationClip reloadClip;
	public AnimationClip singleShootClip;
	public AnimationClip multipleShootClip;
	public AnimationClip triple_Shoot;
	AnimationClip lastClip;
	public Animation m_ani;
	/// <summary>
	/// Fetches the Animation component on first use when m_ani was not assigned in the inspector.
	/// </summary>
	public Animation _ANI{
		get{
			if(null == m_ani){
				m_ani = GetComponent<Animation>();
			}
			return m_ani;
		}
	}
	public bool bFire;
	public bool bMove;
	public bool bJump;
	public bool bAFX;
	public bool bFX;
	public bool bSFX;
	public bool bReload;
	public int shootMode = 0;//射击模式 0：单射 | 1：连发
	
	public float shootTime = 0.2f;
	public float frequency = 10;
	/// <summary>
	/// Minimum seconds between automatic shots; Start overwrites it with 1/frequency, so a
	/// frequency of 10 gives 0.1 s.
	/// </summary>
	public float timer = 0.2f;
	
	public Transform firePoint;

	
	private GameObject muszzleFlash;

	

	
	public Rigidbody bullet;	//子弹预制
	public BulletType bulletType;
	
	public AudioSource source;
	public AudioClip oneShootSound;
	public AudioClip shootSound;
	/// <summary>
	/// When false, shoot() forces single-shot mode whatever mode is requested.
	/// </summary>
	public bool bCanShootContinue = false;
	public AudioClip[] reloadSound;
	public float reloadSpanTime = 1f;
	public float soundPanTime = 0.5f;

	/// <summary>
	/// Update returns early until Start has set this.
	/// </summary>
	private bool bGunStart;
	
	public int numOfBullets = 3;
	public int maxBullets = 3;
	public Renderer gun;
	public Renderer skin;
	
	Transform gunCamera;
	private SimpleBullet bullets;
	private float bulletSpd = 100;
	/// <summary>
	/// Finds the MuzzleFlash child under firePoint on first use; if that child is missing, Find
	/// returns null and reading gameObject throws.
	/// </summary>
	private GameObject _MuzzleFlash
	{
		get{
			if(null == muszzleFlash){
				muszzleFlash = firePoint.Find("MuzzleFlash").gameObject;
			}
			return muszzleFlash;
		}

	}

	public float addition = 1.2f;

	// Use this for initialization
	void Start () {
		InitAnimation();
		timer = 1/frequency;
		// The flash object stays active, and its visibility is toggled per frame only through its
		// renderer.
		_MuzzleFlash.SetActive(true);
		_MuzzleFlash.renderer.enabled = false;
		ResetBullet();
		bGunStart = true;
		// Starting with bReload true makes the first Update play the reload animation and sounds,
		// which also fill the magazine.
		bReload = true;
	}
	
	[ContextMenu("InitAnimationClip")]
	void InitAnimation(){
		idleClip = _ANI["Idle"].clip;
		walkClip = _ANI["Walk"].clip;
		runClip = _ANI["Run"].clip;
		jumpClip = _ANI["Jump"].clip;
		reloadClip = _ANI["Reload"].clip;
		showClip = _ANI["Show"].clip;
		hideClip = _ANI["Hide"].clip;
		singleShootClip = _ANI["Single_Shot"].clip;
		multipleShootClip = _ANI["Multiple_Shot"].clip;
		triple_Shoot = _ANI["Triple_Shot"].clip;

		// Reload plays on layer 3 with full weight, so it sits above clips left on the default
		// layer 0.
		_ANI ["Reload"].layer = 3;
		_ANI ["Reload"].weight = 1;
	}


	public void ShowRender(bool bTrue){
		gun.enabled = bTrue;
		skin.enabled = bTrue;
	}
	// Update is called once per frame
	void Update () {
		if(!bGunStart){
			return;
		}
		//需要换子弹了
		if(Input.GetKeyDown(KeyCode.T)){
			bReload = true;
		}
		// While reloading, fire input is ignored; a new reload starts only when neither an
		// animation nor a sound coroutine is marked busy, which also keeps it from restarting
		// every frame.
		if(bReload){
			if(!bAFX && !bSFX ){
				StartCoroutine(PlayAnimation(reloadClip));
				StartCoroutine(PlayReloadSound());
			}
			_MuzzleFlash.renderer.enabled = false;
		}else if(bFire){
			if(shootMode == 0){
				//不是正在播放音效
				if(!bSFX){
					shootTime = Time.time;
					StartCoroutine(PlayOneShootSound(oneShootSound));
					onOneShoot();
					_MuzzleFlash.renderer.enabled = true;
					//单射时有硬直时间，所以动作不连续
					StartCoroutine(PlayAnimation(singleShootClip));
				}else{
					_MuzzleFlash.renderer.enabled = false;
				}

				// Single mode consumes the trigger, so each shot needs another StartShoot or shoot
				// call, and bSFX must have cleared for the shot to fire.
				bFire = false;
			}else{
				// Automatic mode: the fire sound is restarted only after the previous play has run
				// its full length.
				if(!bSFX){
					StartCoroutine(PlaySound(shootSound));
				}

				// Shots are spaced by timer; with timer 0.1 and a shot at 2.00 s, the next shot
				// fires on the first frame after 2.10 s.
				if(Time.time - shootTime > timer ){
					shootTime = Time.time;
					onShoot();
					_MuzzleFlash.renderer.enabled = true;
				}else{
					_MuzzleFlash.renderer.enabled = false;
				}
				
				// Restarted every frame while firing; lastClip records it so the idle branch can
				// detect that automatic fire has ended.
				StartCoroutine(PlayAnimation(multipleShootClip));
			}

		}else{
			// lastClip is already set here, because this branch is reached only after the reload
			// that Start triggers has run PlayAnimation.
			if(lastClip.Equals(multipleShootClip)){
				StartCoroutine(PlayAnimation(idleClip));
			}
			_MuzzleFlash.renderer.enabled = false;
		}
	}
	
	
	public void StartShoot(){
		bFire = true;
	}
	
	public void StopShoot(){
		bFire = false;
	}


	
	/// <summary>
	/// Sets trigger and mode in one call; the mode is kept only when bCanShootContinue is true,
	/// otherwise it is 0.
	/// </summary>
	public void shoot(bool bTrue , int mode = 0){
		bFire = bTrue;
		shootMode = bCanShootContinue? mode :0;  
	}
	
	public void Reload(){
		bReload = true;
	}
	
	void onFireChangeStatus(bool bTrue){
		bFire = bTrue;
	}

	
	/// <summary>
	/// Records the clip in lastClip and holds bAFX true for one clip length; when coroutines
	/// overlap, each one clears bAFX when its own wait ends.
	/// </summary>
	IEnumerator PlayAnimation(AnimationClip clip){
		lastClip = clip;
		bAFX = true;
		_ANI.Play(clip.name);
		yield return new WaitForSeconds(clip.length);
		bAFX = false;
	}


	/// <summary>
	/// Blends toward the clip over 0.2 s and sets no busy flag.
	/// </summary>
	IEnumerator BlendAnimation(AnimationClip clip){
		_ANI.Blend(clip.name , 0.2f);
		yield return new WaitForSeconds(0.2f);
	}
	
	/// <summary>
	/// Holds bSFX for soundPanTime rather than for the clip length, so this value sets the
	/// single-shot rate; the wait runs even when the source is disabled.
	/// </summary>
	IEnumerator PlayOneShootSound(AudioClip soundClip){
		bSFX = true;
		source.clip = soundClip;
		if(source.enabled){
			source.Play();
		}
		
		yield return new WaitForSeconds(soundPanTime);
		bSFX = false;
	}
	
	/// <summary>
	/// Plays each reload clip in turn, waiting its length plus reloadSpanTime; for example, two 0.5
	/// s clips with a span of 1 take 3 s. Only after the last clip is the magazine refilled and
	/// bReload cleared, so the sounds set the reload length; with no clips, the refill happens at
	/// once.
	/// </summary>
	IEnumerator PlayReloadSound(){
		bSFX = true;
		foreach(AudioClip clip in reloadSound){
			source.clip = clip;
			if(source.enabled){
				source.Play();
			}
			yield return new WaitForSeconds(clip.length+ reloadSpanTime);
		}
		numOfBullets = maxBullets;
		ResetBullet();
		bReload = false;
		bSFX = false;
	}
	
	
	IEnumerator PlaySound(AudioClip soundClip){
		bSFX = true;
		source.clip = soundClip;
		if(source.enabled){
			source.Play();
		}
		yield return new WaitForSeconds(soundClip.length);
		bSFX = false;
	}
	
	
	/// <summary>
	/// Finds the scene object named GunCamera on first use; shots and raycasts aim along its
	/// forward.
	/// </summary>
	Transform _GunCamera{
		get{
			if(null == gunCamera){
				gunCamera = GameObject.Find("GunCamera").transform;
			}
			return gunCamera;
		}
	}
	
	
	/// <summary>
	/// Spawns a bullet of bulletType at firePoint, gives it the main player as owner, fires it
	/// along the camera's forward at bulletSpd, then spends one round.
	/// </summary>
	void onOneShoot(){
		
		Transform bt  = Spawer.Spawn(bulletType,firePoint.position , firePoint.rotation);
		bt.GetComponent<SimpleBullet>().InitBullet(FPSGamemaster.Instance._MainPlayer);
		bt.transform.position = firePoint.position;
		Vector3 f = _GunCamera.forward;
		// Normalizes by hand, so LookRotation and shoot receive a unit direction.
		f/=f.magnitude;
		bt.transform.rotation = Quaternion.LookRotation(f);
		bt.GetComponent<SimpleBullet>().shoot(f , bulletSpd);
	
		updateBullets();
	}

	/// <summary>
	/// Same sequence as onOneShoot, used for automatic fire.
	/// </summary>
	void onShoot(){
		Transform bt  = Spawer.Spawn(bulletType,firePoint.position , firePoint.rotation);
		bt.GetComponent<SimpleBullet>().InitBullet(FPSGamemaster.Instance._MainPlayer);
		bt.transform.position = firePoint.position;
		Vector3 f = _GunCamera.forward;
		f/=f.magnitude;
		bt.transform.rotation = Quaternion.LookRotation(f);
		bt.GetComponent<SimpleBullet>().shoot(f , bulletSpd);
		
		updateBullets();
	}
	
	/// <summary>
	/// Reads the last character of a name as a digit, so "T_Leg2" gives 2; int.Parse throws if that
	/// character is not a digit.
	/// </summary>
	int GetPartNO(string name){
		string testname = name.Substring(name.Length-1,1);
		Debug.Log(name + "_______________" + testname + "_________" + name.Length);
		return int.Parse(name.Substring(name.Length-1,1));
	}

	//这里为射线击中判断
	void shootBullet(){
		// One hidden bullet is created once and then reused as the damage carrier, with its damage
		// multiplied by addition (1.2 by default); only its data reaches the damage calls.
		if(null == bullets){
			Transform bt  = Spawer.Spawn(bulletType,firePoint.position , firePoint.rotation);
			bt.GetComponent<SimpleBullet>().InitBullet(FPSGamemaster.Instance._MainPlayer);
			bullets = bt.GetComponent<SimpleBullet>();
			bullets.damage *= addition;
			bullets.gameObject.SetActive(false);
		}

		Ray ray  ;
		RaycastHit hit;
		// Casts from the centre (0.5, 0.5) of the GunCamera viewport, reaching up to 300 units.
		ray = _GunCamera.GetComponent<Camera>().ScreenPointToRay(_GunCamera.GetComponent<Camera>().ViewportToScreenPoint(new Vector3(0.5f , 0.5f , 0)));
		if (Physics.Raycast(ray, out hit ,300)) {
			int rootlayler =  hit.transform.root.gameObject.layer;
			int parentlayer =  hit.transform.gameObject.layer;
			
			//击中的是敌人
			if(rootlayler == LayerController.instance.enemyLayer){
				string hitName = hit.transform.name;
				
				if (hitName.Contains("T_Head")) {
					// With BulletType.ShootGunBullet, Explode is called at the hit point instead
					// of part-specific onDamage.
					if(bulletType == BulletType.ShootGunBullet){
						FPSGamemaster.Instance.Explode(hit.point,bullets);
					}else{
						FPSGamemaster.Instance.onDamage(bullets._Creater,hit.transform.root, bullets , PlayerController.BodyType.Head , hit.point , 0);
					}
					FPSGamemaster.Instance.onHitEffect(hit.point,hit.normal,0);
					
				}else if(hitName.Contains("T_Neck")){
					if(bulletType == BulletType.ShootGunBullet){
						FPSGamemaster.Instance.Explode(hit.point,bullets);
					}else{
						FPSGamemaster.Instance.onDamage(bullets._Creater, hit.transform.root, bullets , PlayerController.BodyType.Neck, hit.point , 0);
						
					}
					FPSGamemaster.Instance.onHitEffect(hit.point,hit.normal,0);
					
				}else if(hitName.Contains("T_Body")){
					if(bulletType == BulletType.ShootGunBullet){
						FPSGamemaster.Instance.Explode(hit.point,bullets);
					}else{
						FPSGamemaster.Instance.onDamage(bullets._Creater, hit.transform.root, bullets , PlayerController.BodyType.Body , hit.point ,0);
						
					}
					FPSGamemaster.Instance.onHitEffect(hit.point,hit.normal,0);
					
				}else if(hitName.Contains("T_Leg")){
					if(bulletType == BulletType.ShootGunBullet){
						FPSGamemaster.Instance.Explode(hit.point,bullets);
					}else{
						// Leg and tail hits pass the trailing digit of the collider name as the
						// part number; the other parts pass 0.
						int no = GetPartNO(hitName);
						
						FPSGamemaster.Instance.onDamage(bullets._Creater,hit.transform.root, bullets , PlayerController.BodyType.RightLeg , hit.point , no);
						
					}
					FPSGamemaster.Instance.onHitEffect(hit.point,hit.normal,0);
					
				}else if(hitName.Contains("T_Tail")){
					if(bulletType == BulletType.ShootGunBullet){
						FPSGamemaster.Instance.Explode(hit.point,bullets);
					}else{
						int no = GetPartNO(hitName);
						FPSGamemaster.Instance.onDamage(bullets._Creater, hit.transform.root, bullets , PlayerController.BodyType.Tail , hit.point , no);
						
					}
					FPSGamemaster.Instance.onHitEffect(hit.point,hit.normal,0);
					
				}else{
					
					
					if(bulletType == BulletType.ShootGunBullet){
						FPSGamemaster.Instance.Explode(hit.point,bullets);
					}else{
						FPSGamemaster.Instance.onDamage(bullets._Creater, hit.transform.root, bullets , PlayerController.BodyType.LeftLeg , hit.point , 0);
						
					}
					FPSGamemaster.Instance.onHitEffect(hit.point,hit.normal,0);
				}
			}else{
				// Non-enemy hits explode only for ShootGunBullet, and they use hit-effect variant
				// 1 instead of 0.
				if(bulletType == BulletType.ShootGunBullet){
					FPSGamemaster.Instance.Explode(hit.point,bullets);
				}
				FPSGamemaster.Instance.onHitEffect(hit.point,hit.normal,1);
			}
		}
		// A round is spent whether or not the ray hit anything.
		updateBullets();
	}
	
	/// <summary>
	/// With maxBullets 3, the third shot leaves 0, which requests a reload and drops the trigger,
	/// so automatic fire stops until the reload refills the magazine.
	/// </summary>
	void updateBullets(){
		numOfBullets --;
		if(numOfBullets <= 0){
			bReload = true;
			bFire = false;
		}
		ResetBullet();
	}
	
	void ResetBullet(){
		// The label update is skipped when FPSGamemaster.Instance is null; otherwise BulletMgr.i
		// must already have been set by its Start.
		if(null != FPSGamemaster.Instance){
			BulletMgr.i.UpdateBullet(numOfBullets , maxBullets);
		}
		
	}
	
	public void EnableAudio(bool bTrue){
		// Unity's implicit bool check skips this when no AudioSource is assigned or it has been
		// destroyed.
		if(source){
			source.enabled = bTrue;
		}
	}
	
	void OnDisable () {
		// Clears the trigger so the gun does not resume firing when it is enabled again.
		bFire = false;
	}
}
