/*
 * Runs a bullet-follow camera in slow motion. SetFollowTarget turns off both MouseLook components,
 * turns on this Camera, sets time scale to 0.1 and enables the component. LateUpdate then keeps
 * the camera behind the target and facing it. When the timer runs out, EndFollow undoes each of
 * those steps. Start disables the component, so LateUpdate does nothing until SetFollowTarget is
 * called.
 */
using UnityEngine;

public class FollowBullet : BaseMono {
	public static FollowBullet instance;
	private Transform _tr;
	private Transform followTarget;
	private float timer = 0;
	private float minDistance = 1;
	private float maxDistance = 3;
	private float distance  = 1;
	private float deltaSpd = 1;
	#region -----------PublicField-----------
	#endregion
	#region -----------PrivateField----------
	#endregion
	private Transform _Tr {
		get {
			if(null == _tr)
				_tr = transform;
			return _tr;
		}
	}

	#region Public Methods
	#endregion

	#region Private Methods
	void Start () {
		instance = this;
		enabled = false;
	}

	void LateUpdate () {
		if(!enabled)
			return;
		Vector3 pos = followTarget.position;
		// The camera sits distance units behind the target along the target's forward axis and
		// 0.15 units above it; distance grows every frame, so the view keeps pulling back.
		Vector3 tarPos = pos - followTarget.forward * distance + Vector3.up * 0.15f;
		distance += Time.deltaTime * deltaSpd;
		_Tr.position = tarPos;
		timer -= Time.deltaTime;
		_Tr.LookAt(followTarget);
		if(timer < 0)
			EndFollow();
	}
	public void SetFollowTarget(Transform target,Vector3 shotPoint,float bulletSpd) {
		Time.timeScale = 0.1f;
		transform.root.GetComponent<MouseLook>().enabled = false;
		transform.parent.GetComponent<MouseLook>().enabled = false;
		GetComponent<Camera>().enabled = true;
		followTarget = target;
		distance = minDistance;
		float flyDistance = Vector3.Distance(target.position,shotPoint);
		// Both values scale with flight time: for a 30-unit flight at bulletSpd 60, deltaSpd is 1
		// unit per scaled second and timer is 0.6 scaled seconds, which is about 6 real seconds at
		// a time scale of 0.1.
		deltaSpd = flyDistance / bulletSpd * 2f;
		timer = flyDistance	 / bulletSpd * 1.2f;
		enabled = true;
		_UICamera.SendMessage("EnableSPriteJS",enabled);
	}
	public void EndFollow() {
		transform.root.GetComponent<MouseLook>().enabled = true;
		transform.parent.GetComponent<MouseLook>().enabled = true;
		GetComponent<Camera>().enabled = false;
		Time.timeScale = 1;
		enabled = false;
		_UICamera.SendMessage("EnableSPriteJS",enabled);
	}
	#endregion
}
