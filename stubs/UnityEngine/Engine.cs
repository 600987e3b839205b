// Stand-in for Unity's player loop: the scene, the lifecycle called by reflection (Awake, OnEnable,
// Start, Update, OnDisable), coroutines and end-of-frame Destroy. The host drives it; not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int frameCount;
        private static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();

        public static IReadOnlyList<GameObject> Roots => roots;

        /// <summary>Destroys the current scene, builds Scenes/name whole, then wakes it.</summary>
        public static void LoadScene(string name)
        {
            // The old scene is torn down and the new one built and woken inside this call, so code
            // after it already sees the new scene; Unity's SceneManager.LoadScene finishes only in
            // the next frame.
            foreach (var root in roots.ToList())
                DestroyNow(root);
            coroutines.Clear();
            destroyQueue.Clear();
            Input.Set(Vector3.zero, false);
            var built = Layout.Build(Path.Combine(Application.dataPath, "Scenes", name + ".scene"), true);
            roots.AddRange(built);
            Wake(built.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).ToList());
        }

        /// <summary>Sets where the pointer is and whether button 0 is held, for the next frame.</summary>
        public static void SetPointer(Vector3 screenPosition, bool down) => Input.Set(screenPosition, down);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                frameCount++;
                Time.time += Time.deltaTime;
                Input.NextFrame();
                foreach (var mb in behaviours.Where(Live).Where(b => !b.started).ToList())
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
                foreach (var mb in behaviours.Where(b => b.started).ToList())
                {
                    if (Live(mb))
                        Call(mb, "Update");
                }
                foreach (var c in coroutines.ToList())
                {
                    if (c.frame < frameCount)
                    {
                        c.frame = frameCount;
                        Resume(c);
                    }
                }
                coroutines.RemoveAll(c => c.stopped);
                // OnDestroy is never called in this stub, and a component destroyed on its own
                // gets no OnDisable; Unity calls OnDisable and OnDestroy on an awoken, enabled
                // script it destroys.
                foreach (var obj in destroyQueue.ToList())
                {
                    if (obj is GameObject go)
                        DestroyNow(go);
                    else
                        obj.destroyed = true;
                }
                destroyQueue.Clear();
                behaviours.RemoveAll(b => b.destroyed);
            }
        }

        private static bool Live(MonoBehaviour mb) =>
            !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;

        internal static void AddRoot(GameObject root)
        {
            foreach (var t in AllBelow(root.transform))
                t.gameObject.inScene = true;
            roots.Add(root);
        }

        internal static void Wake(List<MonoBehaviour> list)
        {
            foreach (var mb in list)
            {
                if (mb.awoken || mb.destroyed || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy)
                    continue;
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.enabled)
                    Call(mb, "OnEnable");
            }
        }

        /// <summary>Runs OnEnable or OnDisable below an object whose activeInHierarchy changed.</summary>
        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || !go.inScene || go.destroyed)
                return;
            var below = new List<MonoBehaviour>();
            Gather(go.transform, below);
            if (now)
            {
                Wake(below.Where(b => !b.awoken).ToList());
                foreach (var mb in below.Where(b => b.awoken && b.enabled))
                    Call(mb, "OnEnable");
                return;
            }
            foreach (var mb in below.Where(b => b.awoken && b.enabled))
            {
                mb.StopAllCoroutines();
                Call(mb, "OnDisable");
            }
        }

        private static void Gather(Transform t, List<MonoBehaviour> found)
        {
            found.AddRange(t.gameObject.GetComponents<MonoBehaviour>());
            foreach (var child in t.children.Where(c => c.gameObject.activeSelf))
                Gather(child, found);
        }

        internal static void Resume(Coroutine c)
        {
            try
            {
                // Whatever the routine yields is ignored, so WaitForSeconds or a nested coroutine
                // waits just one frame here; Unity waits for the yielded instruction.
                if (c.stopped || c.owner.destroyed || !c.routine.MoveNext())
                    c.stopped = true;
            }
            catch (Exception e)
            {
                c.stopped = true;
                Debug.LogException(e);
            }
        }

        /// <summary>Calls a lifecycle method by name; an exception is logged and the frame goes on.</summary>
        internal static void Call(object target, string method)
        {
            var key = (target.GetType(), method);
            if (!callbacks.TryGetValue(key, out var info))
            {
                for (var type = target.GetType(); info == null && type != null; type = type.BaseType)
                    info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                callbacks[key] = info;
            }
            if (info == null)
                return;
            try
            {
                // A Start returning IEnumerator only builds its iterator here and its body never
                // runs; Unity runs it as a coroutine.
                info.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
                return;
            bool was = go.activeInHierarchy;
            go.activeSelf = false;
            ActivationChanged(go, was);
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
            foreach (var t in AllBelow(go.transform).ToList())
            {
                t.gameObject.destroyed = true;
                t.gameObject.inScene = false;
                foreach (var c in t.gameObject.components)
                    c.destroyed = true;
            }
        }

        private static IEnumerable<Transform> AllBelow(Transform t) => t.children.SelectMany(AllBelow).Prepend(t);

        /// <summary>
        /// Copies a hierarchy: new objects and components of the same types, with the engine
        /// components' settings and the scripts' public fields copied, references into the copied
        /// hierarchy pointed at the copy.
        /// </summary>
        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            bool top = map.Count == 0;
            var copy = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            foreach (var child in source.transform.children)
            {
                var childCopy = Clone(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            if (top)
            {
                foreach (var pair in map.Where(p => p.Key is Component).ToList())
                    CopyFields(pair.Key, pair.Value, map);
            }
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Engine).Assembly;
                // Only public script fields are copied, so a private [SerializeField] field, a
                // List<T> or a serializable class keeps the new instance's value, unlike Unity,
                // which copies them.
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (engineType ? BindingFlags.NonPublic : 0);
                foreach (var field in type.GetFields(flags))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute)))
                        continue;
                    object value = field.GetValue(from);
                    if (value is Object obj)
                        field.SetValue(to, map.TryGetValue(obj, out var mapped) ? mapped : obj);
                    else if (value is Array array && !field.FieldType.GetElementType().IsClass)
                        field.SetValue(to, array.Clone());
                    else if (value is Array objects)
                        field.SetValue(to, objects.Cast<object>().Select(o => o is Object e && map.TryGetValue(e, out var m) ? m : o).ToArray().CastTo(field.FieldType.GetElementType()));
                    else if (value == null || field.FieldType.IsValueType || value is string)
                        field.SetValue(to, value);
                }
            }
        }

        private static Array CastTo(this object[] items, Type elementType)
        {
            var array = Array.CreateInstance(elementType, items.Length);
            Array.Copy(items, array, items.Length);
            return array;
        }
    }
}
