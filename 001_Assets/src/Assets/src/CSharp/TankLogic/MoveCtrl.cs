/*
 * Drives the local player's tank from the on-screen joystick and keeps the server informed of its
 * motion. FixedUpdate runs moveDirectly, which turns on the stick's x, eases speed toward a target
 * from its y, and moves the transform. Before each move, rpcMoveState compares current speed and
 * turn against the old values and sends start or stop packets, gated by the lastSyncTime that
 * sendMoveStart sets. moveTo and moveOutOfControl steer to a set point through the
 * CharacterController. The dead and respawn handlers reset all motion state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//移动控制
[AddComponentMenu("TankLogic/MoveCtrl")]
public class MoveCtrl : BaseMono
{
    public AudioSource moveAudio;
    public AudioSource engineAudio;

    public float speedFactor = 1f;
    public float baseGravity = 20f;
    public float baseTurnSpeed = 1f;

    //协议发送周期
    public float rpcInterval = 0.33f;
    /// <summary>
    /// While set, moveDirectly ignores the stick.
    /// </summary>
    public bool outOfControl = false;	//程序控制的移动方式，比如掉落

    protected float rpcTimer = 0;
    /// <summary>
    /// The old fields hold the values last acted on, so rpcMoveState reacts only when something
    /// changes.
    /// </summary>
    public float curMoveSpd = 0;
    public float oldMoveSpd = 0;
    protected float curTurnSpd = 0;
    protected float oldTurnSpd = 0;
    protected Vector3 curMoveDir = Vector3.zero;
    protected Vector3 oldMoveDir = Vector3.zero;
    protected bool isGrounded = false;
    protected bool oldGrouned = true;
    protected float curDropSpd = 0;
    protected Vector3 ofcTargetPosition = Vector3.zero;

    protected GameUI gameGUI;
    protected GameData gameData;

    protected void moveWithChangeForward()
    {
        // Axes are swapped and x is negated, so pushing the stick up drives along world +x.
        float moveHor = NormalUIController.i.JoyPos.y;
        float moveVer = -NormalUIController.i.JoyPos.x;

        Vector3 inputDirection;
        inputDirection.x = moveHor;
        inputDirection.y = 0;
        inputDirection.z = moveVer;
        curMoveDir = inputDirection.normalized;

        if (inputDirection.sqrMagnitude > 0)
        {
            curMoveSpd = gameData.template.speed;

            // Detaching header before turning the body and reattaching it afterwards keeps the
            // header's world rotation unchanged.
            Transform header = transform.FindChild("header");
            header.parent = null;
            transform.forward = curMoveDir;
            header.parent = transform;
        }
        else
        {
            curMoveSpd = 0;
        }

        if (isGrounded)
        {
            // Fall speed restarts from zero on the ground but still gains one gravity step. A
            // grounded tank therefore keeps pressing down, and CharacterController keeps reporting
            // ground below. With gravity 20 and a 0.02 s step, that is -0.4 units per second.
            curDropSpd = 0;
        }
        curDropSpd -= baseGravity * Time.deltaTime;

        Vector3 _curMoveDir = curMoveDir;
        _curMoveDir *= curMoveSpd;
        _curMoveDir.y += curDropSpd;
        _curMoveDir *= Time.deltaTime;

        rpcMoveState(transform.position);

        CollisionFlags flags = GetComponent<CharacterController>().Move(_curMoveDir);
        isGrounded = (flags & CollisionFlags.CollidedBelow) != 0;
        rpcDropState();
        // A sideways collision builds a position-fix packet.
        if ((flags & CollisionFlags.CollidedSides) != 0)
        {
            sendFixPosition();
        }
        return;
    }

    protected void moveDirectly()
    {
        float moveHor = NormalUIController.i.JoyPos.x;
        float moveVer = NormalUIController.i.JoyPos.y;
        baseTurnSpeed = 1.2f;
        // bCanPlayStartEffect and bCanPlayStopEffect flip each other. The start tilt plays once
        // when the stick is pushed from rest, and the stop tilt plays once when it is released
        // while moving.
        if (bCanPlayStartEffect && moveVer != 0 && oldMoveSpd == 0)
        {
            if (!bPlayStartEffect && bCanPlayStartEffect)
            {
                bCanPlayStopEffect = true;
                bCanPlayStartEffect = false;
                MoveStartEffect();
            }
        }
        else if (bCanPlayStopEffect && oldMoveSpd != 0 && moveVer == 0)
        {
            if (!bPlayStopEffect)
            {
                bCanPlayStopEffect = false;
                bCanPlayStartEffect = true;
                MoveStopEffect();
            }
        }
        // Input is zeroed after the tilt check, so a scripted move still updates tilt state but
        // gets no stick input.
        if (outOfControl)
        {
            moveHor = 0;
            moveVer = 0;
        }

        curTurnSpd = 0;
        // A dead zone of 0.1 applies. Full stick turns 30 degrees per second, which is 0.6 degrees
        // per 0.02 s step.
        if (Mathf.Abs(moveHor) > 0.1f)
        {
            curTurnSpd = moveHor * 30 * Time.deltaTime;
            Quaternion subQuat = Quaternion.Euler(0, curTurnSpd, 0);
            transform.rotation *= subQuat;
        }

        curMoveDir = transform.forward;
        float spd = curMoveSpd;
        if (moveVer != 0)
        {
            // A light push under 0.3 still asks for 60 percent of template speed in its direction.
            // Past 0.3, speed scales with the stick.
            if (Mathf.Abs(moveVer) > 0.3f)
            {
                spd = gameData.template.speed * moveVer;
            }
            else
            {
                spd = gameData.template.speed * 0.6f * (moveVer > 0 ? 1 : -1);
            }
            // Lerping by deltaTime closes about 2 percent of the gap each 0.02 s step. Going from
            // 0 toward 10, the first step gives 0.2.
            curMoveSpd = Mathf.Lerp(curMoveSpd, spd, Time.deltaTime);
        }
        else
        {
            spd = 0;
            // Forward speed bleeds off at 10 units per second. A negative reverse speed is not
            // greater than 0, so it snaps to 0 at once.
            if (curMoveSpd > spd)
            {
                curMoveSpd -= Time.deltaTime * 10;
            }
            else
            {
                curMoveSpd = spd;
            }
        }

        // Runs before the move, so packets carry the position from the start of this step.
        rpcMoveState(transform.position);


        // Moves the transform directly, without CharacterController collisions.
        transform.position += curMoveDir * curMoveSpd * Time.deltaTime;
    }

    //由程序控制的自动移动
    void moveOutOfControl()
    {
        Vector3 vpos = transform.position;
        Vector3 vpos2 = ofcTargetPosition;

        vpos.y = vpos2.y = 0;

        // Compares the horizontal distance with this step's length, both squared. At speed 5 and
        // 0.02 s it snaps once within 0.1 units, and the snap takes the target's height too.
        if ((vpos - vpos2).sqrMagnitude <= Time.deltaTime * curMoveSpd * Time.deltaTime * curMoveSpd)
        {
            curMoveSpd = 0;
            transform.position = ofcTargetPosition;
            outOfControl = false;
            return;
        }

        Vector3 tv3 = curMoveDir * curMoveSpd;
        tv3 *= Time.deltaTime;

        CollisionFlags flags = GetComponent<CharacterController>().Move(tv3);
        isGrounded = (flags & CollisionFlags.CollidedBelow) != 0;
        // A side collision ends the scripted move where the tank stands and sends a stop.
        if ((flags & CollisionFlags.CollidedSides) != 0)
        {
            curMoveSpd = 0;
            sendMoveStop();
            outOfControl = false;
            return;
        }
    }

    void Start()
    {
        gameGUI = (GameUI)Camera.main.GetComponent("GameUI");
        gameData = (GameData)transform.GetComponent("GameData");

        outOfControl = false;
        curMoveSpd = gameData.template.speed;
        // Old values start equal to current ones, so rpcMoveState sends nothing until speed or
        // turn changes.
        oldMoveSpd = curMoveSpd;
        curTurnSpd = baseTurnSpeed;
        oldTurnSpd = curTurnSpd;
        curMoveDir = transform.forward;
        oldMoveDir = curMoveDir;
        isGrounded = false;
        oldGrouned = true;
        ofcTargetPosition = Vector3.zero;
    }

    void FixedUpdate()
    {
        moveDirectly();
    }

    public bool isRunning()
    {
        return curMoveSpd != 0;
    }

    public void moveTo(Vector3 tp, float spd)
    {
        ofcTargetPosition = tp;
        curMoveSpd = spd;
        oldMoveSpd = spd;

        // The direction is flattened, so the body turns only about the vertical axis.
        curMoveDir = (tp - transform.position).normalized; curMoveDir.y = 0;
        oldMoveDir = curMoveDir;

        Transform header = transform.FindChild("header");
        header.parent = null;
        transform.forward = curMoveDir;
        header.parent = transform;

        // Sends the target in the tp slot, whereas rpcMoveState sends the current position there.
        sendMoveStart(transform.position, tp);
    }

    public void onPlayerDead()
    {
        // Disabling the component stops FixedUpdate, so no movement or packets run until respawn.
        enabled = false;
        outOfControl = false;
        curMoveSpd = 0;
        oldMoveSpd = curMoveSpd;
        curTurnSpd = 0;
        oldTurnSpd = curTurnSpd;
        curMoveDir = transform.forward;
        oldMoveDir = curMoveDir;
        isGrounded = false;
        oldGrouned = true;
        ofcTargetPosition = Vector3.zero;
        playMoveSound(false);

        BroadcastMessage("stopWheel", SendMessageOptions.DontRequireReceiver);
    }

    public void onPlayerRespawn()
    {
        enabled = true;
        outOfControl = false;
        curMoveSpd = 0;
        oldMoveSpd = curMoveSpd;
        curTurnSpd = 0;
        oldTurnSpd = curTurnSpd;
        curMoveDir = transform.forward;
        oldMoveDir = curMoveDir;
        isGrounded = false;
        oldGrouned = true;
        ofcTargetPosition = Vector3.zero;
    }

    #region send rpc packet
    void sendMoveStart(Vector3 fp, Vector3 tp)
    {
        // Field order is: command, player id, speed, start position, rotation quaternion, move
        // direction, target, turn speed.
        Packet pkt = new Packet(68);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_MOVE_START);
        pkt.writeInt32(GameMaster.Instance.gameServer.myPlyData.id);
        pkt.writeFloat(curMoveSpd);
        pkt.writeVector3(fp.x, fp.y, fp.z);
        pkt.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
        pkt.writeVector3(curMoveDir.x, curMoveDir.y, curMoveDir.z);
        pkt.writeVector3(tp.x, tp.y, tp.z);
        pkt.writeFloat(curTurnSpd);
        GameMaster.Instance.gameServer.sentPacket(pkt);

        // Opens the 0.1 s window that rpcMoveState checks.
        lastSyncTime = Time.time;
    }

    void sendMoveStop()
    {
        // Carries the resting position and rotation so receivers can snap to them.
        Packet pkt = new Packet(36);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_MOVE_END);
        pkt.writeInt32(GameMaster.Instance.gameServer.myPlyData.id);
        pkt.writeVector3(transform.position.x, transform.position.y, transform.position.z);
        pkt.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
        GameMaster.Instance.gameServer.sentPacket(pkt);
    }

    void sendGrounded()
    {
        // Carries the position and rotation at the moment of landing.
        Packet pkt = new Packet(32);
        pkt.writeInt32((int)NetCode.CMD_RELAY.RELAY_GAME_GROUNDED);
        pkt.writeVector3(transform.position.x, transform.position.y, transform.position.z);
        pkt.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
    }

    void sendFixPosition()
    {
        Packet pkt = new Packet(32);
        pkt.writeInt32((int)NetCode.CMD_RELAY.RELAY_GAME_FIX_POS);
        pkt.writeVector3(transform.position.x, transform.position.y, transform.position.z);
        pkt.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
    }
    #endregion

    #region sound
    void playMoveSound(bool b)
    {
        if (moveAudio != null && moveAudio.enabled)
        {
            // A stop request always stops the clip. A start request plays it only if it is not
            // already playing, so repeated starts don't restart it.
            if (b == false)
            {
                moveAudio.Stop();
            }
            else if (!moveAudio.isPlaying)
            {
                moveAudio.Play();
            }
        }
    }
    #endregion
    void MoveStartEffect()
    {
        // Either tilt running blocks both, so the two never overlap on the body.
        if (bPlayStopEffect || bPlayStartEffect) return;
        StopCoroutine("PlayStartEffect");
        StartCoroutine(PlayStartEffect());
    }
    void MoveStopEffect()
    {
        if (bPlayStopEffect || bPlayStartEffect) return;
        StopCoroutine("PlayStopEffect");
        StartCoroutine(PlayStopEffect());

    }
    private bool bPlayStartEffect;
    private bool bPlayStopEffect;
    private float lastSyncTime;
    private bool bCanPlayStopEffect = true;
    private bool bCanPlayStartEffect = true;
    IEnumerator PlayStopEffect()
    {
        // Steps 0.1 degree per frame. It takes about 50 frames to reach 5 and about 50 to come
        // back, then snaps to zero.
        float delta = 0.1f;
        bPlayStopEffect = true;
        Transform bodyTr = transform.Find("body");
       
        Vector3 priAng = Vector3.zero;
        Vector3 tarAng = priAng;
        tarAng.x = 5;
      
        Vector3 tmpAng = bodyTr.localEulerAngles;
        while (tmpAng.x < tarAng.x)
        {
            tmpAng.x += delta;
            bodyTr.localEulerAngles = tmpAng;
            yield return new WaitForEndOfFrame();
        }
        tarAng.x = 0;
        
        // 还原位置
        while (tmpAng.x >tarAng.x  )
        {
            // The exit test uses the value just written, so the loop ends once that value goes
            // below zero, before the engine wraps it to near 360.
            tmpAng = bodyTr.localEulerAngles;
            tmpAng.x -= delta;
            bodyTr.localEulerAngles = tmpAng;
            yield return new WaitForEndOfFrame();
        }
        bodyTr.localEulerAngles = priAng;
        yield return new WaitForEndOfFrame();
        // Cleared only after the final frame, so both trigger methods stay blocked for the whole
        // tilt.
        bPlayStopEffect = false;

    }

    IEnumerator PlayStartEffect()
    {
        // The rate is fixed from the first frame's deltaTime. A 0.02 s frame gives 0.1 degree per
        // frame.
        float delta = Time.deltaTime * 5f;
        bPlayStartEffect = true;
        Transform bodyTr = transform.Find("body");
        Vector3 priAng = Vector3.zero;
        Vector3 tarAng = priAng;
        tarAng.x = -5;
       
        Vector3 tmpAng = bodyTr.localEulerAngles;
        while (tmpAng.x > tarAng.x)
        {
            tmpAng = bodyTr.localEulerAngles;
            tmpAng.x -= delta;
            // localEulerAngles comes back in the range 0 to 360, so -0.1 reads as 359.9. Mapping
            // values above 180 down keeps the comparison with -5 meaningful.
            if (tmpAng.x > 180)
            {
                tmpAng.x = tmpAng.x - 360;
            }
            bodyTr.localEulerAngles = tmpAng;
            yield return new WaitForEndOfFrame();
        }
        // The return starts from exactly -5, whatever the overshoot.
        tmpAng.x = -5;
        tarAng.x = 0;
        while (tmpAng.x < tarAng.x)
        {
            tmpAng = bodyTr.localEulerAngles;
            tmpAng.x += delta;
            if (tmpAng.x > 180)
            {
                tmpAng.x = tmpAng.x - 360;
            }
            bodyTr.localEulerAngles = tmpAng;
            yield return new WaitForEndOfFrame();
        }
        bodyTr.localEulerAngles = priAng;
        yield return new WaitForEndOfFrame();
        bPlayStartEffect = false;

    }
    private void rpcMoveState(Vector3 fp)
    {
        // Only sendMoveStart stamps lastSyncTime, so after a start packet this gate blocks all
        // checks for 0.1 s. At a 0.02 s step, that lets a check through about every fifth step.
        if (Time.time - lastSyncTime < 0.1f)
        {
            return;
        }

        if (oldMoveSpd != curMoveSpd)
        {
            // A change to zero stops the wheels and sound and sends a stop. Any other change
            // restarts the wheels at the new speed and sends a start from fp to the current
            // position.
            if (curMoveSpd == 0)
            {
                BroadcastMessage("stopWheel", SendMessageOptions.DontRequireReceiver);
                playMoveSound(false);
                sendMoveStop();
            }
            else
            {
                if (oldMoveSpd == 0)
                {
                    BroadcastMessage("startWheel", curMoveSpd, SendMessageOptions.DontRequireReceiver);
                    playMoveSound(true);
                    sendMoveStart(fp, transform.position);
                }
                else
                {
                    BroadcastMessage("startWheel", curMoveSpd, SendMessageOptions.DontRequireReceiver);
                    playMoveSound(curMoveSpd != 0);
                    sendMoveStart(fp, transform.position);
                }
            }
            // All three old values are stored after sending, so the next comparison is made
            // against this packet's state.
            oldMoveSpd = curMoveSpd;
            oldMoveDir = curMoveDir;
            oldTurnSpd = curTurnSpd;
            rpcTimer = 0;
            return;
        }

        // 只转向移动
        if (oldTurnSpd != curTurnSpd)
        {
            sendMoveStart(fp, transform.position);
            oldMoveSpd = curMoveSpd;
            oldMoveDir = curMoveDir;
            oldTurnSpd = curTurnSpd;
            rpcTimer = 0;
            return;
        }
    }

    void rpcDropState()
    {
        // Sends only on the air-to-ground transition, not on leaving the ground.
        if (oldGrouned != isGrounded)
        {
            if (isGrounded == true)
            {
                sendGrounded();
            }
            oldGrouned = isGrounded;
        }
    }
    private void EnableAudio(bool bTrue)
    {
        // Logs an error when moveAudio is missing but still handles engineAudio. A looping engine
        // clip is restarted on each call.
        if (moveAudio)
        {
            moveAudio.enabled =bTrue;
        }
        else
        {
            Debug.LogError(name + "'s\tAudioSource  Is Null!");
        }
        if (engineAudio)
        {
            engineAudio.enabled = bTrue;
            if (engineAudio.loop)
            {
                engineAudio.Play();
            }
        }
    }
}
