/*
 * Fires one emission on each legacy ParticleEmitter and starts each ParticleSystem found on this
 * object and under it whenever Init is called, so a whole effect hierarchy restarts at once.
 */
using UnityEngine;

public class EmitParticle : MonoBehaviour
{
    public void Init()
    {
        if (particleEmitter)
        {
            particleEmitter.Emit();
        }

        foreach (ParticleEmitter childEmitter in GetComponentsInChildren<ParticleEmitter>())
        {
            childEmitter.Emit();
        }

        if (particleSystem)
        {
            particleSystem.Play();
        }
        foreach (ParticleSystem childSystem in GetComponentsInChildren<ParticleSystem>())
        {
            childSystem.Play();
        }
    }
}
