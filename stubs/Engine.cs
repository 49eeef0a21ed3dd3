// Plain stand-in for the Unity engine's player loop: scripts' messages, coroutines, Invoke,
// Destroy, box triggers and collisions, and agent movement. Engine.Run is not Unity's: it is the
// host's call that runs frames for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// A fixed 0.02 s per frame makes Time.time exactly frame count times 0.02, unlike Unity,
        /// where frame time varies with the machine.
        /// </summary>
        public const float deltaTime = 0.02f;
        const float epsilon = 0.0001f;
        internal static int frameCount;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        static Dictionary<(int, int), (BoxCollider, BoxCollider)> contacts = new Dictionary<(int, int), (BoxCollider, BoxCollider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator iterator;
            public int wakeFrame;
            public float wakeTime;
        }

        /// <summary>Drops the whole scene, the clock and the saved values, as a fresh start of the game.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                MarkDestroyed(go);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            contacts.Clear();
            PlayerPrefs.ints.Clear();
            frameCount = 0;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / deltaTime); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            frameCount++;
            foreach (Behaviour b in Behaviours())
            {
                if (b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Physics();
            SendAll("Update");
            foreach (Routine r in routines.ToList())
            {
                if (!routines.Contains(r))
                    continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (frameCount >= r.wakeFrame && Time.time + epsilon >= r.wakeTime && !Advance(r))
                    routines.Remove(r);
            }
            foreach (var call in invokes.Where(c => c.due <= Time.time + epsilon).ToList())
            {
                invokes.Remove(call);
                if (call.owner)
                    Send(call.owner, call.method);
            }
            SendAll("LateUpdate");
            foreach (NavMeshAgent agent in Behaviours().OfType<NavMeshAgent>())
            {
                if (agent.isActiveAndEnabled)
                    agent.Move(deltaTime);
            }
            foreach (var d in destroys.Where(d => d.due <= Time.time + epsilon).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        internal static IEnumerable<Component> ActiveComponents() => objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components);

        static List<Behaviour> Behaviours() => ActiveComponents().OfType<Behaviour>().ToList();

        static void SendAll(string message)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b.isActiveAndEnabled)
                    Send(b, message);
            }
        }

        /// <summary>Calls the named method, private ones too, as Unity calls a script's messages.</summary>
        internal static void Send(object target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown in a script message and carries on with the
                // frame. This stub rethrows it with its original stack, so the rest of the frame
                // is skipped.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Awake the first time, then OnEnable while enabled.</summary>
        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed)
                Send(b, "OnEnable");
        }

        /// <summary>Runs for an object that has just become active in the hierarchy, and its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                Wake(b);
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.enabled)
                    Send(b, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator iterator)
        {
            var r = new Routine { owner = owner, iterator = iterator };
            if (Advance(r))
                routines.Add(r);
        }

        internal static void StopCoroutine(IEnumerator iterator) => routines.RemoveAll(r => r.iterator == iterator);

        /// <summary>Runs the iterator to its next yield and sets when it wakes.</summary>
        static bool Advance(Routine r)
        {
            if (!r.iterator.MoveNext())
                return false;
            r.wakeFrame = frameCount + 1;
            // Only WaitForSeconds delays here. Any other yield, including a nested IEnumerator or
            // Coroutine that Unity would wait for, resumes on the next frame.
            r.wakeTime = Time.time + (r.iterator.Current is WaitForSeconds wait ? wait.seconds : 0f);
            return true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

        /// <summary>Takes effect at the end of the frame, or of the first frame that is t seconds on.</summary>
        internal static void Destroy(Object target, float t)
        {
            if (target)
                destroys.Add((target, Time.time + t));
        }

        /// <summary>
        /// No OnDestroy message is sent, though Unity sends one to the scripts of a destroyed
        /// object.
        /// </summary>
        static void DestroyNow(Object target)
        {
            if (!target)
                return;
            if (target is GameObject go)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (target is Component c)
            {
                if (c is Behaviour b && b.isActiveAndEnabled)
                    Send(b, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }

        /// <summary>
        /// Copies the object with its children. Public fields are copied; a field that points into
        /// the copied tree points at the copy's part, and reference fields of other kinds keep the
        /// new component's own value, as Unity leaves unserialized data.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            foreach (var pair in map)
            {
                if (!(pair.Key is Component from) || from is Transform)
                    continue;
                // Only public fields are copied. Unity's Instantiate also copies private fields
                // marked SerializeField, while here those keep the new component's defaults.
                foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = f.GetValue(from);
                    if (value is Object o)
                        f.SetValue(pair.Value, map.TryGetValue(o, out Object mapped) ? mapped : o);
                    else if (value is Array array)
                        f.SetValue(pair.Value, array.Clone());
                    else if (value == null || f.FieldType.IsValueType || value is string)
                        f.SetValue(pair.Value, value);
                }
                if (from is Behaviour b)
                    ((Behaviour)pair.Value).enabled = b.enabled;
            }
            copy.active = original.active;
            if (copy.activeInHierarchy)
                Activate(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = false };
            map[original] = copy;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, map).active = child.gameObject.active;
            return copy;
        }

        /// <summary>
        /// Boxes of enabled colliders on active objects that overlap give OnTriggerEnter, Stay and
        /// Exit where either is a trigger, else OnCollisionEnter. A collider switched off or gone
        /// gives no Exit, as in Unity.
        /// </summary>
        static void Physics()
        {
            List<BoxCollider> boxes = ActiveComponents().OfType<BoxCollider>().Where(c => c.enabled).ToList();
            var now = new Dictionary<(int, int), (BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (!Overlap(a, b))
                        continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now[key] = (a, b);
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Any two overlapping boxes get messages here, even if neither has a
                    // Rigidbody, which Unity requires. Solid boxes are not pushed apart, and
                    // collisions get only Enter, never Stay or Exit as in Unity.
                    if (!contacts.ContainsKey(key))
                    {
                        if (trigger)
                            DeliverPair(a, b, "OnTriggerEnter");
                        else
                        {
                            Deliver(a, new Collision { transform = Body(b).transform }, "OnCollisionEnter");
                            Deliver(b, new Collision { transform = Body(a).transform }, "OnCollisionEnter");
                        }
                    }
                    else if (trigger)
                        DeliverPair(a, b, "OnTriggerStay");
                }
            }
            foreach (var pair in contacts)
            {
                (BoxCollider a, BoxCollider b) = pair.Value;
                if (!now.ContainsKey(pair.Key) && (a.isTrigger || b.isTrigger) && boxes.Contains(a) && boxes.Contains(b))
                    DeliverPair(a, b, "OnTriggerExit");
            }
            contacts = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            // Rotation and scale are ignored and size is taken in world units, whereas Unity turns
            // and scales a BoxCollider with its transform.
            Vector3 d = a.transform.position + a.center - (b.transform.position + b.center);
            Vector3 reach = (a.size + b.size) / 2f;
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
        }

        /// <summary>The object of the nearest Rigidbody up the parents, or the collider's own.</summary>
        static GameObject Body(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<Rigidbody>() != null)
                    return t.gameObject;
            }
            return c.gameObject;
        }

        /// <summary>Sends the message to the collider's object and to its Rigidbody's object.</summary>
        static void Deliver(Collider self, object other, string message)
        {
            foreach (GameObject go in new[] { self.gameObject, Body(self) }.Distinct())
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb.destroyed)
                        Send(mb, message, other);
                }
            }
        }

        static void DeliverPair(Collider a, Collider b, string message)
        {
            Deliver(a, b, message);
            Deliver(b, a, message);
        }
    }
}
