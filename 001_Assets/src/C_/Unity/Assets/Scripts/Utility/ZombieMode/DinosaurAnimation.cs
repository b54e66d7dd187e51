/*
 * Drives an enemy dinosaur from its model. Each frame, Update turns the parent toward the shared
 * ZombieAnimation.aimTarget and walks, runs or bites depending on distance, reporting bites to
 * FPSGamemaster. onDamage plays a flinch that pauses this loop. onDinosaruDead plays a death clip
 * and then asks FPSGamemaster to remove the parent. Init must run before play, and onReRespawn
 * brings a dead dinosaur back.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// On an enemy's "Body" (the dinosaur model): walks or runs its enemy (the parent, with a CharacterController)
/// to the aim target, bites it in reach, flinches by the body part hit and dies by it.
/// Body parts (damageMode): 0 head, 1 neck, 2 body, 3 leg, 4 tail, 5 other.
/// </summary>
public class DinosaurAnimation : MonoBehaviour {
	public AnimationClip idleClip;
	public AnimationClip walkClip;
	public AnimationClip runClip;
	public AnimationClip attackClip;
	public AnimationClip hitHeadClip;
	public AnimationClip hitBodyClip;
	public AnimationClip hitLegClip;
	public AnimationClip hitTailClip;
	public AnimationClip deadHeadClip;
	public AnimationClip deadBodyClip;

	public float attDis = 2.5f;
	public float runDis = 12f;
	public float walkSpd = 1.5f;
	public float runSpd = 4f;
	public float turnSpd = 4f;
	public float attackTimeSpan = 1.5f;

	public bool dead = false;

	private AnimationClip curClip;
	private float hitTimer;
	private float attackTimer;
	private CharacterController controller;

	private CharacterController _Controller {
		get {
			if(null == controller)
				controller = transform.parent.GetComponent<CharacterController>();
			return controller;
		}
	}

	// after the model is put under its enemy
	public void Init () {
		// Movement and bites play on layer 0; flinches on layer 2 play once over them, and deaths
		// on layer 3 hold their last frame over everything.
		SetClip(idleClip, WrapMode.Loop, 0);
		SetClip(walkClip, WrapMode.Loop, 0);
		SetClip(runClip, WrapMode.Loop, 0);
		SetClip(attackClip, WrapMode.Loop, 0);
		SetClip(hitHeadClip, WrapMode.Once, 2);
		SetClip(hitBodyClip, WrapMode.Once, 2);
		SetClip(hitLegClip, WrapMode.Once, 2);
		SetClip(hitTailClip, WrapMode.Once, 2);
		SetClip(deadHeadClip, WrapMode.ClampForever, 3);
		SetClip(deadBodyClip, WrapMode.ClampForever, 3);
	}

	public void onReRespawn () {
		dead = false;
		enabled = true;
		hitTimer = 0;
		attackTimer = 0;
		// Clearing curClip makes PlayClip really start idle, even if idle was the last clip
		// played.
		curClip = null;
		PlayClip(idleClip);
	}

	public void onDamage (Transform att, int hitMode) {
		if(dead)
			return;
		// Head and neck hits (0, 1) flinch the head, 3 the leg, 4 the tail; any other value,
		// including 2 and 5, flinches the body.
		AnimationClip clip = hitBodyClip;
		if(hitMode == 0 || hitMode == 1)
			clip = hitHeadClip;
		else if(hitMode == 3)
			clip = hitLegClip;
		else if(hitMode == 4)
			clip = hitTailClip;
		animation.CrossFade(clip.name, 0.1f);
		hitTimer = clip.length;	// it stops while it flinches
	}

	public void onDinosaruDead (int damageMode) {
		dead = true;
		StartCoroutine(PlayDeadAnimation(damageMode == 0 || damageMode == 1 ? deadHeadClip : deadBodyClip));
	}

	IEnumerator PlayDeadAnimation (AnimationClip clip) {
		curClip = clip;
		animation.CrossFade(clip.name, 0.2f);
		yield return new WaitForSeconds(clip.length);
		FPSGamemaster.Instance.onDestroyPlayer(transform.parent);
	}

	void Update () {
		Transform aimTarget = ZombieAnimation.aimTarget;
		if(dead || null == aimTarget)
			return;
		if(hitTimer > 0){
			hitTimer -= Time.deltaTime;
			return;
		}

		Transform root = transform.parent;
		Vector3 dir = aimTarget.position - root.position;
		dir.y = 0;
		float dis = dir.magnitude;
		// The direction is flattened, so the body only turns about y. At almost zero distance
		// LookRotation would get a zero vector, so the turn is skipped.
		if(dis > 0.01f)
			root.rotation = Quaternion.Lerp(root.rotation, Quaternion.LookRotation(dir), Time.deltaTime * turnSpd);

		if(dis < attDis){
			PlayClip(attackClip);
			// SimpleMove with zero still applies gravity while it stands and bites.
			_Controller.SimpleMove(Vector3.zero);
			attackTimer -= Time.deltaTime;
			if(attackTimer <= 0){
				attackTimer = attackTimeSpan;
				FPSGamemaster.Instance.onDamage(root, aimTarget);
			}
		}
		else{
			bool run = dis > runDis;
			PlayClip(run ? runClip : walkClip);
			_Controller.SimpleMove(root.forward * (run ? runSpd : walkSpd));
			// Approaching leaves the bite timer at half a span, so with the default 1.5 s the
			// first bite lands 0.75 s after arrival and then one every 1.5 s.
			attackTimer = attackTimeSpan * 0.5f;
		}
	}

	void PlayClip (AnimationClip clip) {
		// PlayClip is called every frame, so an unchanged clip is not crossfaded again.
		if(clip == curClip)
			return;
		curClip = clip;
		animation.CrossFade(clip.name, 0.2f);
	}

	void SetClip (AnimationClip clip, WrapMode mode, int layer) {
		animation[clip.name].wrapMode = mode;
		animation[clip.name].layer = layer;
	}
}
