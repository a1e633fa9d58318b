// Stand-in for Unity's sound, animation and 2D collider components (Unity is not on this machine):
// AudioSource, AudioListener, Animator with StateMachineBehaviour, legacy Animation, Collider2D.
// Nothing is heard or drawn; they keep what they are given, and each clip started and each listener
// volume set is written on standard error ("[sound] Lao", "[sound] volume 0"). The Animator runs a
// small stand-in state list (filled by scenes/prefabs) so that state-exit behaviours such as
// "destroy when the fade-out ends" happen after simulated time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        /// <summary>Stand-in only: names of the clips started by Play/PlayOneShot, in order.</summary>
        public static readonly List<string> PlayLog = new List<string>();

        public AudioClip clip;
        public bool loop;
        double startedAt = -1;

        public bool isPlaying => startedAt >= 0 && clip != null && (loop || Engine.now < startedAt + clip.length);

        public void Play()
        {
            startedAt = Engine.now;
            if (clip != null) Started(clip);
        }
        public void Stop() { startedAt = -1; }
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            Started(clip);
        }
        static void Started(AudioClip clip)
        {
            lock (PlayLog) PlayLog.Add(clip.name);
            Console.Error.WriteLine("[sound] " + clip.name);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        internal static float level = 1f;
        public static float volume
        {
            get { return level; }
            set { level = value; Console.Error.WriteLine("[sound] volume " + value); }
        }
    }

    // ---------------- Animator ----------------
    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Stand-in only: one state of an Animator's controller.</summary>
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public float length;          // seconds at speed 1; 0 = stays until another Play
        public string next;           // state entered when this one ends (none: the animator stops)
        public string behaviour;      // StateMachineBehaviour type name whose OnStateExit runs
        public string speedParameter; // float parameter multiplying the speed, as in Unity
    }

    public sealed class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>Stand-in only: the state entered when the Animator is enabled.</summary>
        public string entryState;
        /// <summary>Stand-in only: the states whose timing matters.</summary>
        public List<AnimatorState> states = new List<AnimatorState>();

        string current;
        double timeInState;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, StateMachineBehaviour> behaviours = new Dictionary<string, StateMachineBehaviour>();

        public void Play(string stateName) => Enter(stateName);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetBool(string name, bool value) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        AnimatorState Find(string name) => name == null ? null : states.Find(s => s.name == name);

        void Enter(string stateName)
        {
            if (current != null) Exit();
            current = stateName;
            timeInState = 0;
        }

        void Exit()
        {
            AnimatorState s = Find(current);
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            current = null;
            GetBehaviour(s)?.OnStateExit(this, info, 0);
        }

        StateMachineBehaviour GetBehaviour(AnimatorState s)
        {
            if (s == null || string.IsNullOrEmpty(s.behaviour)) return null;
            if (!behaviours.TryGetValue(s.behaviour, out StateMachineBehaviour b))
            {
                Type t = PrefabReader.FindType(s.behaviour);
                b = t == null ? null : (StateMachineBehaviour)ScriptableObject.CreateInstance(t);
                if (b == null) Debug.LogError("Animator: no StateMachineBehaviour " + s.behaviour);
                behaviours[s.behaviour] = b;
            }
            return b;
        }

        internal override void EngineEnable() { if (current == null && !string.IsNullOrEmpty(entryState)) Enter(entryState); }
        internal override void EngineDisable() { current = null; }

        internal override void EngineTick()
        {
            AnimatorState s = Find(current);
            if (s == null || s.length <= 0f) return;
            float rate = speed * (string.IsNullOrEmpty(s.speedParameter) ? 1f : GetFloat(s.speedParameter));
            timeInState += Engine.FrameSeconds * rate;
            if (timeInState < s.length) return;
            Exit();
            if (current == null && !string.IsNullOrEmpty(s.next) && !destroyed && live) Enter(s.next);
        }
    }

    // ---------------- legacy Animation ----------------
    public enum WrapMode { Loop = 2 }

    public sealed class AnimationClip : Object
    {
        public bool legacy;
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        public List<AnimationClip> clips = new List<AnimationClip>();
        bool playing;

        /// <summary>The named clip; the stand-in makes an empty one on first request.</summary>
        public AnimationClip GetClip(string name)
        {
            AnimationClip c = clips.Find(x => x.name == name);
            if (c == null) { c = new AnimationClip { name = name }; clips.Add(c); }
            return c;
        }
        public bool Play() { playing = clip != null; return playing; }
    }

    // ---------------- 2D colliders (only switched on and off) ----------------
    public class Collider2D : Behaviour { }
    public sealed class BoxCollider2D : Collider2D { }
    public sealed class CircleCollider2D : Collider2D { }
}
