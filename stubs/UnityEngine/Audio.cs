// Stand-in for the Unity engine: AudioMixer (keeps its exposed floats) and AudioMixerGroup.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return floats.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object { }
}
