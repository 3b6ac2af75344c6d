// Stand-in for the Unity engine (not Unity's code): the engine's own side, which the host drives.
// It holds the scene, keeps prefabs outside it, copies objects (Instantiate), destroys them at the end
// of a frame, feeds input and runs one frame at a time: Start once, mouse messages, then Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>What the player does in one frame: touches that begin, the pointer, the left button, a key.</summary>
        class FrameInput
        {
            public List<Vector2> began = new List<Vector2>();
            public Vector3? pointer;
            public bool? button;
            public KeyCode key = KeyCode.None;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Queue<FrameInput> inputs = new Queue<FrameInput>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static GameObject mouseTarget;
        static int frameCount;

        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static bool HasPendingInput => inputs.Count > 0;

        /// <summary>Empties the scene and the engine's state; the save folder is the given one.</summary>
        public static void Reset(string persistentDataPath, int randomSeed)
        {
            objects.Clear(); components.Clear(); pendingDestroy.Clear(); inputs.Clear(); Errors.Clear();
            mouseTarget = null; QuitRequested = false; frameCount = 0;
            Input.touches.Clear(); Input.keysDown.Clear(); Input.leftButton = false; Input.mousePosition = default;
            // Unlike Unity, where both follow the real clock, every frame here lasts exactly 1/60
            // s and Time.time is the frame count times that, so frame 120 starts at time 2.
            Time.time = 0f; Time.deltaTime = 1f / 60f;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Reload();
            Random.rng = new System.Random(randomSeed);
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Register(Component c) => components.Add(c);

        /// <summary>Takes an object and its children out of the scene: a prefab gets no Start, Update or mouse message.</summary>
        public static void HoldAsPrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform child in go.transform.children) HoldAsPrefab(child.gameObject);
        }

        static bool Live(GameObject go) => !go.destroyed && !go.isPrefab && go.activeInHierarchy;

        /// <summary>Every live, active component of type T in the scene, in creation order.</summary>
        public static List<T> Find<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed && Live(c.gameObject)) found.Add(t);
            return found;
        }

        internal static Camera MainCamera() => Find<Camera>().Find(c => c.enabled);

        internal static IEnumerable<Collider2D> LiveColliders() => Find<Collider2D>().FindAll(c => c.enabled);

        // ---- input ----

        static Vector3 ToScreen(Vector2 world) => MainCamera().WorldToScreenPoint(new Vector3(world.x, world.y, 0f));

        /// <summary>A tap at each world point: touches begin and the left button goes down at the first, up in the next frame.</summary>
        public static void Tap(params Vector2[] worldPoints)
        {
            FrameInput down = new FrameInput { pointer = ToScreen(worldPoints[0]), button = true };
            foreach (Vector2 p in worldPoints) down.began.Add(ToScreen(p));
            inputs.Enqueue(down);
            inputs.Enqueue(new FrameInput { button = false });
        }

        /// <summary>Presses at one world point, moves the pointer to the other over 10 frames, releases there.</summary>
        public static void Drag(Vector2 from, Vector2 to)
        {
            const int steps = 10;
            FrameInput down = new FrameInput { pointer = ToScreen(from), button = true };
            down.began.Add(ToScreen(from));
            inputs.Enqueue(down);
            for (int i = 1; i <= steps; i++)
                inputs.Enqueue(new FrameInput { pointer = ToScreen(from + (to - from) * ((float)i / steps)) });
            inputs.Enqueue(new FrameInput { button = false });
        }

        public static void Key(KeyCode key) => inputs.Enqueue(new FrameInput { key = key });

        static GameObject ObjectUnderPointer()
        {
            Vector2 p = MainCamera().ScreenToWorldPoint(Input.mousePosition);
            Collider2D best = null;
            foreach (Collider2D c in LiveColliders())
                if (c.Contains(p) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best == null ? null : best.gameObject;
        }

        // ---- frame loop ----

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// Each frame sends only Start, OnMouseDown, OnMouseUpAsButton and Update. Unity also sends
        /// Awake, OnEnable, LateUpdate and its other mouse messages, which this stub never calls.
        /// </summary>
        public static void Frame()
        {
            FrameInput input = inputs.Count > 0 ? inputs.Dequeue() : new FrameInput();
            bool wasDown = Input.leftButton;
            Input.touches.Clear();
            foreach (Vector2 p in input.began) Input.touches.Add(new Touch { phase = TouchPhase.Began, position = p });
            Input.keysDown.Clear();
            if (input.key != KeyCode.None) Input.keysDown.Add(input.key);
            if (input.pointer.HasValue) Input.mousePosition = input.pointer.Value;
            if (input.button.HasValue) Input.leftButton = input.button.Value;
            Time.time = frameCount * Time.deltaTime;

            List<MonoBehaviour> present = Find<MonoBehaviour>();
            foreach (MonoBehaviour b in present)
                if (!b.startSent && b.enabled && !b.destroyed && Live(b.gameObject)) { b.startSent = true; Send(b, "Start"); }

            if (!wasDown && Input.leftButton)
            {
                mouseTarget = ObjectUnderPointer();
                if (mouseTarget != null) SendToObject(mouseTarget, "OnMouseDown");
            }
            else if (wasDown && !Input.leftButton)
            {
                if (mouseTarget != null && Live(mouseTarget) && ObjectUnderPointer() == mouseTarget) SendToObject(mouseTarget, "OnMouseUpAsButton");
                mouseTarget = null;
            }

            foreach (MonoBehaviour b in present)
                if (b.startSent && b.enabled && !b.destroyed && Live(b.gameObject)) Send(b, "Update");

            DestroyPending();
            frameCount++;
        }

        static void SendToObject(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Send(b, message);
        }

        static void Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try { method.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            if (obj) pendingDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyHierarchy(go, true);
                else if (obj is Transform t) DestroyHierarchy(t.gameObject, true);
                else if (obj is Component c)
                {
                    if (c is MonoBehaviour b) Send(b, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else obj.destroyed = true;
            }
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        static void DestroyHierarchy(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b) Send(b, "OnDestroy");
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) DestroyHierarchy(child.gameObject, false);
            if (detach && go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
        }

        // ---- instantiate ----

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            // Unity's Instantiate also copies other objects such as ScriptableObjects, while this
            // stub throws for anything but a game object or component.
            GameObject source = original is GameObject g ? g : original is Component c ? c.gameObject
                : throw new NotSupportedException("The stand-in instantiates game objects and components only");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            if (position.HasValue) copy.transform.localPosition = position.Value;
            if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            return (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name.EndsWith("(Clone)") ? source.name : source.name + "(Clone)")
            {
                tag = source.tag, activeSelf = source.activeSelf
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: every field of the engine's own components; of a script, its public
        /// and [SerializeField] fields. Arrays and lists are new ones; references into the copied hierarchy
        /// point at the copy.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(MonoBehaviour)) continue;
                    // Public fields marked [NonSerialized] are copied here too, though Unity
                    // leaves them out. Values other than Unity objects, arrays and generic lists
                    // are copied by reference, so a plain class instance ends up shared by
                    // original and copy, which Unity does not do.
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
