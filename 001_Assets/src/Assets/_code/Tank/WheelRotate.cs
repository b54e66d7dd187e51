/*
 * Spins a set of wheel transforms together while moveSpd is nonzero: the first wheel turns about
 * its local x axis, and every other wheel copies its local angles.
 */
using System;
using UnityEngine;

public class WheelRotate : MonoBehaviour
{
    public Transform[] mWheelTrs;
	public float moveSpd;

    [ContextMenu("ResetWheelTrs")]
    void ResetWheelTrs()
    {
        int count = this.transform.childCount;
        mWheelTrs = new Transform[count];
        for (int i = 0; i < count; ++i)
        {
            mWheelTrs[i] = transform.GetChild(i);
        }
    }

    void stopWheel()
    {
		moveSpd = 0;
    }

    void startWheel(float moveSpd)
    { 
		this.moveSpd = moveSpd;
    }
    
    void LateUpdate()
    {
		if (Mathf.Abs(moveSpd) - float.Epsilon > 0)
		{
			mWheelTrs[0].RotateAroundLocal(Vector3.right, moveSpd * Time.deltaTime);
            foreach (Transform sub in mWheelTrs)
            {
				if (!mWheelTrs[0].Equals(sub))
				{
					sub.localEulerAngles = mWheelTrs[0].localEulerAngles;
				}
            }
		}
    }
}
