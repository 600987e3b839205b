// Stand-in for Unity's assets and engine components (Mesh, Material, renderers, colliders, camera,
// physics raycast, Animator and the small attribute and yield types): the members the game's
// scripts call, done the plain way. Nothing is drawn. Not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This stub always returns a new shader with that name; Unity returns null when it finds
        /// no shader by that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color { get; set; } = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }

        public void SetColor(string property, Color value)
        {
            // Only "_Color" is kept in this stub, and every other property name is ignored,
            // whereas Unity stores any property the shader has.
            if (property == "_Color")
                color = value;
        }
    }

    public class Mesh : Object
    {
        private Vector3[] points = new Vector3[0];

        /// <summary>Each read returns a fresh copy, as in Unity.</summary>
        public Vector3[] vertices { get => (Vector3[])points.Clone(); set => points = (Vector3[])value.Clone(); }
    }

    public class Sprite : Object
    {
    }

    public class MeshFilter : Component
    {
        private Mesh instance;
        public Mesh sharedMesh { get; set; }

        /// <summary>The object's own copy of the shared mesh, made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (instance == null || instance != sharedMesh)
                {
                    instance = new Mesh { name = sharedMesh?.name + " (Instance)", vertices = sharedMesh?.vertices ?? new Vector3[0] };
                    sharedMesh = instance;
                }
                return instance;
            }
        }
    }

    public class Renderer : Component
    {
        private Material instance;
        public Material sharedMaterial { get; set; }
        public int sortingOrder { get; set; }

        /// <summary>
        /// These bounds are the object's position and scale, not the extent of the drawn geometry
        /// that Unity's Renderer.bounds gives.
        /// </summary>
        public Bounds bounds => new Bounds { center = transform.position, size = transform.lossyScale };

        /// <summary>Reading gives the object its own copy of the shared material; setting shares it.</summary>
        public Material material
        {
            get
            {
                if (instance == null || instance != sharedMaterial)
                    sharedMaterial = instance = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                return instance;
            }
            set => sharedMaterial = instance = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public void Play() => Debug.Log("Particles: " + name);
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size { get; set; }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingLayerID { get; set; }
    }

    public static class SortingLayer
    {
        private static readonly List<string> names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            if (!names.Contains(name))
                names.Add(name);
            return names.IndexOf(name);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    /// <summary>Looks straight down; 100 screen pixels are one world unit around its own x and z.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 with a top-down mapping, whereas Unity projects
        /// through the camera's settings and the real screen size.
        /// </summary>
        private const float ScreenWidth = 1080, ScreenHeight = 1920, PixelsPerUnit = 100;

        public static Camera main => Engine.roots.SelectMany(r => r.GetComponentsInChildren<Camera>())
            .FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 screen)
        {
            var p = transform.position;
            return new Ray
            {
                origin = new Vector3(p.x + (screen.x - ScreenWidth / 2) / PixelsPerUnit, p.y, p.z + (screen.y - ScreenHeight / 2) / PixelsPerUnit),
                direction = new Vector3(0, -1, 0),
            };
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var p = transform.position;
            return new Vector3((world.x - p.x) * PixelsPerUnit + ScreenWidth / 2, (world.z - p.z) * PixelsPerUnit + ScreenHeight / 2, p.y - world.y);
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled BoxCollider on an active scene object that the ray crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = maxDistance;
            // Only enabled BoxColliders are tested here, as boxes aligned to the world axes,
            // whereas Unity's Raycast tests every collider with its rotation.
            foreach (var box in Engine.roots.SelectMany(r => r.GetComponentsInChildren<BoxCollider>()).Where(b => b.enabled))
            {
                var scale = box.transform.lossyScale;
                var center = box.transform.position + Vector3.Scale(box.center, scale);
                var half = Vector3.Scale(box.size, scale) * 0.5f;
                float near = 0, far = best;
                if (Slab(ray.origin.x, ray.direction.x, center.x, Math.Abs(half.x), ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, center.y, Math.Abs(half.y), ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, center.z, Math.Abs(half.z), ref near, ref far))
                {
                    best = near;
                    hit = new RaycastHit { transform = box.transform };
                }
            }
            return hit.transform != null;
        }

        private static bool Slab(float origin, float direction, float center, float half, ref float near, ref float far)
        {
            if (direction == 0)
                return Math.Abs(origin - center) <= half;
            float t1 = (center - half - origin) / direction, t2 = (center + half - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationEvent
    {
    }

    /// <summary>Holds named floats and the state last played; it plays no clips.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal string state;
        internal float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = stateName;
            if (!float.IsNegativeInfinity(normalizedTime))
                stateTime = normalizedTime;
        }

        public void Play(int stateNameHash)
        {
            state = stateNameHash.ToString();
            stateTime = 0;
        }

        public void Update(float deltaTime) => stateTime += deltaTime * GetFloat("snSpeed");
        public void StopRecording() { }
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class WaitForFixedUpdate
    {
    }
}
