// Stand-in for UnityEngine (Unity engine): Application, Screen, GUIUtility, UnityException, Font and TextAnchor.
using System;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Always false: the game runs as a player, not in the editor.</summary>
        public static bool isEditor => false;

        /// <summary>The product name of the player settings.</summary>
        public static string productName => "Game";
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class GUIUtility
    {
        /// <summary>The system clipboard, kept in memory.</summary>
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }

    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
    }

    public sealed class Font : Object
    {
        public Font() { }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
    }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
}
