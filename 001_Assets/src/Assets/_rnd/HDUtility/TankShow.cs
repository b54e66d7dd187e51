/*
 * Shows a tank model for inspection and lets touch input move the view. A one-finger drag turns
 * the model's rotating parent and raises or lowers the camera, a tap toggles automatic spinning,
 * and a pinch changes the field of view. After each touch frame the camera is set back at a fixed
 * distance from viewTr and aimed at it. resetTankBody builds the body from a mesh and skin
 * template pair.
 */
using System;
using UnityEngine;
using garvoTia;

[AddComponentMenu("TankLogic/TankShow")]
public class TankShow : MonoBehaviour 
{
	public Transform[] TankModels = null;
	public Transform target = null;
	public Transform rotTr = null;
	public Transform viewTr = null;

	Transform mTankBody = null;
	int mCurMeshID = 0;
	int mCurSkinID = 0;
	
	bool mShow = true;

	// Use this for initialization
	void Start() 
	{
		// Rates are divided by screen size: at width 828 one pixel turns -1 degree, and at height
		// 900 the field of view moves 15 * 3 / 900 = 0.05 degrees per pixel.
		rateOfRotateY = 828f / Screen.width * -1.0f;
		rateOfFieldView = (maxFieldView - minFieldView) * 3.0f / Screen.height;
		rateOfDIsY = (maxHeight - minHeight) * 3.0f / Screen.height * -1;

		// The distance is measured to rotTr, but from then on it is used as the camera's distance
		// from viewTr, along viewTr's rotated viewing direction.
		distance = Vector3.Distance(rotTr.position, _MainCameraTr.position);

        Vector3 line = viewTr.position - _MainCameraTr.position;
        line = line / line.magnitude;
        _MainCameraTr.position = viewTr.position - viewTr.rotation * line * distance;

        _MainCameraTr.LookAt(viewTr);
	}

    private Camera uicamera = null;
    Camera _UICamera
    {
        get
        {
            if (null == uicamera)
            {
                uicamera = GameObject.FindWithTag("UICamera").GetComponent<UICamera>().camera;
            }
            return uicamera;
        }
    }

    Transform mainCameraTr = null;
    Transform _MainCameraTr
    {
        get
        {
            if (null ==mainCameraTr )
            {
                mainCameraTr = Camera.main.transform;
            }
            return mainCameraTr;
        }
    }
	int mark = -1;
	public float rotateSpd = 1f;

	float rateOfRotateY = 1f;
	// 手机触摸 代码
	private float lastDis = 0;
	void Update()
	{
		if (null == _MainCameraTr )
		{
			return ;
		}
				
		if (bAutoRotate)
		{
			// mark holds the sign of the last horizontal drag, so auto-spin continues in the
			// direction the user last swiped.
			rotTr.RotateAround(Vector3.up, rotateSpd * mark * Time.deltaTime);
		}
		
		if (Input.touchCount > 0)
		{
			if (Input.touchCount == 1)
			{
				foreach (Touch touch in Input.touches)
				{
					//手指按下判断
					if (touch.phase == TouchPhase.Began)
					{
                        Ray ray = _UICamera.ScreenPointToRay(touch.position);
						// A touch becomes the tracked finger only if no finger is tracked yet and
						// its UI-camera ray hits no collider within 100 units, so touches on UI
						// are ignored.
						if (finglerId_1 == -1 && !Physics.Raycast(ray, 100))
						{
							finglerId_1 = touch.fingerId;
							pressposition = touch.position;
						}
					}
					else if (touch.phase == TouchPhase.Moved)/**手指移动*/
					{
						if (touch.fingerId == finglerId_1)
						{
                            Ray ray = _UICamera.ScreenPointToRay(touch.position);
                            if (Physics.Raycast(ray, 100))
							{
								// Returning here also skips the camera repositioning at the end of
								// Update for this frame.
								return;
							}

							RotateTankShow(touch.deltaPosition);
						}
					}
					else if (touch.phase == TouchPhase.Ended ||//手指松开
					         touch.phase == TouchPhase.Canceled||//手指离开屏幕
					         touch.phase == TouchPhase.Ended)
					{
						if (touch.fingerId == finglerId_1)
						{
							if (finglerId_1 == touch.fingerId)
							{
								// A release at exactly the press position counts as a tap and
								// toggles auto-spin; any movement in between does not.
								if ((touch.position - pressposition).sqrMagnitude < float.Epsilon)
								{
									bAutoRotate = !bAutoRotate;
								}
							}
							
							finglerId_1 = -1;
						}
					}
				}
			}
			else if (Input.touchCount > 1)
			{
				Vector2 pos0 = Input.GetTouch(0).position;
				Vector2 pos1 = Input.GetTouch(1).position;
				float dis = (pos1 - pos0).magnitude;

				// The first pinch frame only records the spacing. Later frames pass the change:
				// spreading the fingers from 300 to 320 pixels gives -20, which at rate 0.05
				// narrows the view by 1 degree, clamped to 45 to 60.
				if (lastDis <= float.Epsilon)
				{
					lastDis = dis;
				}
				else
				{
					// 放大一个范围 缩小一个范围吧
					ChangeCameraFieldView(lastDis - dis);
					lastDis = dis;
				}
			}

            Vector3 line = viewTr.position - _MainCameraTr.position;
            line = line / line.magnitude;
            _MainCameraTr.position = viewTr.position - viewTr.rotation * line * distance;

            _MainCameraTr.LookAt(viewTr);
		}
		else
		{
			lastDis = 0;
		}
	}
	
	void ChangeCameraFieldView(float delta)
	{
		float fieldview = _MainCameraTr.camera.fieldOfView;
		fieldview += delta * rateOfFieldView;
		_MainCameraTr.camera.fieldOfView = Mathf.Clamp(fieldview, minFieldView, maxFieldView);
	}
		

	float maxFieldView = 60f;
	
	float minFieldView = 45f;
		

	int finglerId_1 = -1;
	Vector2 pressposition = Vector2.zero;
	void RotateTankShow(Vector2 delta)
	{
		if (delta.x > 0)
		{
			mark = 1;
		}
		else
		{
			mark = -1;
		}
	
		Vector3 rotLocalEuler = rotTr.localEulerAngles;
		rotLocalEuler.y += delta.x * rateOfRotateY;
		rotTr.localEulerAngles = rotLocalEuler;
	
		

		Vector3 localPosition = _MainCameraTr.localPosition;
		// rateOfDIsY is negative, so dragging up lowers the camera, and its local height stays
		// between 3 and 8.
		localPosition.y += delta.y * rateOfDIsY;
		localPosition.y = Mathf.Clamp(localPosition.y, minHeight, maxHeight);
		_MainCameraTr.localPosition = localPosition;
	}
	
	/// <summary>
	/// Maps angles above 180 into the negative range before clamping, so 350 becomes -10.
	/// </summary>
	float ClampAngle(float angle, float fAngle, float tAngle)
	{
		if (angle > 180)
		{
			angle -= 360;
		}

		return Mathf.Clamp(angle, fAngle, tAngle);
	}
	
	float rateOfFieldView = 1f;
	float rateOfDIsY = 1f;
	
	// 手机拖动展示  用到的代码
	float maxHeight = 8;
	float minHeight = 3;
	float distance = 50;

	bool bAutoRotate = true;
	
	public void hide()
	{
		if (!mShow)
		{
			return ;
		}
		mShow = false;
		foreach (MeshRenderer ren in transform.GetComponentsInChildren<MeshRenderer>())
		{
			ren.enabled = false;
		}
	}
	
	public void show()
	{
		if (mShow)
		{
			return ;
		}
		mShow = true;
		foreach (MeshRenderer ren in transform.GetComponentsInChildren<MeshRenderer>())
		{
			ren.enabled = true;
		}
	}
	
	public int meshID()
	{
		return mCurMeshID;
	}
	
	public int skinID()
	{
		return mCurSkinID;
	}
	
	public void resetTankMesh(int id)
	{
		resetTankBody(id, mCurSkinID);
	}
	
	public void resetTankSkin(int id)
	{
		resetTankBody(mCurMeshID, id);
	}
	
	public void resetTankBody(int meshTmpl, int skinTmpl)
	{
		bool resetMesh = (mCurMeshID != meshTmpl);
		
		mCurMeshID = meshTmpl;
		mCurSkinID = skinTmpl;
		
		// Ids are stored even when zero, but a zero id ends the call and leaves the current body
		// unchanged.
		if (mCurMeshID == 0 || mCurSkinID == 0)
		{
			return ;
		}
			
		TankSkin tTank = DataMgr.tank(mCurMeshID, mCurSkinID);
		// The body is rebuilt only when the mesh id changed or no body exists; a skin-only change
		// just retextures the existing body.
		if (resetMesh || !mTankBody)
		{
			if (mTankBody)
			{
				UnityEngine.Object.DestroyImmediate(mTankBody.gameObject);
			}

			mTankBody = UnityEngine.Object.Instantiate(tTank.mesh.transform, Vector3.zero, Quaternion.identity) as Transform;
			BoxCollider addBoxCollider = mTankBody.Find("Body").GetComponent<BoxCollider>();

			mTankBody.name = "TankBody";
			mTankBody.parent = target;
			mTankBody.localScale = Vector3.one;
			mTankBody.localPosition = Vector3.zero;
			mTankBody.localRotation = Quaternion.identity;
			
			foreach (LodChecker sub in mTankBody.GetComponentsInChildren<LodChecker>())
			{
				sub.enabled = false;
			}
		}
		
		foreach (MeshRenderer ren in mTankBody.GetComponentsInChildren<MeshRenderer>())
		{
			// Renderers under Tank_wheels and materials whose names contain _track keep their own
			// textures; every other material gets the skin as _MainTex.
			if (ren.transform.parent.name.Equals("Tank_wheels"))
			{
				continue;
			}
			
			foreach (Material mat in ren.materials)
			{
				if (!mat.name.Contains("_track"))
				{
					mat.SetTexture("_MainTex", tTank.skin);
				}
			}
		}
	}
}
