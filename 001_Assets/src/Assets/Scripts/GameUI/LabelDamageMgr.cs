/*
 * Shows floating damage numbers above targets and reuses label instances. A label whose fade has
 * reached zero alpha is taken again; otherwise a new one is cloned under this object and added to
 * the pool. Awake sets the static i and creates the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabelDamageMgr : BaseMono {
	public static LabelDamageMgr i;
	private Transform itemprefab;
	
	private Transform _ItemPrefab{
		get{
			if(null==itemprefab)
			{
				itemprefab=(Resources.Load("Prefabs/GameUI/LabelDamage") as GameObject).transform;
			}
			return itemprefab;
		}
	}
	private List<UILabel> mLabelTr;
	void Awake(){
		i=this;
		mLabelTr=new List<UILabel>();
	}
	public void getDamageLabel(Transform target,float dropBlood)
	{
		UILabel item=null;
		foreach(UILabel clip in mLabelTr)
		{
			if(clip.GetComponent<TweenAlpha>().alpha<=0)
			{
				item=clip;
				break;
			}
		}
		if(null==item)
		{
			item=(Instantiate(_ItemPrefab) as Transform).GetComponent<UILabel>();
			item.transform.parent=transform;
			item.transform.localPosition=Vector3.zero;
			item.transform.localRotation=Quaternion.identity;
			item.transform.localScale=Vector3.one*25;
			item.name="Damage"+mLabelTr.Count;
			mLabelTr.Add(item);
		}
		// Format "0" rounds to a whole number, so 12.6 shows as 13.
		item.text=dropBlood.ToString("0");
		
		// The label starts 1.5 world units above the target, converted to UI space.
		Vector3 WorldPos=WorldToUI(target.transform.position+Vector3.up*1.5f);
		item.transform.position=WorldPos;
		Vector3 to=item.transform.localPosition+Vector3.up*100;
		TweenPosition.Begin(item.gameObject,2,to);
		
		TweenAlpha ta=TweenAlpha.Begin(item.gameObject,1.5f,0);
		ta.delay=0.3f;
		ta.from=1;
		ta.to=0;
		// from and to, set after Begin, take over, so the label grows from 15 to 20, not to 32.
		TweenScale ts=TweenScale.Begin(item.gameObject,1.8f,Vector3.one*32);
		ts.delay=0.2f;
		ts.from=Vector3.one*15;
		ts.to=Vector3.one*20;
		
	}
}
