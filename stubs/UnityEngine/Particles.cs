// Stand-in for Unity 4's particles (legacy ParticleEmitter/ParticleRenderer, Shuriken ParticleSystem): own code; nothing is drawn,
// an emitter keeps its switch and a system knows whether it still plays.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit = true;

        // A burst of particles; there are none to show here.
        public void Emit() { }

        public void ClearParticles() { }
    }

    public class ParticleRenderer : Renderer
    {
    }

    // Plays for its duration from Play (for ever when it loops).
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop;

        bool mPlayed;
        float mStartTime;

        public bool isPlaying { get { return mPlayed && (loop || Time.time - mStartTime < duration); } }

        public void Play()
        {
            mPlayed = true;
            mStartTime = Time.time;
        }
    }

    public partial class GameObject
    {
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }

    public partial class Component
    {
        public ParticleSystem particleSystem { get { return gameObject.GetComponent<ParticleSystem>(); } }
    }
}
