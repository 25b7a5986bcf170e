// Stand-in for UnityEngine's AudioSource and AudioClip and UnityEngine.Audio's AudioMixer: state only, no sound.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank clip: silent, one second long unless the host says otherwise.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; } = 1f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        bool _playing;
        double _startedAt, _oneShotEnd = double.MinValue;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>From Play until Stop, or until a non-looping clip has run out (unscaled time, at this pitch); one-shots count too.</summary>
        public bool isPlaying => (_playing && clip && (loop || Time._unscaledTime - _startedAt < clip.length / pitch)) || Time._unscaledTime < _oneShotEnd;

        public void Play() { _playing = true; _startedAt = Time._unscaledTime; }
        public void Stop() => _playing = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip) _oneShotEnd = System.Math.Max(_oneShotEnd, Time._unscaledTime + clip.length / pitch);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Exposed parameters stored by name (a ScriptableObject here, so a host can make one with CreateInstance).</summary>
    public class AudioMixer : ScriptableObject
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { _values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}
