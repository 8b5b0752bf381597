// A plain stand-in for the Unity engine, not Unity itself: components, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        [NonSerialized] internal bool awakened, started;

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>() {
            return gameObject.components.OfType<T>().ToArray();
        }

        /// <summary>This object and its active descendants.</summary>
        public T GetComponentInChildren<T>() {
            return gameObject.Subtree().Where(o => o == gameObject || o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<T>()).FirstOrDefault();
        }

        /// <summary>This object and its ancestors.</summary>
        public T GetComponentInParent<T>() {
            for (Transform each = transform; each != null; each = each.parent) {
                T found = each.GetComponent<T>();
                if (found != null) {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Behaviour : Component {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal List<Routine> routines = new List<Routine>();

        /// <summary>Runs the routine at once to its first yield; an inactive object starts none.</summary>
        public void StartCoroutine(IEnumerator routine) {
            if (gameObject.activeInHierarchy) {
                Routine started = new Routine { body = routine };
                routines.Add(started);
                Step(started);
            }
        }

        public void StopCoroutine(IEnumerator routine) {
            foreach (Routine each in routines.Where(r => r.body == routine)) {
                each.stopped = true;
            }
        }

        internal void StopAllRoutines() {
            foreach (Routine each in routines) {
                each.stopped = true;
            }
            routines.Clear();
        }

        /// <summary>Resumes the routines that are due in this frame.</summary>
        internal void RunRoutines() {
            foreach (Routine each in routines.ToList()) {
                if (each.stopped || each.readyFrame > Engine.frame) {
                    continue;
                }
                each.wait -= Time.deltaTime;
                if (each.wait <= 1e-5) {
                    Step(each);
                }
            }
        }

        private void Step(Routine routine) {
            if (!routine.stopped && routine.body.MoveNext()) {
                WaitForSeconds seconds = routine.body.Current as WaitForSeconds;
                routine.wait = seconds == null ? 0 : seconds.seconds;
                routine.readyFrame = Engine.frame + 1;
            } else {
                routine.stopped = true;
            }
            if (routine.stopped) {
                routines.Remove(routine);
            }
        }

        internal class Routine {
            public IEnumerator body;
            public bool stopped;
            public double wait;
            public int readyFrame;
        }
    }

    public class YieldInstruction {
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute {
    }
}
