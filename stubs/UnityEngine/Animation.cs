// Stand-in for UnityEngine (Unity engine): Animator and Animation, holders of the parameters and states the game sets.
// No animation is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;

        // The state last asked for with Play.
        internal string currentStateName;

        public void Play(string stateName) => currentStateName = stateName;
        public void Play(string stateName, int layer) => currentStateName = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => currentStateName = stateName;

        public void SetTrigger(string name) => m_Triggers.Add(name);
        public void ResetTrigger(string name) => m_Triggers.Remove(name);

        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool v) && v;

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;

        public void SetInteger(string name, int value) => m_Ints[name] = value;
        public int GetInteger(string name) => m_Ints.TryGetValue(name, out int v) ? v : 0;
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool playAutomatically { get; set; } = true;

        // The clip name last asked for with Play.
        string playingClipName;

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public bool Play(string animation)
        {
            playingClipName = animation;
            isPlaying = true;
            return true;
        }

        public void Stop() => isPlaying = false;
        public void Stop(string name) => isPlaying = false;
        public bool IsPlaying(string name) => isPlaying && playingClipName == name;
    }
}
