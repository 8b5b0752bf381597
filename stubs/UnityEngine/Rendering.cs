// A plain stand-in for the Unity engine, not Unity itself: sprites, the camera, the canvas, sound
// sources without a sound device, and the animator, whose clips the start names since the art is
// missing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Sprite : Object {
    }

    public class SpriteRenderer : Component {
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
        public bool enabled { get; set; } = true;
        [NonSerialized] internal bool visible;
    }

    public class Camera : Behaviour {
        public float orthographicSize { get; set; } = 5;
    }

    public class Canvas : Behaviour {
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    public struct AnimatorStateInfo {
        public float normalizedTime;
    }

    /// <summary>
    /// A trigger leads to a state of a set length; the state's end may call a method on the
    /// object's components (the animation event) and its clip may move the object (curve). At its
    /// end the animator goes back to its default state, which has no clip.
    /// </summary>
    public class Animator : Behaviour {
        private readonly Dictionary<string, State> states = new Dictionary<string, State>();
        private readonly List<string> triggers = new List<string>();
        private State current;
        private float time;
        private bool ended;

        public float speed { get; set; } = 1;
        public string currentState { get { return current == null ? null : current.name; } }

        public void AddState(string trigger, string state, float length, string endEvent = null, Action<float> curve = null) {
            states[trigger] = new State { name = state, length = length, endEvent = endEvent, curve = curve };
        }

        public void SetTrigger(string name) {
            if (!triggers.Contains(name)) {
                triggers.Add(name);
            }
        }

        public void ResetTrigger(string name) {
            triggers.Remove(name);
        }

        public void Play(string stateName, int layer, float normalizedTime) {
            foreach (State state in states.Values) {
                if (state.name == stateName) {
                    Enter(state, normalizedTime);
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
            return new AnimatorStateInfo { normalizedTime = time };
        }

        internal void Step() {
            foreach (string trigger in triggers) {
                if (states.ContainsKey(trigger)) {
                    triggers.Remove(trigger);
                    if (states[trigger] != current) {
                        Enter(states[trigger], 0);
                    }
                    return;
                }
            }
            if (current == null) {
                return;
            }
            time += Time.deltaTime * speed / current.length;
            if (current.curve != null) {
                current.curve(time);
            }
            if (time >= 1 && !ended) {
                ended = true;
                string endEvent = current.endEvent;
                current = null;
                if (endEvent != null) {
                    Engine.Send(gameObject, endEvent);
                }
            }
        }

        private void Enter(State state, float normalizedTime) {
            current = state;
            time = normalizedTime;
            ended = normalizedTime >= 1;
            if (state.curve != null) {
                state.curve(time);
            }
        }

        private class State {
            public string name, endEvent;
            public float length;
            public Action<float> curve;
        }
    }
}
