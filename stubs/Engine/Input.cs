// Stand-in for the Unity engine's input and device state (Input, Touch, TouchPhase,
// AccelerationEvent, Gyroscope, Screen, SystemInfo). The player's commands set this state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public struct AccelerationEvent
    {
        public Vector3 acceleration { get; internal set; }
        public float deltaTime { get; internal set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; }
        public Quaternion attitude { get; set; }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; set; }
        public static bool supportsAccelerometer { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<string> sHeld = new HashSet<string>(), sDown = new HashSet<string>(), sUp = new HashSet<string>();
        static readonly HashSet<string> sReleaseAtEndOfFrame = new HashSet<string>();
        static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
        static readonly List<Touch> sTouches = new List<Touch>();
        static Vector3 sTilt, sShake;
        static int sNextFinger;

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; }
        public static Gyroscope gyro { get; private set; }

        static Input() { Reset(); }

        internal static void Reset()
        {
            sHeld.Clear(); sDown.Clear(); sUp.Clear(); sReleaseAtEndOfFrame.Clear(); sAxes.Clear(); sTouches.Clear();
            sTilt = new Vector3(0, 0, -1); sShake = Vector3.zero;
            mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            multiTouchEnabled = true;
            gyro = new Gyroscope { attitude = Quaternion.identity };
        }

        /// <summary>Holds a button, key or mouse button ("mouse0") down until Release.</summary>
        public static void Press(string button) { if (sHeld.Add(button)) sDown.Add(button); }
        public static void Release(string button) { if (sHeld.Remove(button)) sUp.Add(button); }
        /// <summary>Held for this frame only.</summary>
        public static void Tap(string button) { Press(button); sReleaseAtEndOfFrame.Add(button); }
        public static void SetAxis(string axis, float value) { sAxes[axis] = value; }
        /// <summary>A finger touches down at the point this frame and lifts the next; it is also mouse button 0 at that point.</summary>
        public static void AddTouch(Vector2 position)
        {
            sTouches.Add(new Touch { fingerId = sNextFinger++, position = position, phase = TouchPhase.Began });
            mousePosition = position;
            Tap("mouse0");
        }
        public static void SetTilt(Vector3 acceleration) { sTilt = acceleration; }
        public static void Shake(Vector3 impulse) { sShake = impulse; }

        public static bool GetKey(string name) { return sHeld.Contains(name); }
        public static bool GetButtonDown(string name) { return sDown.Contains(name); }
        public static bool GetButtonUp(string name) { return sUp.Contains(name); }
        public static bool GetMouseButton(int button) { return sHeld.Contains("mouse" + button); }
        public static bool GetMouseButtonDown(int button) { return sDown.Contains("mouse" + button); }
        public static float GetAxis(string axis) { float v; return sAxes.TryGetValue(axis, out v) ? v : 0; }

        public static int touchCount { get { return sTouches.Count; } }
        public static Touch GetTouch(int index) { return sTouches[index]; }
        public static Touch[] touches { get { return sTouches.ToArray(); } }

        public static Vector3 acceleration { get { return sTilt + sShake; } }
        public static AccelerationEvent[] accelerationEvents
        {
            get { return new[] { new AccelerationEvent { acceleration = acceleration, deltaTime = Time.deltaTime } }; }
        }

        internal static void EndFrame()
        {
            // Axis values last a single frame and are cleared here, so SetAxis must be called
            // every frame to hold a value; Unity's GetAxis keeps reporting while the input stays
            // held.
            sDown.Clear(); sUp.Clear(); sAxes.Clear();
            foreach (var b in sReleaseAtEndOfFrame.ToList()) Release(b);
            sReleaseAtEndOfFrame.Clear();
            sShake = Vector3.zero;
            sTouches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < sTouches.Count; i++)
                sTouches[i] = new Touch { fingerId = sTouches[i].fingerId, position = sTouches[i].position, phase = TouchPhase.Ended };
        }
    }
}
