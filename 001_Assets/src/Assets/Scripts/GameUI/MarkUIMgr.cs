/*
 * Creates one mark instance per id under this object and keeps it in a map by id; Awake sets the
 * static i, and the map is made on the first request.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarkUIMgr : MonoBehaviour {
	public static MarkUIMgr i;
	private Transform itemprefab;
	
	private Transform _ItemPrefab{
		get{
			if(null==itemprefab)
			{
				itemprefab=(Resources.Load("Prefabs/GameUI/Mark") as GameObject).transform;
			}
			return itemprefab;
		}
	}
	private Dictionary<int,Transform> mMark;
	
	void Awake(){
		i=this;
	}
	
	public Transform getPosMarkPrefab(int id)
	{
		if(null==mMark)
		{
			mMark=new Dictionary<int, Transform>();
			
		}
		Transform item=Instantiate(_ItemPrefab,Vector3.zero,Quaternion.identity) as Transform;
		Vector3 scale=item.localScale;
		item.parent=transform;
		// Restores the prefab's local scale, which reparenting can change.
		item.localScale=scale;
		item.name="MARK_"+id;
		// Dictionary.Add throws if the id is already present.
		mMark.Add(id,item);
		return item;
	}
	public void Remove(int id)
	{
		// Only drops the map entry, which frees the id for reuse.
		mMark.Remove(id);
	}
	
}
