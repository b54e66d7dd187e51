/*
 * Drives a bot tank. Each frame, Update first advances the death timer. For a live tank that the
 * player does not control, it then either starts a road-point path search toward the main player
 * or follows the route already built. FindPath picks the reachable road point nearest the bot and
 * the one nearest the main player, then passes both, with OpenList and CloseList, to
 * AIPath.StartFindPath. CompleteFindPath marks the route ready, after which MoveByPath walks
 * CloseList while sight to the main player is blocked and switches to chasing and firing through
 * MoveTo once it is clear. onDead, beGhost, updateDeath, respawn and onRespawn move mDead from 0
 * to 1, then 2, then back to 0, turning the fire, move and data components off and on.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("TankLogic/BotAI")]
public class BotAI : BaseMono
{
    public int aiLevel;

    public int playerID;					// player id
    public bool isPlayerCtrled;				// flag if player is controlled
    public bool isMainPlayer;				// true if ai is player

    public bool isSingleGame;
    public bool isNetTester;
    public int testerIndex;

    public MoveCtrl moveCtrl;
    public MoveSimulator moveSimulator;
    public FireCtrl fireCtrl;
    public GameData gameData;
    
    protected float sightRange = 30.0f;		// the lenght of ray detect
    public float deadBodyTime = 4.0f;
    public float respawnTime = 30.0f;
    protected float aiInterval = 0.333f;

    private float aiTimer = 3.0f;			// minimum time between two path searches
    protected float mAITimer;				// for random action
    protected Vector3   mTargetPosition = Vector3.zero;	// target position for ai
    protected Transform mTargetPlayer;		// target to hit
    protected Transform mLastKiller;		// recoder killer
    protected int   mDead;					// dead flag;  1 is dead body; 2 is ghost, ready to respawn
    protected float mDeathTimer;			// counter after player dead
    protected bool  mPaused;				// paused flag  
    
    public static int winMode;				//0 survival (default); 1 hunt; 2 dogfight(PVP)
    /// <summary>
    /// Static, so one table is shared by every BotAI; lv2AI scans it for targets.
    /// </summary>
    public static Dictionary<int, GameMaster.Player> players;
    /// <summary>
    /// Static and shared by all bots; FindPath, MoveByPath and ReFindPath read its position without
    /// a null check.
    /// </summary>
    public static Transform mainPlayer = null;

    /// <summary>
    /// Both lists are handed to AIPath by ref; CloseList is then read as the ordered route, walked
    /// by nIndex and drawn by OnDrawGizmos.
    /// </summary>
    public List<Transform> OpenList;
    public List<Transform> CloseList;
    /// <summary>
    /// Waypoint currently steered toward; null until MoveByPath loads the first CloseList entry.
    /// </summary>
    public Transform tarRoadPoint;
    /// <summary>
    /// Index of the next CloseList entry to load; 0 means the route has not been started.
    /// </summary>
    public int nIndex;
    /// <summary>
    /// Update checks bRefindPath before bFinishFindPath, so a pending search always wins over
    /// following an old route.
    /// </summary>
    public bool bRefindPath;
    public bool bFinishFindPath;
    public Transform tr;
    public Transform tr2;
    /// <summary>
    /// Lets MoveByPath request a new search at most once every 5 seconds.
    /// </summary>
    private float lastReFindTime;
    /// <summary>
    /// Set by FindPath, and by ReFindPath when it picks a road point; ReFindPath compares it
    /// against aiTimer.
    /// </summary>
    private float lastFindPathTime;
    public Transform tarTr;


    private void Start()
    {
        OpenList = new List<Transform>();
        CloseList = new List<Transform>();
        mTargetPosition = Vector3.zero;
        // Makes the first live Update start a search straight away.
        bRefindPath = true;
    }

    private void Update()
    {
        if (mPaused)
            return;

        // Runs before the dead check so the death timer keeps counting while the tank is a body or
        // ghost.
        updateDeath();

        if (mDead != 0 || isPlayerCtrled)
            return;

        // Between FindPath and CompleteFindPath both flags are false, so the bot waits without
        // moving.
        if (bRefindPath)
            FindPath();
        else if (bFinishFindPath)
            MoveByPath();
    }

    private static int obstacleMask()
    {
        // Only these three layers block the line and ray casts that use this mask.
        return 1 << LayerMask.NameToLayer("MAP") | 1 << LayerMask.NameToLayer("WALL") | 1 << LayerMask.NameToLayer("IgnoreObstacle");
    }

    private void MoveByPath()
    {
        // An empty route, for example one the search could not build, asks Update to search again
        // next frame.
        if (CloseList.Count <= 0)
        {
            bRefindPath = true;
            Debug.LogError("MoveByPath: " + bRefindPath);
        }
        else if (nIndex == 0)
        {
            // The first call after a completed search only loads CloseList[0] as the target, then
            // returns.
            if (nIndex < CloseList.Count)
            {
                tarRoadPoint = CloseList[nIndex];
                nIndex++;
            }
        }
        else
        {
            Vector3 from = transform.position + Vector3.up * 2.0f;
            Vector3 to = mainPlayer.position + Vector3.up * 2.0f;
            int mask = obstacleMask();

            // Casts from 2 units above the bot to 2 units above the main player; a hit means the
            // player is out of sight and the route is followed.
            if (Physics.Linecast(from, to, mask))
            {
                // A new search is requested only if 5 seconds have passed since the last one and
                // the current waypoint is also hidden. Example: with lastReFindTime at 10 and
                // Time.time at 14, the bot keeps following the route.
                if (Time.time > lastReFindTime + 5.0f && Physics.Linecast(from, tarRoadPoint.position, mask))
                {
                    bRefindPath = true;
                    lastReFindTime = Time.time;
                    return;
                }

                // Flattened onto the ground plane and normalised so the bot turns only about the
                // vertical axis.
                Vector3 dir = tarRoadPoint.position - from;
                dir.y = 0;
                float dist = dir.magnitude;
                dir /= dist;

                // Within 5 horizontal units the next waypoint is loaded; after the last one a
                // fresh search is requested.
                if (dist < 5.0f)
                {
                    if (nIndex < CloseList.Count)
                    {
                        tarRoadPoint = CloseList[nIndex];
                        nIndex++;
                        dir = tarRoadPoint.position - from;
                        dir.y = 0;
                        dir /= dir.magnitude;
                    }
                    else
                    {
                        bRefindPath = true;
                        return;
                    }
                }

                // Moves along the current facing; the rotation set below takes effect on next
                // frame's step.
                transform.position += transform.forward * gameData.template.speed * Time.deltaTime;
                // A lerp factor of 1 returns the target rotation, so the bot faces dir at once.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir), 1.0f);
            }
            else
            {
                // With clear sight the raised player position becomes the target and MoveTo chases
                // and fires.
                mTargetPosition = to;
                MoveTo();
            }
        }
    }

    private void FindPath()
    {
        lastFindPathTime = Time.time;
        tr = null;
        tr2 = null;
        OpenList.Clear();
        CloseList.Clear();

        // If either lookup returns null, the flags are left alone, bRefindPath stays true, and
        // Update retries next frame.
        tr = FindTheNearRSP(transform);
        tr2 = FindTheNearRSP(mainPlayer);
        Debug.LogError((null == tr).ToString() + "\tFindPath\t\t" + (null == tr2).ToString());

        if (null != tr && null != tr2)
        {
            // Both flags stay false until CompleteFindPath, so MoveByPath is not entered during
            // the search.
            bFinishFindPath = false;
            bRefindPath = false;
            Debug.LogError("FindPath______" + bFinishFindPath + "________" + bRefindPath + "______________" + (null == this));
            AIPath.StartFindPath(this, tr, tr2, ref OpenList, ref CloseList);
        }
    }

    private void CompleteFindPath()
    {
        bFinishFindPath = true;
        bRefindPath = false;
        // Resetting to 0 makes the next MoveByPath call start again from CloseList[0].
        nIndex = 0;
        tarRoadPoint = null;
    }

    private Transform FindTheNearRSP(Transform target)
    {
        Transform roadPoints = GameMaster.Instance.RoadPoint;
        int count = roadPoints.childCount;
        float nearestDist = float.PositiveInfinity;
        Transform nearest = null;
        RaycastHit hit;
        int mask = obstacleMask();

        // Scans every road point and skips any point whose line from 1 unit above the target hits
        // the obstacle mask. It returns the closest remaining point by straight distance, or null
        // if none is visible.
        for (int i = 0; i < count; i++)
        {
            Transform point = roadPoints.GetChild(i);
            if (Physics.Linecast(target.position + Vector3.up * 1.0f, point.position, out hit, mask))
                continue;

            float dist = Vector3.Distance(target.position, point.position);
            if (dist < nearestDist)
            {
                nearestDist = dist;
                nearest = point;
            }
        }
        return nearest;
    }

    private void OnDrawGizmos()
    {
        if (isMainPlayer)
            return;

        int count = CloseList.Count;
        Gizmos.color = Color.red;
        // Draws one red segment per consecutive pair, so a route with fewer than two points draws
        // nothing.
        for (int i = 0; i < count - 1; i++)
        {
            Gizmos.DrawLine(CloseList[i].position, CloseList[i + 1].position);
        }
    }

    private void MoveTo()
    {
        Vector3 offset = mTargetPosition - transform.position;
        float dist = offset.magnitude;

        // With sightRange 30, the bot fires forward within 36 units, turns the turret within 60,
        // and drives only when farther than 15. Example: at 40 units it aims and drives but does
        // not fire.
        if (dist < sightRange * 1.2f)
            fireCtrl.autoFire(transform.position + transform.forward * 600.0f);

        if (dist < sightRange * 2.0f)
            fireCtrl.adjustToTarRot(mTargetPosition);

        if (dist > 15.0f)
            transform.position += transform.forward * gameData.template.speed * Time.deltaTime;

        RotateTo();
        checkunder();
        Debug.DrawLine(transform.position, mTargetPosition, Color.blue);
    }

    private void checkunder()
    {
        Vector3 euler = transform.localRotation.eulerAngles;
        // Euler angles run from 0 to 360, so these tests catch roll beyond 20 degrees or pitch
        // beyond 30 degrees in either direction.
        if (euler.z > 20.0f && euler.z < 340.0f || euler.x > 30.0f && euler.x < 330.0f)
        {
            // The factor grows with game time and is clamped at 1, so after 10 seconds of play the
            // reset is immediate.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.identity, Time.time * 0.1f);
        }
    }

    private void RotateTo()
    {
        // Only yaw changes, by at most 1 degree per call; pitch and roll are kept. Example: a 90
        // degree turn takes 90 frames.
        Vector3 euler = Quaternion.LookRotation(mTargetPosition - transform.position).eulerAngles;
        euler.x = transform.eulerAngles.x;
        euler.z = transform.eulerAngles.z;
        euler.y = Mathf.MoveTowardsAngle(transform.eulerAngles.y, euler.y, 1.0f);
        transform.eulerAngles = euler;
    }

    private void ReFindPath()
    {
        // Throttled so a new target is chosen at most once per aiTimer seconds.
        if (Time.time - lastFindPathTime < aiTimer)
            return;

        RaycastHit hit;
        Vector3 pos = transform.position;
        float dist = Vector3.Distance(transform.position, mainPlayer.position);

        // Targets the main player directly if they are within 90 units and alive, and the unmasked
        // line's first hit is the player itself. This branch does not refresh lastFindPathTime.
        if (dist < sightRange * 3.0f && !mainPlayer.GetComponent<GameData>().dead
            && Physics.Linecast(transform.position + Vector3.up * 2.0f, mainPlayer.position + Vector3.up * 2.0f, out hit)
            && mainPlayer == hit.transform)
        {
            mTargetPosition = mainPlayer.position;
            tarTr = mainPlayer;
            return;
        }

        Transform roadPoints = GameMaster.Instance.RoadPoint;
        int count = roadPoints.childCount;
        Vector3 toPlayer = mainPlayer.position - pos;
        Ray ray = new Ray(transform.position, transform.forward);

        for (int i = 0; i < count; i++)
        {
            Transform point = roadPoints.GetChild(i);
            Vector3 toPoint = point.position - pos;
            // Only road points within 60 degrees of the direction to the player are considered;
            // the first one in child order with an unobstructed ray wins.
            if (Vector3.Angle(toPlayer, toPoint) > 60.0f)
                continue;

            Vector3 rayDir = point.position - pos;
            ray.origin = pos;
            ray.direction = rayDir;
            int mask = obstacleMask();
            if (Physics.Raycast(ray, out hit, rayDir.magnitude, mask))
                continue;

            mTargetPosition = point.position;
            lastFindPathTime = Time.time;
            tarTr = point;
            break;
        }
    }

    public void onPaused(bool b)
    {
        mPaused = b;
        // Components are toggled only while alive, so unpausing does not re-enable what death
        // switched off.
        if (mDead == 0)
        {
            fireCtrl.enabled = !b;
            gameData.enabled = !b;
            moveSimulator.enabled = !b;
            if (isMainPlayer)
                moveCtrl.enabled = !b;
        }
    }

    public void onDead(Transform killer)
    {
        // Stops further searches; mLastKiller is kept for beGhost to report.
        bRefindPath = false;
        mDead = 1;
        mDeathTimer = 0;
        mLastKiller = killer;

        gameData.onPlayerDead();
        fireCtrl.resetCD();
        fireCtrl.enabled = false;
        moveSimulator.enabled = false;
        fireCtrl.enabled = false;

        if (isMainPlayer)
            moveCtrl.onPlayerDead();
        else
            moveSimulator.onPlayerDead();

        // Random.Range over ints gives 0 to 99, so values 89 to 99 pass: an 11 in 100 chance.
        if (Random.Range(0, 100) > 88)
            useLandMine();
    }

    public void beGhost()
    {
        // The body stops physics and collision and hides its shadow. In a single game the main
        // player's death ends the game; otherwise GameMaster is told who killed it.
        mDead = 2;
        gameData.onPlayerGhost();
        rigidbody.Sleep();
        collider.enabled = false;
        transform.Find("body/_PARTS_/Shadow").GetComponent<Projector>().enabled = false;

        if (isSingleGame && isMainPlayer)
            GameMaster.Instance.onGameOver();
        else
            GameMaster.Instance.onPlayerGhost(transform, mLastKiller);
    }

    public void onRespawn()
    {
        transform.Find("body/_PARTS_/Shadow").GetComponent<Projector>().enabled = true;
        // Reverses beGhost and onDead, and requests a new path. The main player's moveCtrl is
        // restored only when it is player controlled.
        bRefindPath = true;
        mDead = 0;
        mDeathTimer = 0;

        transform.collider.enabled = true;
        transform.rigidbody.WakeUp();
        transform.rigidbody.useConeFriction = false;
        fireCtrl.enabled = true;
        gameData.onPlayerRespawn();

        if (isMainPlayer)
        {
            if (isPlayerCtrled)
                moveCtrl.onPlayerRespawn();
        }
        else
        {
            moveSimulator.onPlayerRespawn();
        }
    }

    public void respawn()
    {
        mDead = 0;
        mDeathTimer = 0;
        // Clears the death state; GameMaster is asked to bring the tank back.
        GameMaster.Instance.onPlayerRespawn(transform);
    }

    protected void updateDeath()
    {
        if (mDead == 0)
            return;

        // In a single game the body turns into a ghost after 2 seconds and never respawns by
        // itself. Otherwise, with the defaults, it turns into a ghost at 4 seconds and respawns at
        // 30, both counted from death because the timer is not reset in between.
        if (isSingleGame)
        {
            if (mDeathTimer >= 2.0f && mDead == 1)
                beGhost();
        }
        else
        {
            if (mDeathTimer >= deadBodyTime && mDead == 1)
                beGhost();

            if (mDeathTimer >= respawnTime && mDead == 2)
            {
                respawn();
                // Returning keeps deltaTime from being added to the freshly reset timer.
                return;
            }
        }

        mDeathTimer += Time.deltaTime;
    }

    protected void randomAction()
    {
        RaycastHit hit;
        int mask = -769;
        Vector3 offset = mTargetPosition - transform.position;
        offset.y = 0;

        // Vector3.zero doubles as no target, so a target is also chosen when within 1 horizontal
        // unit of the old one. Up to childCount random road points are tried, and the first one
        // more than about 3.16 units away (squared 10) with a clear line under the fixed mask is
        // taken.
        if (mTargetPosition.sqrMagnitude == 0 || offset.sqrMagnitude <= 1.0f)
        {
            Vector3 point = Vector3.zero;
            Vector3 pos = transform.position;
            for (int i = 0; i < GameMaster.Instance.RoadPoint.childCount; i++)
            {
                int index = Random.Range(0, GameMaster.Instance.RoadPoint.childCount);
                point = GameMaster.Instance.RoadPoint.GetChild(index).position;
                if ((point - transform.position).sqrMagnitude > 10.0f && !Physics.Linecast(pos, point, out hit, mask))
                {
                    mTargetPosition = point;
                    break;
                }
            }
        }

        // Values 51 to 99 pass, a 49 in 100 chance each call.
        if (Random.Range(0, 100) > 50)
            fireCtrl.autoFire(transform.position + transform.forward * 10.0f);

        if (mTargetPosition.sqrMagnitude != 0)
        {
            Vector3 dir = mTargetPosition - transform.position;
            dir.y = 0;
            moveSimulator.runStartSimply(transform.position, transform.rotation, dir.normalized, gameData.template.speed, mTargetPosition, 0);
        }
    }

    protected void lv2AI()
    {
        // With one entry or none, the bot can have no opponent, so nothing happens.
        if (players.Count <= 1)
            return;

        int mask = -769;
        GameData data = null;
        Vector3 eye = transform.position + new Vector3(0, 1.5f, 0);
        Vector3 offset = Vector3.zero;

        foreach (KeyValuePair<int, GameMaster.Player> pair in players)
        {
            data = pair.Value.ts.GetComponent<GameData>();
            if (data.dead || pair.Value.ts == transform)
                continue;

            // Outside mode 2, tanks on the bot's own layer are skipped as allies.
            if (winMode != 2 && pair.Value.ts.gameObject.layer == transform.gameObject.layer)
                continue;

            if (data.hasAura(GameAura.Type.Stealth))
                continue;

            offset = pair.Value.ts.position - transform.position;
            if (offset.sqrMagnitude > sightRange * sightRange)
                continue;

            // A radius 1 sphere cast from eye height means a target counts as seen only if the
            // tank's width has a clear path to it.
            if (Physics.SphereCast(new Ray(eye, offset.normalized), 1.0f, offset.magnitude, mask))
                continue;

            // 900 and 1296 are the squared distances of 30 and 36 units. The bot returns after
            // acting on the first visible target; if there is none, it wanders.
            if (offset.sqrMagnitude > 900.0f)
                moveTester(pair.Value.ts.position, offset);
            else
                stopTester();

            if (Random.Range(0, 100) > 50 && offset.sqrMagnitude <= 1296.0f)
                fireCtrl.autoFire(pair.Value.ts.position);

            return;
        }

        randomTestAction();
    }

    protected void randomTestAction()
    {
        int mask = -769;
        Vector3 offset = mTargetPosition - transform.position;
        offset.y = 0;

        // Same target choice as randomAction, but it checks with a radius 1 sphere cast instead of
        // a thin line.
        if (mTargetPosition.sqrMagnitude == 0 || offset.sqrMagnitude <= 1.0f)
        {
            Vector3 point = Vector3.zero;
            Vector3 pos = transform.position;
            for (int i = 0; i < GameMaster.Instance.RoadPoint.childCount; i++)
            {
                int index = Random.Range(0, GameMaster.Instance.RoadPoint.childCount);
                point = GameMaster.Instance.RoadPoint.GetChild(index).position;
                if ((point - transform.position).sqrMagnitude > 10.0f)
                {
                    if (!Physics.SphereCast(new Ray(pos, (point - pos).normalized), 1.0f, (point - pos).magnitude, mask))
                    {
                        mTargetPosition = point;
                        break;
                    }
                }
            }
        }

        if (mTargetPosition.sqrMagnitude != 0)
        {
            Vector3 dir = mTargetPosition - transform.position;
            dir.y = 0;
            // A single game moves the bot locally; otherwise the move is only sent to the server
            // as USER_MOVE_START.
            if (isSingleGame)
            {
                moveTester(mTargetPosition, dir);
                return;
            }
            sendMoveStart(transform.position, transform.rotation, dir.normalized, gameData.template.speed, mTargetPosition, 0);
        }
    }

    private void moveTester(Vector3 p, Vector3 d)
    {
        // Passes the start pose, unit direction, template speed, destination and a turn speed of
        // 0.
        moveSimulator.runStartSimply(transform.position, transform.rotation, d.normalized, gameData.template.speed, p, 0);
    }

    private void moveMainPlayer(Vector3 p, Vector3 d)
    {
        moveSimulator.runStartSimply(transform.position, transform.rotation, d.normalized, gameData.template.speed, p, 0);
    }

    private void stopTester()
    {
        // Halts the simulator at the current pose.
        moveSimulator.runStop(transform.position, transform.rotation);
    }

    private void useLandMine()
    {
    }

    protected void debugDraw()
    {
        if (mainPlayer == null)
            return;

        Vector3 pos = transform.position;
        pos.y += 1.5f;
        // Draws a 30 unit red ray forward from 1.5 units up, only once mainPlayer is set.
        Debug.DrawRay(pos, transform.forward * 30.0f, Color.red);
    }

    private void sendMoveStart(Vector3 fp, Quaternion fq, Vector3 curMoveDir, float curMoveSpd, Vector3 tp, float curTurnSpd)
    {
        if (isSingleGame)
            return;

        Packet packet = new Packet(68);
        // Writes command, playerID, speed, start position, rotation as x, y, z, w, direction,
        // target and turn speed; the reader must use the same order.
        packet.writeInt32((int)NetCode.CMD_SEND.USER_MOVE_START);
        packet.writeInt32(playerID);
        packet.writeFloat(curMoveSpd);
        packet.writeVector3(fp.x, fp.y, fp.z);
        packet.writeVector4(fq.x, fq.y, fq.z, fq.w);
        packet.writeVector3(curMoveDir.x, curMoveDir.y, curMoveDir.z);
        packet.writeVector3(tp.x, tp.y, tp.z);
        packet.writeFloat(curTurnSpd);
        GameMaster.Instance.gameServer.sentPacket(packet);
    }

    private void sendTesterMoveStart(Vector3 fp, Quaternion fq, Vector3 curMoveDir, float curMoveSpd, Vector3 tp, float curTurnSpd, int index)
    {
    }
};
