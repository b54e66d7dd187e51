// Stand-in for Unity 4's device and input value types (Touch, TouchPhase, KeyCode, SystemInfo, Handheld, SleepTimeout): own code, members the game calls.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    // One finger on the screen (bottom-left origin); the start or a test sets it through Input.
    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // Unity's key codes for the keys the game asks for.
    public enum KeyCode
    {
        None = 0,
        A = 97,
        R = 114,
        S = 115,
        T = 116,
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class SystemInfo
    {
        // One id per machine and user, the same on every run.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public sealed class Handheld
    {
        // No vibration motor here.
        public static void Vibrate() { }
    }
}
