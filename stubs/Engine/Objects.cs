// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject and Transform. Destroyed objects equal null; messages reach the
// active objects only; Instantiate copies a hierarchy and points inner references at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int sNextId;
        readonly int mId = ++sNextId;
        internal bool mDestroyed;

        string mName;
        public virtual string name { get { return mName; } set { mName = value; } }
        public int GetInstanceID() { return mId; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            if (!aLive || !bLive) return aLive == bLive;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return mId; }
        /// <summary>
        /// The text uses the short type name, so a camera prints as "Main Camera (Camera)", unlike
        /// Unity, which prints "Main Camera (UnityEngine.Camera)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) Engine.ScheduleDestroy(obj, t); }

        /// <summary>
        /// A null original or a ScriptableObject fails here with a NullReferenceException when
        /// reading gameObject, unlike Unity, which throws an ArgumentException for null and clones
        /// a ScriptableObject as a standalone object.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var copy = Engine.Clone(go, go.transform.position, go.transform.rotation);
            return original is GameObject ? copy : (Object)copy.GetComponent(original.GetType());
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var copy = Engine.Clone(go, position, rotation);
            return original is GameObject ? copy : (Object)copy.GetComponent(original.GetType());
        }

        /// <summary>Copies the state that Instantiate carries over; engine parts copy all their fields.</summary>
        internal virtual void CopyFrom(Object source, Func<object, object> map)
        {
            bool engineType = GetType().Assembly == typeof(Object).Assembly;
            for (Type t = GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // For script types only public fields are copied, so a private field marked
                    // SerializeField keeps its initial value in the copy, unlike Unity, which
                    // copies it; a public field of a type Unity cannot serialize, such as a
                    // Dictionary, is carried over here, whereas Unity leaves it at its initial
                    // value.
                    if (!engineType && !f.IsPublic) continue;
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    f.SetValue(this, map(f.GetValue(source)));
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            var t = new Transform();
            t.mGameObject = this;
            mComponents.Add(t);
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)mComponents[0]; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws a
        /// UnityException when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; }
        public int layer { get; set; }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return mActiveSelf && !mIsAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == mActiveSelf) return;
            bool before = activeInHierarchy;
            mActiveSelf = value;
            if (before != activeInHierarchy) Engine.ActivationChanged(this, !before);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in mComponents) if (type.IsInstanceOfType(c) && c) return c;
            return null;
        }
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.mGameObject = this;
            mComponents.Add(c);
            if (activeInHierarchy && c is MonoBehaviour && !Engine.Building) Engine.Wake((MonoBehaviour)c);
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var go in transform.Hierarchy().Select(t => t.gameObject).ToList())
                received |= Engine.Deliver(go, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            // A name containing '/' is compared whole against object names in this stub, unlike
            // Unity, which treats it as a path and walks down the hierarchy.
            return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws a UnityException.
            return Engine.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
        public Transform transform { get { return mGameObject.transform; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
        public AudioSource audio { get { return mGameObject.audio; } }
        public Animation animation { get { return mGameObject.animation; } }
        public Renderer renderer { get { return mGameObject.renderer; } }
        public Collider collider { get { return mGameObject.collider; } }
        public Camera camera { get { return mGameObject.camera; } }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;
        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && mb.mAwake && gameObject.activeInHierarchy)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwake, mStarted;
        internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
        }
        internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            mCoroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in mCoroutines.Where(c => c.mMethodName == methodName).ToList()) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in mCoroutines.ToList()) c.Stop();
        }
    }

    public enum Space { World, Self }

    public sealed class Transform : Component, IEnumerable
    {
        Vector3 mLocalPosition;
        Quaternion mLocalRotation = Quaternion.identity;
        Vector3 mLocalScale = Vector3.one;
        Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
        public int childCount { get { return mChildren.Count; } }
        public IEnumerator GetEnumerator() { return mChildren.ToList().GetEnumerator(); }

        /// <summary>Assigning keeps the world pose.</summary>
        public Transform parent
        {
            get { return mParent; }
            set
            {
                if (value == mParent) return;
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                bool wasActive = gameObject.activeInHierarchy;
                if (mParent != null) mParent.mChildren.Remove(this);
                mParent = value;
                if (mParent != null) mParent.mChildren.Add(this);
                position = pos;
                rotation = rot;
                Vector3 ps = mParent != null ? mParent.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                if (wasActive != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !wasActive);
            }
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 position
        {
            get { return mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
            set { mLocalPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation
        {
            get { return mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation; }
            set { mLocalRotation = mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value; }
        }
        public Vector3 lossyScale
        {
            get { return mParent != null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
            return mParent != null ? mParent.TransformPoint(local) : local;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (mParent != null) p = mParent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition);
            return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
        }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                var inv = Matrix4x4.Scale(new Vector3(Div(1, mLocalScale.x), Div(1, mLocalScale.y), Div(1, mLocalScale.z)))
                          * Matrix4x4.Rotate(Quaternion.Inverse(mLocalRotation)) * Matrix4x4.Translate(-mLocalPosition);
                return mParent != null ? inv * mParent.worldToLocalMatrix : inv;
            }
        }

        public void Rotate(float x, float y, float z) { Rotate(x, y, z, Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(x, y, z);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(Vector3 t, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * t : t;
        }
        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.mChildren.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.mParent) if (t == parent) return true;
            return false;
        }

        internal IEnumerable<Transform> Hierarchy()
        {
            yield return this;
            foreach (var c in mChildren.ToList())
                foreach (var d in c.Hierarchy()) yield return d;
        }
    }
}
