// Stand-in for the Unity engine's built-in components. There is no renderer: Renderer, LineRenderer,
// ParticleSystem, Light, TextMesh, GUITexture and Material keep their state for the player's
// `screen` command. Sound and animation follow the game clock; colliders and cameras do real maths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
        public Texture mainTexture { get; set; }
        public Color color { get; set; }
        public Vector2 mainTextureScale { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Material() { color = Color.white; mainTextureScale = new Vector2(1, 1); }
        public void SetFloat(string propertyName, float value) { mFloats[propertyName] = value; }
        internal Material Copy()
        {
            var m = new Material { mainTexture = mainTexture, color = color, mainTextureScale = mainTextureScale, mainTextureOffset = mainTextureOffset };
            foreach (var p in mFloats) m.mFloats[p.Key] = p.Value;
            return m;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>The mesh's size in local units, centred on the object.</summary>
        public Vector3 meshSize = Vector3.one;
        Material mMaterial = new Material();
        /// <summary>
        /// The getter returns this renderer's own material without copying it. In Unity, the first
        /// read of material clones the shared material for this renderer.
        /// </summary>
        public Material material { get { return mMaterial; } set { mMaterial = value; } }
        public Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.position, Vector3.zero);
                Vector3 e = meshSize * 0.5f;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
        internal override void CopyFrom(Object source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            mMaterial = ((Renderer)source).mMaterial.Copy();
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public float startWidth, endWidth;
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        /// <summary>How many particles were emitted so far.</summary>
        public int emitted;
        /// <summary>It plays from its creation, for duration seconds unless it loops, while its emission is on.</summary>
        public float duration = 5f;
        public bool loop = true;
        readonly float mStart = Time.time;
        public bool isPlaying { get { return enableEmission && (loop || Time.time < mStart + duration); } }
        /// <summary>
        /// Only the count rises: the position, velocity, size, lifetime and colour are dropped and
        /// no particle exists, whereas Unity spawns a particle with them.
        /// </summary>
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color) { emitted++; }
    }

    public class Light : Behaviour { }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }
    }

    public static class GUI
    {
        public static Color color { get; set; }
        /// <summary>The textures drawn by OnGUI in the current frame.</summary>
        public static readonly List<Texture> drawn = new List<Texture>();
        public static void DrawTexture(Rect position, Texture image) { drawn.Add(image); }
        /// <summary>True in the frame whose click falls inside the rectangle (GUI y counts from the top).</summary>
        public static bool Button(Rect position, string text)
        {
            // A click counts on the frame the mouse goes down, whereas Unity's GUI.Button returns
            // true when the mouse is released over the button.
            if (!Input.GetMouseButtonDown(0)) return false;
            Vector3 m = Input.mousePosition;
            return position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        float mStart = -1, mPausedAt = -1;
        /// <summary>The last clip played by PlayOneShot, and when.</summary>
        public AudioClip lastOneShot;
        float mOneShotEnd;

        public bool isPlaying
        {
            get
            {
                if (mStart >= 0 && mPausedAt < 0 && (loop || (clip != null && Time.time < mStart + clip.length))) return true;
                return Time.time < mOneShotEnd;
            }
        }
        public void Play() { mStart = mPausedAt >= 0 ? Time.time - (mPausedAt - mStart) : Time.time; mPausedAt = -1; }
        public void Stop() { mStart = -1; mPausedAt = -1; mOneShotEnd = 0; }
        public void Pause() { if (mStart >= 0) mPausedAt = Time.time; }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            lastOneShot = oneShot;
            mOneShotEnd = Math.Max(mOneShotEnd, Time.time + oneShot.length);
        }
    }

    public class AnimationState
    {
        public string name;
        public float length = 0.5f;
        public float speed = 1f;
        public bool loop;
        /// <summary>The local scale and position the clip leaves its object at, when it animates them.</summary>
        public Vector3? scale, position;
        internal float mTime;
        internal bool mPlaying;
        internal float mClock;
        public float time { get { Advance(); return mTime; } set { Advance(); mTime = value; } }
        internal void Advance()
        {
            if (mPlaying && !mHolder.enabled) { mClock = Time.time; return; }
            if (mPlaying)
            {
                mTime += (Time.time - mClock) * speed;
                if (!loop && (mTime >= length || mTime < 0)) mPlaying = false;
            }
            mClock = Time.time;
        }
        internal Animation mHolder;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

        public void AddState(string name, float length, bool loop = false)
        {
            mStates[name] = new AnimationState { name = name, length = length, loop = loop, mHolder = this };
        }
        public AnimationState this[string name] { get { AnimationState s; return mStates.TryGetValue(name, out s) ? s : null; } }
        public bool isPlaying { get { return mStates.Values.Any(s => { s.Advance(); return s.mPlaying; }); } }
        public IEnumerable<string> Playing { get { return mStates.Values.Where(s => { s.Advance(); return s.mPlaying; }).Select(s => s.name); } }

        public bool Play(string name)
        {
            var s = this[name];
            if (s == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            foreach (var o in mStates.Values) { o.Advance(); o.mPlaying = false; }
            s.mTime = s.speed < 0 ? s.length : 0;
            s.mPlaying = true;
            s.mClock = Time.time;
            if (s.scale.HasValue) transform.localScale = s.scale.Value;
            if (s.position.HasValue) transform.localPosition = s.position.Value;
            return true;
        }
        public void CrossFade(string name) { CrossFade(name, 0.3f); }
        /// <summary>Keeps the state running when it already plays, as a cross-fade does.</summary>
        public void CrossFade(string name, float fadeLength)
        {
            var s = this[name];
            if (s != null && s.mPlaying) { s.Advance(); if (s.mPlaying) return; }
            // The fade length goes unused: Play stops every other state and starts this one at
            // once, whereas Unity blends the weights over fadeLength.
            Play(name);
        }
        /// <summary>
        /// Stop only halts the states and keeps each one's time. Unity's Stop also rewinds the
        /// states to the start.
        /// </summary>
        public void Stop() { foreach (var s in mStates.Values) s.mPlaying = false; }

        internal override void CopyFrom(Object source, Func<object, object> map)
        {
            mStates = ((Animation)source).mStates.Values.ToDictionary(s => s.name,
                s => new AnimationState { name = s.name, length = s.length, speed = s.speed, loop = s.loop, scale = s.scale, position = s.position, mHolder = this });
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>The layers it draws.</summary>
        public int cullingMask = -1;
        public static Camera main
        {
            get
            {
                return Engine.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
            }
        }
        float TanHalf { get { return Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            Vector3 dir = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1);
            // The ray starts at the camera's position rather than on the near clip plane as in
            // Unity, so hits between the camera and that plane also count.
            return new Ray(transform.position, transform.rotation * dir);
        }
        /// <summary>z is the distance from the camera along its view.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 local = new Vector3((v.x * 2 - 1) * TanHalf * Aspect * v.z, (v.y * 2 - 1) * TanHalf * v.z, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (Math.Abs(local.z) < 1e-6f) local.z = 1e-6f;
            float nx = local.x / (local.z * TanHalf * Aspect), ny = local.y / (local.z * TanHalf);
            return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, local.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Cast(ray, 0, maxDistance, out hit); }

        /// <summary>Ray (or sphere, by inflating the box) against the box in its local space.</summary>
        internal bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 far = transform.InverseTransformPoint(ray.origin + ray.direction);
            Vector3 d = far - o;
            Vector3 s = transform.lossyScale;
            // The radius widens each half-extent as a box, so near edges and corners a sphere cast
            // hits sooner than Unity's true sphere sweep would.
            Vector3 half = size * 0.5f + new Vector3(Inflate(radius, s.x), Inflate(radius, s.y), Inflate(radius, s.z));
            Vector3 lo = center - half, hi = center + half;
            // Because tMin starts at 0, a ray whose origin lies inside the box hits at its origin
            // with distance 0, while Unity's raycasts ignore colliders that contain the origin.
            float tMin = 0, tMax = float.PositiveInfinity;
            for (int a = 0; a < 3; a++)
            {
                float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
                float la = a == 0 ? lo.x : a == 1 ? lo.y : lo.z, ha = a == 0 ? hi.x : a == 1 ? hi.y : hi.z;
                if (Math.Abs(da) < 1e-9f) { if (oa < la || oa > ha) return false; continue; }
                float t1 = (la - oa) / da, t2 = (ha - oa) / da;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                tMin = Math.Max(tMin, t1); tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            Vector3 point = transform.TransformPoint(o + d * tMin);
            float dist = (point - ray.origin).magnitude;
            if (dist > maxDistance) return false;
            hit = new RaycastHit { collider = this, point = point, distance = dist };
            return true;
        }
        static float Inflate(float radius, float scale) { return scale == 0 ? 0 : radius / Math.Abs(scale); }
    }

    public class BoxCollider : Collider { }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int mask)
        {
            return Engine.Objects.Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.mComponents.OfType<Collider>()).Where(c => c.enabled);
        }
        static bool Cast(Ray ray, float radius, float maxDistance, int mask, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            bool found = false;
            foreach (var c in Colliders(mask))
            {
                RaycastHit h;
                if (c.Cast(ray, radius, maxDistance, out h) && (!found || h.distance < hit.distance)) { hit = h; found = true; }
            }
            return found;
        }
        /// <summary>
        /// Mask -1 takes every layer, including Ignore Raycast, whereas Unity's default for these
        /// overloads leaves that layer out.
        /// </summary>
        public static bool Raycast(Ray ray, float distance) { RaycastHit h; return Cast(ray, 0, distance, -1, out h); }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Cast(ray, 0, float.PositiveInfinity, -1, out hit); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            return Cast(new Ray(origin, direction), radius, distance, layerMask, out hit);
        }
    }
}
