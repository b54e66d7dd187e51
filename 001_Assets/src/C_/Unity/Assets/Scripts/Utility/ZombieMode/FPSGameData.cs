/*
 * Holds one character's health and routes its damage and death. OnDamage skips hits while dead or
 * from an attacker on the same layer. When health reaches zero, it clamps health to 0, marks the
 * character dead and reports to FPSGamemaster.onPlayerDead. The three-argument overload also
 * stores the hit mode, which OnPlayerDead later passes to the Body's death animation for non-main
 * characters. The main player's death goes to onDestroyPlayer instead.
 */
using UnityEngine;
using garvoTia.PreDefine;

public class FPSGameData : BaseMono{
	public string playerid = string.Empty;
	public bool dead = false;
	public PlayerTmpl tmpl;
	public AudioSource deadSound;
	public AudioClip[] deadClip;
	public bool isMainPlayer = false;
	private int lastDamageMode = 0;
	#region -----------PublicField-----------
	#endregion
	#region -----------PrivateField----------
	#endregion
	private void Awake () {
	}
	[ContextMenu("GetDeadAudioSource")]
	void GetDeadAudioSource () {
		deadSound = transform.Find("deadSound").GetComponent<AudioSource>();
	}

	public void OnDamage (Transform att,float damage) {
		// Example: with health 10, a hit of 15 leaves -5, which is clamped to 0 and marks the
		// character dead. Enemies share enemyLayer, so they cannot damage each other.
		if(dead || att.gameObject.layer == transform.gameObject.layer) return;
		tmpl.health -= damage;
		if(tmpl.health <= 0){
			tmpl.health = 0;
			dead = true;
			FPSGamemaster.Instance.onPlayerDead(att,this.transform);
		}
	}
	/// <summary>
	/// The hit mode is stored before the damage is applied, and the Body's hit animation plays even
	/// when the damage itself was skipped.
	/// </summary>
	public void OnDamage (Transform att,float damage,int hitMode) {
		lastDamageMode = hitMode;
		OnDamage(att,damage);
		transform.Find("Body").GetComponent<DinosaurAnimation>().onDamage(att,hitMode);
	} 

	#region Public Methods
	public void onPlayerRespawn () {
		dead = false;
		enabled = true;
		if(transform != FPSGamemaster.Instance._MainPlayer){
			transform.Find("Body").GetComponent<DinosaurAnimation>().onReRespawn();
		}
		tmpl.health = tmpl.maxHealth;
	}
	public void OnPlayerDead () {
		dead = true;
		// A death sound plays only for the main player, and only when deadSound is enabled and
		// there is at least one clip; any clip may be chosen.
		if(deadSound.enabled && deadClip.Length > 0 && isMainPlayer){
			deadSound.clip = deadClip[UnityEngine.Random.Range(0,deadClip.Length)];
			deadSound.Play();
		}
		if(FPSGamemaster.Instance._MainPlayer == transform){
			FPSGamemaster.Instance.onDestroyPlayer(transform);
		}
		else{
			transform.Find("Body").GetComponent<DinosaurAnimation>().onDinosaruDead(lastDamageMode);
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Toggles the death sound and, for the main player, the gun's audio as well.
	/// </summary>
	private void EnableAudio (bool bTrue) {
		if(deadSound)
			deadSound.enabled = bTrue;
		if(transform == FPSGamemaster.Instance._MainPlayer)
			transform.Find("GunCamera/GunPrefab/Body").GetComponent<GunAnimation>().EnableAudio(bTrue);
	}
	#endregion
}
