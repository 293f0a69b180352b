// Stand-in for UnityEngine.AudioSource, AudioClip, AudioListener and AudioRolloffMode (Unity engine): hold their settings and play state; sound nothing.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
    }

    public class AudioClip : Object
    {
        // Seconds; settable in the stand-in since there is no audio data to measure.
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_PlayTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        // True after Play until Stop, or until a non-looping clip of known length has run out.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing)
                {
                    return false;
                }
                if (!loop && clip != null && clip.length > 0f && Time.time - m_PlayTime >= clip.length / System.Math.Max(pitch, 0.0001f))
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        public void Play()
        {
            m_Playing = clip != null;
            m_PlayTime = Time.time;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
