/*
 * Replays another tank's motion from network calls. runStart and runStartSimply set speed,
 * direction and turn rate, and FixedUpdate then turns and moves the transform each step without
 * collision. runStop, setGrounded, fixPosition and setMoveState snap the transform to reported
 * values. The dead and respawn handlers switch the stepping off and on.
 */
using UnityEngine;

//移动模拟器
[AddComponentMenu("TankLogic/MoveSimulator")]
public class MoveSimulator : BaseMono
{
    protected float curMoveSpd = 0;
    protected Vector3 curMoveDir = Vector3.zero;
    protected float curTurnSpd = 0;
    protected Vector3 targetPos = Vector3.zero;
    protected Quaternion targetRot = Quaternion.Euler(0, 0, 0);
    protected bool isGrounded = false;
    protected bool outOfRange = false;

    protected void simRotation()
    {
        // The turn rate is applied once per FixedUpdate step and is not scaled by deltaTime,
        // unlike movement. Rates up to 0.01 count as no turn.
        if (Mathf.Abs(curTurnSpd) <= 0.01f)
        {
            return;
        }

        Quaternion subQuat = Quaternion.Euler(0, curTurnSpd, 0);
        transform.rotation *= subQuat;
    }

    protected void simulateRun()
    {
        transform.position += curMoveDir * curMoveSpd * Time.deltaTime;
    }

    void Start()
    {
        curMoveSpd = 0;
        curMoveDir = Vector3.forward;
        curTurnSpd = 0;
        targetPos = transform.position;
        targetRot = transform.rotation;
        isGrounded = true;
        outOfRange = false;
    }

    void FixedUpdate()
    {
        simRotation();
        simulateRun();
    }

    public void runStart(Vector3 fp, Quaternion fr, Vector3 dir,
                            float spd, Vector3 tp, float rotspd)
    {

        // Sets the rotation directly but keeps the current position, so any offset from the sender
        // remains.
        curMoveDir = dir;
        curMoveDir.Normalize();
        curMoveSpd = spd;
        curTurnSpd = rotspd;
        transform.rotation = fr;
        BroadcastMessage("startWheel", spd, SendMessageOptions.DontRequireReceiver);
    }

    public void runStop(Vector3 tp, Quaternion tr)
    {
        curMoveSpd = 0;
        curTurnSpd = 0;
        transform.position = tp;
        transform.rotation = tr;
        BroadcastMessage("stopWheel", SendMessageOptions.DontRequireReceiver);
    }

    public void setGrounded(Vector3 tp, Quaternion tr)
    {
        // Takes only the height from tp and keeps the simulated horizontal position.
        Vector3 tmp = transform.position;
        tmp.y = tp.y;
        transform.position = tmp;
        transform.rotation = tr;
    }

    public void fixPosition(Vector3 tp, Quaternion tr)
    {
        transform.position = tp;
        transform.rotation = tr;
    }

    public void setMoveState(Vector3 tp, Quaternion tr, float spd)
    {
        curMoveSpd = spd;
        transform.position = tp;
        transform.rotation = tr;
    }

    public bool isRunning()
    {
        return curMoveSpd != 0;
    }

    public void runStartSimply(Vector3 fp, Quaternion fr, Vector3 dir,
                            float spd, Vector3 tp, float rotspd)
    {
        // When more than about 0.14 units off (0.02 when squared), the tank moves 20 percent of
        // the way toward the reported point on each call. At 1 unit off, 0.8 remains.
        if (Vector3.SqrMagnitude(transform.position - fp) >= 0.020000001f)
        {
            transform.position = transform.position * 0.8f + fp * 0.2f;
        }

        // Aims one second ahead when dir has unit length: fp (0,0,0), dir (0,0,1) and spd 5 give
        // (0,0,5). The absolute speed is used because the direction toward that point already
        // carries the sign.
        targetPos = fp + dir * spd * 1.0f;
        targetRot = fr;
        curMoveDir = targetPos - transform.position;
        curMoveDir.Normalize();
        curMoveSpd = Mathf.Abs(spd);
        curTurnSpd = rotspd;
        transform.LookAt(targetPos);
        BroadcastMessage("startWheel", spd, SendMessageOptions.DontRequireReceiver);
    }

    public void onPlayerDead()
    {
        enabled = false;
        BroadcastMessage("stopWheel", SendMessageOptions.DontRequireReceiver);
    }

    public void onPlayerRespawn()
    {
        // Speed and turn are zeroed before enabling, so the tank doesn't resume its pre-death
        // motion.
        curMoveSpd = 0;
        curTurnSpd = 0;
        enabled = true;
    }
}
