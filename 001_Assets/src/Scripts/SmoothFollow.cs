using UnityEngine;
using System.Collections;

/// <summary>
/// The main camera's follow script: stays behind the watched tank (normal view),
/// behind its turret (turret view) or looks through the gun with a narrow field of view (telescope).
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public static SmoothFollow i;

	public Transform target;
	public VIEW_MODE viewMode = VIEW_MODE.VIEW_NORMAL;

	public Vector3 normalOffset		= new Vector3(0f, 6f, -10f);	// in the tank's heading
	public Vector3 turretOffset		= new Vector3(0f, 3f, -6f);		// in the turret's heading
	public Vector3 televiewOffset	= new Vector3(0f, 1f, 0.5f);	// at the gun
	public float lookAhead			= 4f;
	public float followSpeed		= 5f;
	public float televiewFov		= 20f;

	public float shakeTime			= 0.5f;
	public float shakeAmount		= 0.3f;

	private Transform mTurret;
	private float mNormalFov;
	private float mShakeTimer;

	void Awake()
	{
		i = this;
		mNormalFov = camera.fieldOfView;
	}

	void OnDestroy()
	{
		if (i == this)
			i = null;
	}

	public Transform getFollowTarget()
	{
		return target;
	}

	public void setFollowTarget(Transform t)
	{
		target = t;
		mTurret = null == t ? null : t.Find("body/Turret");
		if (null != t) {
			enabled = true;
			placeCamera(1f);
		}
	}

	public void shake()
	{
		mShakeTimer = shakeTime;
	}

	public void SwitchViewMode(VIEW_MODE mode)
	{
		viewMode = mode;
		camera.fieldOfView = VIEW_MODE.VIEW_TELEVIEW == mode ? televiewFov : mNormalFov;
		if (null != target)
			placeCamera(1f);
	}

	void LateUpdate()
	{
		if (null == target)
			return;

		placeCamera(VIEW_MODE.VIEW_TELEVIEW == viewMode ? 1f : Mathf.Clamp01(Time.deltaTime * followSpeed));

		if (mShakeTimer > 0f) {
			mShakeTimer -= Time.deltaTime;
			Vector3 jolt = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
			transform.position += jolt * shakeAmount * Mathf.Max(mShakeTimer, 0f) / shakeTime;
		}
	}

	// t = 1 puts the camera at its place at once; smaller values move it part of the way
	void placeCamera(float t)
	{
		Transform pivot = target;
		Vector3 offset = normalOffset;
		if (VIEW_MODE.VIEW_NORMAL != viewMode && null != mTurret) {
			pivot = mTurret;
			offset = VIEW_MODE.VIEW_TELEVIEW == viewMode ? televiewOffset : turretOffset;
		}

		Quaternion heading = Quaternion.Euler(0f, pivot.eulerAngles.y, 0f);
		Vector3 wanted = pivot.position + heading * offset;
		transform.position = Vector3.Lerp(transform.position, wanted, t);

		if (VIEW_MODE.VIEW_TELEVIEW == viewMode)
			transform.rotation = heading;
		else
			transform.LookAt(pivot.position + heading * (Vector3.forward * lookAhead));
	}
}
