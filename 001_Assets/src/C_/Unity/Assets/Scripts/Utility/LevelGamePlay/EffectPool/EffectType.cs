/*
 * Tags an effect object with its EFFECT_TYPE, set in the inspector.
 */
using UnityEngine;

public class EffectType : MonoBehaviour {
	public EFFECT_TYPE type;
}
