// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip): clips are named blanks; a source
// logs `[Sound] <clip name>` for each sound it would play.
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
        public void PlayOneShot(AudioClip clip)
        {
            Log(clip);
        }

        private void Log(AudioClip clip)
        {
            if (clip != null)
            {
                Debug.Log("[Sound] " + clip.name);
            }
        }
    }
}
