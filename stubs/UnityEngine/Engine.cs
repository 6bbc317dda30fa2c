// Stand-in for the Unity engine: the player's frame loop, scenes, time, input and a plain physics
// step (motion, triggers, raycasts, particle collisions). Engine is the host's side: example/
// registers scene builders, keeps prefabs out of the scene and steps frames through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static int frame, pendingLoad = -1;
        static double fixedTime;

        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; set; }

        /// <summary>Registers a scene in build order; its index is the order of registration.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Keeps an object and its children out of the scene, as a prefab asset.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        internal static void RequestLoad(int index) => pendingLoad = index;
        internal static void RequestLoad(string name) => pendingLoad = scenes.FindIndex(s => s.name == name);

        /// <summary>Loads a scene at once, as the player does at start-up.</summary>
        public static void Load(int index)
        {
            foreach (var go in SceneObjects()) DestroyNow(go);
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            Physics.touching.Clear();
            Time.levelStart = Time.now;
            SceneName = scenes[index].name;
            Console.WriteLine("scene: " + SceneName);
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            foreach (var go in SceneObjects()) Awaken(go);
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.inScene).ToArray();

        static IEnumerable<MonoBehaviour> Running() => SceneObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken && b.enabled).ToArray();

        /// <summary>Awake for every behaviour below go that is now in the scene and active.</summary>
        internal static void Awaken(GameObject go)
        {
            if (building || !go.inScene || !go.activeInHierarchy) return;
            foreach (var b in go.transform.GetComponentsInChildren<MonoBehaviour>())
            {
                if (b.awoken || !b.gameObject.activeInHierarchy) continue;
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return messages[(type, name)] = m;
        }

        /// <summary>Calls a message method by name, as Unity does; an exception is printed, not thrown.</summary>
        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            var m = Message(b.GetType(), name);
            try { m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"exception in {b.GetType().Name}.{name}: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
        }

        internal static void SendToObject(GameObject go, string name, object arg)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) Send(b, name, arg);
        }

        internal static void Resume(Coroutine c)
        {
            coroutines.Remove(c);
            try
            {
                if (!c.routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Console.WriteLine($"exception in coroutine of {c.owner.GetType().Name}: {e.GetType().Name}: {e.Message}");
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frame;
            if (c.wait is WaitForSeconds w) c.until = Time.now + w.seconds;
            coroutines.Add(c);
        }

        static void ResumeAll(Func<Coroutine, bool> due)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (due(c)) Resume(c);
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Running().Where(b => b.started)) Send(b, message);
        }

        /// <summary>One frame of 0.02 s real time.</summary>
        public static void Step()
        {
            frame++;
            Time.frameDelta = 0.02f * Time.timeScale;
            Time.now += Time.frameDelta;
            fixedTime += Time.frameDelta;

            foreach (var b in Running().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var p in Object.FindObjectsOfType<ParticleSystem>().Where(p => p.gameObject.activeInHierarchy))
                p.Tick(Time.frameDelta);

            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }

            Broadcast("Update");
            ResumeAll(c => c.frame < frame && (c.wait == null || c.wait is WaitForSeconds && Time.now >= c.until - 1e-6));
            Broadcast("LateUpdate");
            ResumeAll(c => c.wait is WaitForEndOfFrame);

            for (int i = 0; i < destroyQueue.Count; i++)
                if (destroyQueue[i].due <= Time.now + 1e-6)
                {
                    var obj = destroyQueue[i].obj;
                    destroyQueue.RemoveAt(i--);
                    DestroyNow(obj);
                }
            Input.EndFrame();
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                Load(index);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.transform.Attach(null);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            }
            obj.destroyed = true;
        }
    }

    public static class Time
    {
        internal static double now, levelStart;
        internal static float frameDelta;
        internal static bool inFixed;

        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float time => (float)now;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float timeSinceLevelLoad => (float)(now - levelStart);
    }

    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Space, Return, Escape, LeftShift, RightShift, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host side: the keys and mouse buttons held from the next frame on.</summary>
        public static void SetKeys(IEnumerable<KeyCode> keys) => held = new HashSet<KeyCode>(keys);

        internal static void EndFrame() => before = new HashSet<KeyCode>(held);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        /// <summary>
        /// Gives -1, 0 or 1 at once from the held keys, unlike Unity's default Horizontal and
        /// Vertical axes, which ramp toward the value. Any other axis name gives 0 here, where
        /// Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float Pair(KeyCode plus, KeyCode plusArrow, KeyCode minus, KeyCode minusArrow) =>
                (GetKey(plus) || GetKey(plusArrow) ? 1 : 0) - (GetKey(minus) || GetKey(minusArrow) ? 1 : 0);
            return axisName == "Horizontal" ? Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow)
                 : axisName == "Vertical" ? Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow) : 0;
        }
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy);

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        /// <summary>Distance at which the ray enters the box, or -1 (also when it starts inside).</summary>
        static float Enter(Ray ray, (Vector3 min, Vector3 max) box)
        {
            float near = float.MinValue, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { box.min.x, box.min.y, box.min.z }, hi = { box.max.x, box.max.y, box.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return -1;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near >= 0 && near <= far ? near : -1;
        }

        static bool Cast(Ray ray, float maxDistance, Func<Collider, bool> accept, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (var c in Colliders().Where(accept))
            {
                float t = Enter(ray, c.WorldBox);
                if (t >= 0 && t <= maxDistance && t < hit.distance)
                    hit = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
            }
            return hit.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray, maxDistance, c => (layerMask & (1 << c.gameObject.layer)) != 0, out hitInfo);

        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy))
            {
                if (!rb.isKinematic)
                {
                    rb.velocity = (rb.velocity + (rb.force / rb.mass + (rb.useGravity ? gravity : Vector3.zero)) * dt) / (1 + rb.drag * dt);
                    rb.transform.position += rb.velocity * dt;
                    rb.angularVelocity = (rb.angularVelocity + rb.torque / rb.mass * dt) / (1 + rb.angularDrag * dt);
                    float turn = rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                    if (turn > 0) rb.transform.rotation = Quaternion.AngleAxis(turn, rb.angularVelocity) * rb.transform.rotation;
                }
                rb.force = rb.torque = Vector3.zero;
            }

            var colliders = Colliders().ToArray();
            var boxes = colliders.Select(c => c.WorldBox).ToArray();
            var bodies = colliders.Select(c => c.attachedRigidbody != null).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Only pairs with a trigger raise events, and only OnTriggerEnter is sent.
                    // Unlike Unity, there is no OnTriggerStay or OnTriggerExit, and two solid
                    // colliders neither collide nor push each other apart.
                    if (!(a.isTrigger || b.isTrigger) || !bodies[i] && !bodies[j]) continue;
                    if (!Overlap(boxes[i], boxes[j])) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
                }
            touching = now;

            // Particles fly straight along the system's forward and, as in Unity, pass through triggers.
            foreach (var p in Object.FindObjectsOfType<ParticleSystem>())
            {
                if (!p.colliding || !p.isPlaying || !p.emitting || !p.gameObject.activeInHierarchy) continue;
                for (p.toEmit += p.rateOverTime * dt; p.toEmit >= 1; p.toEmit--)
                {
                    var ray = new Ray(p.transform.position, p.transform.forward);
                    if (!Cast(ray, p.startSpeed * p.startLifetime, c => !c.isTrigger && c.gameObject != p.gameObject, out var hit)) continue;
                    Engine.SendToObject(hit.collider.gameObject, "OnParticleCollision", p.gameObject);
                    Engine.SendToObject(p.gameObject, "OnParticleCollision", hit.collider.gameObject);
                }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void LoadLevel(int index) => Engine.RequestLoad(index);

        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.QuitRequested = true;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenuAttribute : Attribute
    {
        /// <summary>
        /// The item name is ignored and no menu entry exists here; such methods are reached only by
        /// name through Commands.Call.
        /// </summary>
        public ContextMenuAttribute(string itemName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        /// <summary>
        /// An unknown name gives index -1, and the request is dropped without a message, where
        /// Unity logs an error that the scene is not in the build.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
