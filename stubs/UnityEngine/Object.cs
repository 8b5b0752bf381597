// A plain stand-in for the Unity engine, not Unity itself: Object, GameObject and the scene that
// holds them, with only what this project's scripts and its start use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }

        /// <summary>Copies the object with its components' field values and its children.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = original.Copy(null);
            copy.transform.position = position;
            Engine.Awaken(copy);
            return copy;
        }

        public static void Destroy(Object obj) {
            GameObject go = obj as GameObject;
            go.SetActive(false);
            go.transform.SetParent(null);
            foreach (GameObject each in go.Subtree()) {
                Engine.objects.Remove(each);
            }
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name, params Type[] components) {
            this.name = name;
            Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating stops the coroutines below; activating sends Awake to the components that
        /// become active in the hierarchy and have had none, before it returns.
        /// </summary>
        public void SetActive(bool value) {
            if (active == value) {
                return;
            }
            active = value;
            if (value) {
                Engine.Awaken(this);
            } else {
                foreach (GameObject each in Subtree()) {
                    foreach (MonoBehaviour behaviour in each.components.OfType<MonoBehaviour>()) {
                        behaviour.StopAllRoutines();
                    }
                }
            }
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = Add(new T());
            Engine.Awaken(this);
            return component;
        }

        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        private T Add<T>(T component) where T : Component {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> Subtree() {
            yield return this;
            foreach (Transform child in transform.children.ToList()) {
                foreach (GameObject each in child.gameObject.Subtree()) {
                    yield return each;
                }
            }
        }

        internal GameObject Copy(Transform parent) {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            foreach (Component component in components.Skip(1)) {
                Component clone = copy.Add((Component)Activator.CreateInstance(component.GetType()));
                Engine.CopyFields(component, clone);
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }
}
