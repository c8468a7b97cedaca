// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip): clips are named blanks; a source
// logs `[Sound] <clip name>` for each sound it would play, unless muted.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private bool _mute;

        public AudioClip clip { get { return _clip; } set { _clip = value; } }

        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

        public bool mute { get { return _mute; } set { _mute = value; } }

        public void PlayOneShot(AudioClip clip)
        {
            Log(clip);
        }

        private void Log(AudioClip clip)
        {
            if (!_mute && clip != null)
            {
                Debug.Log("[Sound] " + clip.name);
            }
        }
    }
}
