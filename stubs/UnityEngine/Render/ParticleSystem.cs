// Stand-in for UnityEngine.ParticleSystem (Unity engine, Unity 5 names): holds its settings; emits and draws nothing.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public bool loop { get; set; } = true;
        // Radians, as Unity 5's startRotation.
        public float startRotation { get; set; }
    }
}
