// Stand-in for the Unity engine's scene objects (UnityEngine): objects, components, the hierarchy,
// Instantiate and Destroy. Only what the game's scripts and example/ call; Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>
        /// Only the bool conversion reads this flag; == is not overloaded, so a destroyed object
        /// still compares unequal to null here, unlike Unity, whose == treats destroyed objects as
        /// null.
        /// </summary>
        internal bool destroyed;

        /// <summary>False when null or destroyed.</summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        /// <summary>Clones a GameObject, or a component's whole object returning the clone's component.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = Clone(source, null);
            clone.transform.rotation = rotation;
            clone.transform.position = position;
            if (original is GameObject)
            {
                return (T)(Object)clone;
            }
            return (T)(Object)clone.components[source.components.IndexOf((Component)(Object)original)];
        }

        static GameObject Clone(GameObject source, Transform parent)
        {
            // The clone keeps the source's name, whereas Unity's Instantiate adds "(Clone)" to it.
            var clone = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            clone.transform.position = source.transform.position;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.rotation = source.transform.rotation;
            clone.transform.parent = parent;
            foreach (Component component in source.components.Skip(1))
            {
                // This is a shallow copy: fields that refer to objects inside the copied hierarchy
                // still point at the originals, whereas Unity redirects such references to the
                // matching clones.
                var copy = (Component)component.MemberwiseClone();
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                clone.Add(copy);
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, clone.transform);
            }
            return clone;
        }

        /// <summary>A GameObject goes at the end of the frame, or once t seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            // The cast means a component passed here throws InvalidCastException, whereas Unity's
            // Destroy removes just that component.
            Host.pendingDestroys.Add(((GameObject)obj, Time.time + t));
        }

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Components on active objects of the running scene, enabled or not.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool template;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        /// <summary>Named, with these components; a RectTransform among them makes the transform one.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Add(transform);
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
            Host.objects.Add(this);
        }

        /// <summary>Takes no part in the running scene: no Start, Update, triggers or Find; its clones do.</summary>
        public bool isTemplate
        {
            get => template || (transform.parent != null && transform.parent.gameObject.isTemplate);
            set => template = value;
        }

        internal bool activeInHierarchy => !destroyed && !isTemplate && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the components that the type requires first, as its RequireComponent attributes say.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponents(required.type).Length == 0)
                {
                    AddComponent(required.type);
                }
            }
            return Add((Component)Activator.CreateInstance(type));
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Host.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

        /// <summary>Itself first, then its children.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                // Inactive children are searched too, unlike Unity's GetComponentInChildren(),
                // which returns components only from active objects.
                if (found != null) break;
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield; Host.Frame goes on with it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) { routine.done = true; }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        Vector3 worldPosition;
        Transform parentTransform;
        internal Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// A parent's scale is never applied to its children here, unlike Unity's world scale.
        /// </summary>
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>World position; children move with it.</summary>
        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 shift = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children)
                {
                    child.position += shift;
                }
            }
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 up
        {
            get => Quaternion.Rotate(rotation, Vector3.up);
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 right => Quaternion.Rotate(rotation, Vector3.right);

        public Transform GetChild(int index) => children[index];

        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);

        /// <summary>
        /// Children keep their own rotation and position here, whereas in Unity rotating a parent
        /// also turns its children about it.
        /// </summary>
        public void Rotate(Vector3 eulers) { rotation = Quaternion.Multiply(rotation, Quaternion.Euler(eulers)); }

        /// <summary>Moves along its own axes.</summary>
        public void Translate(Vector3 translation) { position += Quaternion.Rotate(rotation, translation); }
    }

    public class RectTransform : Transform
    {
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object wait;
        int yieldFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Step()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception ex)
            {
                done = true;
                Host.LogException(ex);
            }
            wait = done ? null : routine.Current;
            yieldFrame = Host.frameCount;
            resumeAt = Time.time + (wait is WaitForSeconds seconds ? seconds.seconds : 0);
        }

        /// <summary>Resumes it when its wait is over; endOfFrame tells which stage of the frame this is.</summary>
        internal void Resume(bool endOfFrame)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                done = true;
            }
            if (done || endOfFrame != (wait is WaitForEndOfFrame))
            {
                return;
            }
            bool over = wait switch
            {
                WaitForEndOfFrame => true,
                WaitUntil until => until.predicate(),
                _ => Host.frameCount > yieldFrame && Time.time >= resumeAt - 1e-4f,
            };
            if (over)
            {
                Step();
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class WaitForEndOfFrame
    {
    }
}
