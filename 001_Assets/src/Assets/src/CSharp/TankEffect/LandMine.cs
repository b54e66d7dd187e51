/*
 * Snaps a mine onto the map surface and makes the player's own mines pulse a colour. When an
 * object on layer 8 or 9 enters its trigger, the mine reports it through callback, which falls
 * back to GameMaster's onLandMineUsed. Visibility is read and written through the linked
 * lodChecker.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/LandMine")]
public class LandMine : MonoBehaviour
{
    public delegate void CollideCallback(Transform user, Transform box, int owner, int layer);
    public int id;
    public int tmpl;
    public int owner;
    public int layer;
    public bool isMine;
    public LodChecker lodChecker;

    public MeshRenderer meshRender;
    public Texture[] textures;

    protected Material[] mats;
    public CollideCallback callback;

    void Start()
    {
        RaycastHit hit = new RaycastHit();
        // Casts 3000 units down from 1000 above and hits only the MAP layer, so the mine lands on
        // terrain. On a miss it keeps its position.
        if (Physics.Raycast(transform.position + Vector3.up * 1000, -Vector3.up, out hit, 3000, 1 << LayerMask.NameToLayer("MAP")))
        {
            transform.position = hit.point;
        }
        // Cached once here. LateUpdate indexes the second entry, so the renderer needs at least
        // two materials.
        mats = meshRender.materials;
    }

    void LateUpdate()
    {
        if (!this.meshRender.enabled || !isMine)
        {
            return;
        }
        // Alpha and red fall by one per second. When alpha reaches 0.3, about 0.7 s after starting
        // from 1, both reset to 1, which repeats the pulse.
        Color firstColor = mats[1].GetColor("_BlendColor");
        firstColor.a -= Time.deltaTime;
        firstColor.r -= Time.deltaTime;
        if (firstColor.a <= 0.3f)
        {
            firstColor.r = 1;
            firstColor.a = 1;
        }
        mats[1].SetColor("_BlendColor", firstColor);
    }

    void OnTriggerEnter(Collider col)
    {
        // 我方地雷则忽略
        if (col.gameObject.layer == 8 || col.gameObject.layer == 9)
        {
            // Needs a GameData on the entering object. A hit from the mine's own owner is dropped
            // only in single games.
            if (col.transform.GetComponent<GameData>().playerID == owner && GameMaster.Instance.singleGame)
                return;
            if (callback == null)
            {
                // Bound lazily on the first trigger, and only when nothing else was assigned.
                callback += GameMaster.Instance.onLandMineUsed;
            }
            callback(col.transform, this.transform, owner, layer);
        }
    }

    public void setVisible(bool visible)
    {
        lodChecker.visible = visible;
    }

    public bool isVisible()
    {
        return lodChecker.visible;
    }
}
