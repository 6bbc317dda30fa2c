// Stand-in for the Unity engine: the built-in components that src/ uses. Rendering, sound and
// animation data are held, not drawn or played; a sound or animation that starts is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color = Color.white;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0;
    }

    public class Mesh : Object
    {
        int[] triangleArray = new int[0];
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        /// <summary>Refused, as Unity refuses it, when an index points past the vertices.</summary>
        public int[] triangles
        {
            get => triangleArray;
            set
            {
                if (value.Any(i => i < 0 || i >= vertices.Length))
                    Debug.Log("Mesh.triangles: some indices are referencing out of bounds vertices");
                else
                    triangleArray = value;
            }
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangleArray = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }

        public void MarkDynamic() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Behaviour
    {
        Material[] materials = new Material[0];
        bool instanced;

        public Material[] sharedMaterials { get => (Material[])materials.Clone(); set => materials = (Material[])value.Clone(); }

        /// <summary>The first material; the renderer's own copy is made on first use.</summary>
        public Material material
        {
            get
            {
                if (!instanced && materials.Length > 0) materials[0] = new Material(materials[0]);
                instanced = true;
                return materials.FirstOrDefault();
            }
            set
            {
                if (materials.Length == 0) materials = new Material[1];
                materials[0] = value;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here until Stop is called, unlike Unity, where it turns false once
        /// a non-looping clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + name);
        }

        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>
        /// Only prints the state name here, while Unity switches the animator into that state.
        /// </summary>
        public void Play(string stateName) => Console.WriteLine("animation: " + stateName);
    }

    public class ParticleSystem : Component
    {
        internal float duration = 5, startSize = 1, startSpeed = 5, rateOverTime = 10, toEmit;
        internal bool loop = true, emitting = true, colliding;
        public float startLifetime = 5;
        public float time { get; internal set; }
        public bool isPlaying { get; internal set; } = true;

        public void Play()
        {
            if (!isPlaying) time = 0;
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;

        internal void Tick(float deltaTime)
        {
            if (!isPlaying) return;
            time += deltaTime;
            if (!loop && time >= duration) isPlaying = false;
        }

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };
        public CollisionModule collision => new CollisionModule { system = this };

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve { constant = value };
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
            public MinMaxCurve startSize { get => system.startSize; set => system.startSize = value.constant; }
            public MinMaxCurve startSpeed { get => system.startSpeed; set => system.startSpeed = value.constant; }
            public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value.constant; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
            public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value.constant; }
        }

        public struct CollisionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.colliding; set => system.colliding = value; }
        }
    }

    /// <summary>
    /// Always 1280 by 720 here, while Unity reports the actual screen or window size.
    /// </summary>
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy);

        float HalfHeight => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => Screen.width / (float)Screen.height;

        public Ray ScreenPointToRay(Vector3 pixel)
        {
            var local = new Vector3((pixel.x / Screen.width * 2 - 1) * HalfHeight * Aspect, (pixel.y / Screen.height * 2 - 1) * HalfHeight, 1);
            return new Ray(transform.position, transform.TransformDirection(local));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            return new Vector3((local.x / (local.z * HalfHeight * Aspect) + 1) / 2 * Screen.width, (local.y / (local.z * HalfHeight) + 1) / 2 * Screen.height, local.z);
        }
    }

    public enum ForceMode { Force }

    public class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;
        public Vector3 velocity, angularVelocity;
        internal Vector3 force, torque;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => force += f;
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => force += transform.TransformDirection(f);
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) => torque += t;
        /// <summary>
        /// Does nothing here, as this stub never puts bodies to sleep; Unity wakes a sleeping body.
        /// </summary>
        public void WakeUp() { }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual (Vector3 min, Vector3 max) WorldBox => (transform.position, transform.position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);

        /// <summary>The world box round the eight transformed corners.</summary>
        internal override (Vector3 min, Vector3 max) WorldBox
        {
            get
            {
                // The box is axis-aligned in world space, so a rotated collider overlaps and is
                // hit over more space than it covers; Unity tests the oriented box.
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size / 2, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1));
                    var p = transform.TransformPoint(corner);
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return (min, max);
            }
        }
    }
}
