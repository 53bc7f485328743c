using UnityEngine;

namespace Kernal
{
    /// <summary>
    /// Plays clips from Resources/Sounds on its own AudioSource; made on first use when no scene
    /// holds one.
    /// </summary>
    public class SoundManagerAddOne : MonoBehaviour
    {
        static SoundManagerAddOne _Instance;
        public static SoundManagerAddOne Instance
        {
            get
            {
                if (!_Instance)
                    _Instance = new GameObject("SoundManager").AddComponent<SoundManagerAddOne>();
                return _Instance;
            }
        }

        AudioSource _Source;

        void Awake()
        {
            _Instance = this;
            _Source = GetComponent<AudioSource>();
            if (!_Source)
                _Source = gameObject.AddComponent<AudioSource>();
        }

        public void PlaySound(string clip)
        {
            _Source.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + clip));
        }
    }
}
