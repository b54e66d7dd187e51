/*
 * A pickup box that settles onto the MAP surface, spins and fades in while on screen, and hands
 * its GameAura to a callback when something on layer 8 or 9 enters its trigger. createAura fills
 * the aura's type, caster and duration, and can start a timer that calls makeDying after lifeTime
 * seconds. Dying turns off the collider and fades alpha to zero, after which Update destroys the
 * object. mRenderCounter, raised and lowered by rendererVisible and rendererInvisible, decides
 * whether Update animates or just snaps to the target.
 */
using System;
using System.Collections;
using UnityEngine;
[AddComponentMenu("TankLogic/BonusBox")]
public class BonusBox : MonoBehaviour
{
	public delegate void AuraActiveCallBack(Transform user, Transform box, GameAura aura);

	public int id;

	public float lifeTime = 20f;

	public bool biggerWhenDestroy = true;

	protected float curAlpha;

	public GameAura.Type auraType;

	public int propTmpl;

	protected float tarAlpha = 1f;

	protected bool mIsDying;

	protected int mRenderCounter;

	protected GameAura mAura = new GameAura();

	public BonusBox.AuraActiveCallBack callback;

	private void Start()
	{
		RaycastHit raycastHit;
		// Casts down from 1000 units above over 3000 units; the box then sits 0.5 above the ground
		// it hits.
		if (Physics.Raycast(base.transform.position + Vector3.up * 1000f, Vector3.down, out raycastHit, 3000f, 1 << LayerMask.NameToLayer("MAP")))
		{
			base.transform.position = Vector3.up * 0.5f + raycastHit.point;
		}
		Renderer[] renderers = base.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			Renderer renderer = renderers[i];
			renderer.gameObject.AddComponent<RenderEvent>();
		}
	}

	private void Update()
	{
		// With no renderer visible there is nothing to animate: a dying box is destroyed at once,
		// and otherwise alpha jumps straight to its target.
		if (this.mRenderCounter <= 0)
		{
			if (this.mIsDying)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			this.curAlpha = this.tarAlpha;
			MeshRenderer[] meshRenderers = base.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0; i < meshRenderers.Length; i++)
			{
				MeshRenderer meshRenderer = meshRenderers[i];
				// Reading material gives each renderer its own instance, so the alpha change stays
				// on this box.
				Color color = meshRenderer.material.GetColor("_BlendColor");
				color.a = this.curAlpha;
				meshRenderer.material.SetColor("_BlendColor", color);
			}
			return;
		}
		base.transform.RotateAround(Vector3.up, Time.deltaTime);
		if (this.curAlpha != this.tarAlpha)
		{
			if (this.curAlpha > this.tarAlpha)
			{
				// Fades at one alpha unit per second, so a full fade takes one second; the clamp
				// makes it land exactly on the target.
				this.curAlpha -= Time.deltaTime;
				this.curAlpha = Mathf.Max(this.curAlpha, this.tarAlpha);
				if (this.biggerWhenDestroy)
				{
					// While fading out, the box also grows by 1.6 scale units per second.
					base.transform.localScale += Vector3.one * Time.deltaTime * 1.6f;
				}
			}
			else if (this.curAlpha < this.tarAlpha)
			{
				this.curAlpha += Time.deltaTime;
				this.curAlpha = Mathf.Min(this.curAlpha, this.tarAlpha);
			}
			// The exact zero test works because the Max clamp above stops the fade at 0.
			if (this.curAlpha == 0f)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			MeshRenderer[] meshRenderers = base.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0; i < meshRenderers.Length; i++)
			{
				MeshRenderer meshRenderer = meshRenderers[i];
				Color color = meshRenderer.material.GetColor("_BlendColor");
				color.a = this.curAlpha;
				meshRenderer.material.SetColor("_BlendColor", color);
			}
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == 8 || col.gameObject.layer == 9)
		{
			// When no handler was assigned, GameMaster.Instance.onBonusBoxUsed becomes the
			// default.
			if (this.callback == null)
			{
				this.callback += GameMaster.Instance.onBonusBoxUsed;
			}
			this.callback(col.transform, base.transform, this.mAura);
			base.transform.audio.Play();
		}
	}

	public void createAura(bool autoDstry)
	{
		if (autoDstry)
		{
			base.StartCoroutine(this.autoDestroy());
		}
		this.mAura.type = this.auraType;
		this.mAura.caster = base.transform;
		Debug.Log("createAura type is " + this.auraType + "; tmpl is " + this.propTmpl);
		PropData propData = DataMgr.prop(this.propTmpl);
		switch (this.auraType)
		{
		case GameAura.Type.Restore:
			// Restore gets no duration and the other listed types last 20; any other type keeps
			// the aura's previous remain.
			this.mAura.remain = 0f;
			break;
		case GameAura.Type.Powerful:
			this.mAura.remain = 20f;
			break;
		case GameAura.Type.Invincible:
			this.mAura.remain = 20f;
			break;
		case GameAura.Type.SpeedUp:
			this.mAura.remain = 20f;
			break;
		case GameAura.Type.Shotx3:
			this.mAura.remain = 20f;
			break;
		case GameAura.Type.Stealth:
			this.mAura.remain = 20f;
			break;
		}
		Debug.LogError("createAura__________________________________" + base.name);
	}

	private IEnumerator autoDestroy()
	{
		yield return new WaitForSeconds(this.lifeTime);
		// An expiring box fades without the growth effect that other deaths show.
		this.biggerWhenDestroy = false;
		this.makeDying();
		yield break;
	}

	public void makeDying()
	{
		// Turning off the collider stops further pickups while the box fades.
		base.collider.enabled = false;
		this.mIsDying = true;
		this.tarAlpha = 0f;
	}

	private void rendererVisible(Transform trans)
	{
		this.mRenderCounter++;
	}

	private void rendererInvisible(Transform trans)
	{
		this.mRenderCounter--;
	}
}
