// Stand-in for Unity's animation and audio components. There are no clips and no sound output:
// Animator stores its parameters, Animation its playing states, AudioSource counts its plays and
// a mixer snapshot records itself as the mixer's current one.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetLayerWeight(int layer, float weight) => layerWeights[layer] = weight;
        public float GetLayerWeight(int layer) => layerWeights.TryGetValue(layer, out float w) ? w : layer == 0 ? 1 : 0;
        public override string ToString() => string.Join(", ", bools.Select(b => b.Key + "=" + b.Value).Concat(triggers.Select(t => "trigger " + t)));
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
        public bool playing;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>
        /// An unknown name makes and keeps a new state here, where Unity's indexer gives null for a
        /// name the component has no clip for.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState { name = name };
        /// <summary>
        /// Play succeeds for any name and returns true, where Unity returns false when no clip has
        /// that name.
        /// </summary>
        public bool Play(string name)
        {
            foreach (AnimationState s in states.Values) s.playing = false;
            this[name].playing = true;
            return true;
        }
        public void Stop(string name) => this[name].playing = false;
        public void Stop() { foreach (AnimationState s in states.Values) s.playing = false; }
        public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState s) && s.playing;
    }

    public class AudioSource : Behaviour
    {
        public int playCount;
        public void Play() => playCount++;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public AudioMixerSnapshot currentSnapshot;
        public AudioMixer(string name) { this.name = name; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; }
        public AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        /// <summary>
        /// The mixer switches at once and timeToReach is ignored, where Unity blends to the
        /// snapshot over that time.
        /// </summary>
        public void TransitionTo(float timeToReach) => audioMixer.currentSnapshot = this;
    }
}
