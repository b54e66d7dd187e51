/*
 * Creates and removes id-keyed copies of the BLOOD prefab under this transform. The prefab is
 * loaded from Resources on first use, and the last awakened instance is exposed as i.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodUIMgr : MonoBehaviour
{
    public static BloodUIMgr i;
    private Transform itemprefab;
    private Dictionary<int, Transform> mBloods;
    private Transform _ItemPrefab
    {
        get
        {
            if (null == itemprefab)
            {
                itemprefab = (Resources.Load("Prefabs/GameUI/BLOOD") as GameObject).transform;
            }
            return itemprefab;
        }
    }
    void Awake()
    {
        i = this;
    }
    public Transform getBloodPrefab(int id)
    {
        if (mBloods == null)
        {
            mBloods = new Dictionary<int, Transform>();
        }
        // Each call makes a new copy named BLOOD plus the id, such as BLOOD7. An id already
        // present makes Dictionary.Add throw, so Remove it first.
        Transform item = Instantiate(_ItemPrefab, Vector3.zero, Quaternion.identity) as Transform;
        item.parent = transform;
        item.localScale = Vector3.one;
        item.name = "BLOOD" + id;
        mBloods.Add(id, item);
        return item;
    }
    public void Remove(int id)
    {
        if (mBloods == null) return;
        if (mBloods.ContainsKey(id)) Destroy(mBloods[id].gameObject);
        // The entry is removed whether or not it existed.
        mBloods.Remove(id);
    }
}
