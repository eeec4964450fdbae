// Stand-in for the studio toolkit's FX and AudioManager: effect copies played at a spawner, and the sound and music switches.
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{
    /// <summary>
    /// Switches for sound effects and music; FX reads SFXEnabled before playing its sound.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static bool SFXEnabled { get; private set; } = true;
        public static bool MusicEnabled { get; private set; } = true;

        public void SetSFXEnabled(bool enabled)
        {
            SFXEnabled = enabled;
        }

        public void SetMusicEnabled(bool enabled)
        {
            MusicEnabled = enabled;
        }
    }

    /// <summary>
    /// An effect prefab: each play is a copy at the spawner under the parent, destroyed after
    /// duration seconds.
    /// </summary>
    public class FX : MonoBehaviour
    {
        public AudioSource soundFx;

        [SerializeField]
        private float duration = 2f;

        public void PlayInstance(Transform spawner, Transform parent)
        {
            FX copy = Instantiate(this, parent);
            if (spawner != null)
            {
                copy.transform.position = spawner.position;
                copy.transform.rotation = spawner.rotation;
            }
            copy.gameObject.SetActive(true);
            if (copy.soundFx != null && AudioManager.SFXEnabled)
            {
                copy.soundFx.Play();
            }
            Destroy(copy.gameObject, duration);
        }

        /// <summary>
        /// Plays fx when there is one.
        /// </summary>
        public static void TryPlayInstance(FX fx, Transform spawner, Transform parent)
        {
            if (fx != null)
            {
                fx.PlayInstance(spawner, parent);
            }
        }
    }
}
