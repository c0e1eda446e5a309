// Part of the stand-in for the Unity engine: audio (AudioClip, AudioSource). Nothing is heard headless; a source
// plays for its clip's length in game time.
namespace UnityEngine
{
    /// <summary>
    /// A sound of some length.
    /// </summary>
    public sealed class AudioClip : Object
    {
        private float lengthValue;

        /// <summary>
        /// Length in seconds.
        /// </summary>
        public float length { get { return lengthValue; } }

        /// <summary>
        /// A clip of lengthSamples samples per channel at frequency samples per second.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, lengthValue = lengthSamples / (float)frequency };
        }
    }

    /// <summary>
    /// Plays a clip at a volume and pitch, once or looping.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip clipValue;
        [SerializeField]
        private float volumeValue = 1;
        [SerializeField]
        private bool loopValue;
        [SerializeField]
        private float pitchValue = 1;
        private bool playing;
        private double startTime;

        public AudioClip clip
        {
            get { return clipValue; }
            set { clipValue = value; }
        }

        /// <summary>
        /// Volume 0..1.
        /// </summary>
        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return loopValue; }
            set { loopValue = value; }
        }

        public float pitch
        {
            get { return pitchValue; }
            set { pitchValue = value; }
        }

        /// <summary>
        /// True from Play until the clip's length has passed in game time (forever when looping), until Stop, or
        /// until the object is deactivated.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                return playing && clipValue != null && enabled && gameObject.activeInHierarchy
                    && (loopValue || World.Now < startTime + clipValue.length);
            }
        }

        public void Play()
        {
            PlayDelayed(0);
        }

        /// <summary>
        /// Plays the clip after delay seconds; it counts as playing from now.
        /// </summary>
        public void PlayDelayed(float delay)
        {
            playing = clipValue != null;
            startTime = World.Now + delay;
        }

        public void Stop()
        {
            playing = false;
        }

        internal override void OnDeactivated()
        {
            playing = false;
        }
    }
}
