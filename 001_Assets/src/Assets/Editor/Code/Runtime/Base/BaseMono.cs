/*
 * Base class that gives subclasses lazy, cached access to common scene objects. The players and
 * missiles roots and the UI and minimap cameras are found by tag, alongside the main camera, the
 * minimap script and the main player from GameMaster. The caches are static, so every subclass
 * shares one set. Each getter looks its object up again when the cached value is null, which with
 * Unity's == also covers a destroyed object.
 */
using UnityEngine;
public class BaseMono : MonoBehaviour
{
	private static Transform players;

	private static Transform missileroot;

	private static Camera mainCamera;

	private static Transform mainCameraTr;

	private static Camera uicamera;

	private static Camera miniCamera;

	private static Minimap minimapscript;

	private static Transform mainplayrTr;

	protected static Transform _PlayersRoot
	{
		get
		{
			if (null == BaseMono.players)
			{
				BaseMono.players = GameObject.FindWithTag("PLAYERSROOT").transform;
			}
			return BaseMono.players;
		}
	}

	protected static Transform _MissileRoot
	{
		get
		{
			if (null == BaseMono.missileroot)
			{
				BaseMono.missileroot = GameObject.FindWithTag("MISSILESROOT").transform;
			}
			return BaseMono.missileroot;
		}
	}

	protected static Camera _MainCamera
	{
		get
		{
			if (null == BaseMono.mainCamera)
			{
				BaseMono.mainCamera = Camera.main;
			}
			return BaseMono.mainCamera;
		}
	}

	protected static Transform _MainCameraTr
	{
		get
		{
			if (null == BaseMono.mainCameraTr)
			{
				BaseMono.mainCameraTr = BaseMono._MainCamera.transform;
			}
			return BaseMono.mainCameraTr;
		}
	}

	protected static Camera _UICamera
	{
		get
		{
			if (null == BaseMono.uicamera)
			{
				BaseMono.uicamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
			}
			return BaseMono.uicamera;
		}
	}

	public static Camera _MiniCamera
	{
		get
		{
			if (null == BaseMono.miniCamera)
			{
				BaseMono.miniCamera = GameObject.FindWithTag("MinimapCamera").GetComponent<Camera>();
			}
			return BaseMono.miniCamera;
		}
	}

	protected static Minimap _MinimapScript
	{
		get
		{
			if (null == BaseMono.minimapscript)
			{
				BaseMono.minimapscript = BaseMono._MiniCamera.GetComponent<Minimap>();
			}
			return BaseMono.minimapscript;
		}
	}

	public static Transform _MainPlayerTr
	{
		get
		{
			// The lookup waits for GameMaster.Instance; until then this returns whatever is
			// cached, null at first.
			if (null != GameMaster.Instance && null == BaseMono.mainplayrTr)
			{
				BaseMono.mainplayrTr = GameMaster.Instance.getMainPlayer();
			}
			return BaseMono.mainplayrTr;
		}
	}

	/// <summary>
	/// Projects a world point to screen pixels with the main camera, then back into the current UI
	/// camera's world space, flattened to z = 0.
	/// </summary>
	public static Vector3 WorldToUI(Vector3 point)
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(point);
		Vector3 uiPos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
		uiPos.z = 0f;
		return uiPos;
	}

	protected static float ClampAngle(float angle, float fAngle, float tAngle)
	{
		// Maps Euler angles above 180 into the negative range before clamping: 350 becomes -10 and
		// stays there within limits -30..30, while 200 becomes -160 and clamps to -30.
		if (angle > 180f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, fAngle, tAngle);
	}
}
