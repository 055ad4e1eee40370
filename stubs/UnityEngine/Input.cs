// Stand-in for UnityEngine (Unity engine): Input, the keys pressed in a frame.
// No device is read: PressKey (a stand-in extra) holds a key down for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>A finger on the screen.</summary>
    public struct Touch
    {
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> s_PressedInFrame = new Dictionary<KeyCode, int>();

        public static bool GetKeyDown(KeyCode key)
        {
            return s_PressedInFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static void PressKey(KeyCode key)
        {
            s_PressedInFrame[key] = Time.frameCount + 1;
        }
    }
}
