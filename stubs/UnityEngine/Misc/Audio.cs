// Stand-in for Unity's audio (AudioClip, AudioSource): no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which starts playing clip.
        /// </summary>
        public void Play()
        {
        }
    }
}
