/*
 * Serializable data records for shop items, meshes, weapons and auras, edited through Unity's
 * inspector and read by shop code. SDKController credits SItem.coin after a successful real-money
 * payment.
 */
using UnityEngine;

[System.Serializable]
public class SItem
{
	public int tmpl = -1;
	
	public int num = 0;
	/// <summary>
	/// day is a float here but an int in Aura, so the two can hold different values for the same
	/// duration.
	/// </summary>
	public float day = 30;
	public int money = 50;
	public float fmoney = 0.0f;
	/// <summary>
	/// This is the amount that SDKController's result handlers add to the player's money on a
	/// successful payment.
	/// </summary>
	public int coin = 0;
	public int paytype = 0;	// 对于内购支付,默认为0 --- 一般用于学习点购买
	public string icon;
	
	public TYPE_SHOP shopType = TYPE_SHOP.AURA;
}

[System.Serializable]
public class MeshInfo
{
	public int meshId = 1000;
	public int skinId = 2000;
	
	public float maxHealth = 100;// 最大的生命值
	public float damage = 45;// 攻击力
	public float armor = 8; 
	public float speed = 4;
}

[System.Serializable]
public class WeaponInfo
{
    public int tmpl;
    public int meshId = 1000;
    public GameObject prefab;
	public float damage = 45;// 攻击力
	public float speed = 4;
}

[System.Serializable]
public class Aura
{
	public int tmpl = -1;
	public int num = 0;
	public int day = 30;
	public bool bUsed = false;
	public string name = string.Empty;
	public string icon = string.Empty;
	
	public Transform tr = null;
}
