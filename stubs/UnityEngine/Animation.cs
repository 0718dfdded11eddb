// Stands in for UnityEngine's Animator (parameters, triggers, an optional list of timed states), legacy Animation (clips with a length), ParticleSystem and AudioSource; all on the game clock, nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        // A state of the list a builder gives (AddState).
        [Serializable]
        internal class State
        {
            public int hash;
            public float length;
            public int trigger;
        }

        readonly List<State> states = new List<State>();
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly HashSet<int> triggers = new HashSet<int>();
        [NonSerialized] int current;
        [NonSerialized] double since = double.NaN;

        // Not Unity API: appends a state (its full path, as "Base Layer.Name"). The first state is entered when the animator is
        // first asked or triggered; each moves on to the next when its trigger is set or, with a length, when that many seconds
        // have passed; the last one stays.
        public void AddState(string fullPath, float length = 0f, string trigger = null)
        {
            states.Add(new State { hash = StringToHash(fullPath), length = length, trigger = trigger == null ? 0 : StringToHash(trigger) });
        }

        // A stable hash of the name (FNV-1a).
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name)
                h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            triggers.Add(id);
            Advance();
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(StringToHash(name));
        }

        public void SetBool(string name, bool value)
        {
            parameters[StringToHash(name)] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[StringToHash(name)] = value;
        }

        // Without states the animator stays in an empty state (hash 0).
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return new AnimatorStateInfo { fullPathHash = states.Count == 0 ? 0 : states[current].hash };
        }

        void Advance()
        {
            if (double.IsNaN(since))
                since = Time.now;
            while (current < states.Count - 1)
            {
                var s = states[current];
                if (s.trigger != 0 && triggers.Remove(s.trigger))
                    since = Time.now;
                else if (s.length > 0f && Time.now >= since + s.length)
                    since += s.length;
                else
                    return;
                current++;
            }
        }
    }

    // Legacy animation: a clip plays for its length.
    public sealed class Animation : Behaviour
    {
        readonly List<(string name, AnimationClip clip)> clips = new List<(string, AnimationClip)>();
        double end;

        public bool playAutomatically { get; set; } = true;
        public bool isPlaying { get { return Time.now < end; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            clips.RemoveAll(c => c.name == newName);
            clips.Add((newName, clip));
        }

        public AnimationClip GetClip(string name)
        {
            return clips.Find(c => c.name == name).clip;
        }

        public bool Play(string animation)
        {
            var clip = GetClip(animation);
            if (clip == null)
                return false;
            end = Time.now + clip.length;
            return true;
        }
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    // Plays nothing; the game only requires it on an object and hands it to a VideoPlayer.
    public sealed class AudioSource : Behaviour
    {
    }
}
