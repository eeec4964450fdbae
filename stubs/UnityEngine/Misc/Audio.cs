// Stand-in for Unity's audio (AudioClip, AudioSource): no sound is made; clips have a length and sources know when they play.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Length in seconds.</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private float endTime;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        /// <summary>True from Play until the clip's length has passed (always, while looping), until Stop.</summary>
        public bool isPlaying => playing && (m_Loop || Time.time < endTime);

        public void Play()
        {
            playing = true;
            endTime = Time.time + (m_Clip != null ? m_Clip.length : 0f);
        }

        public void Stop() => playing = false;
    }
}
