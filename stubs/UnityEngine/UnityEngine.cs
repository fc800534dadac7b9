// A plain stand-in for the Unity engine, not the engine: only the members that the scripts in src/
// use, so that they build and run outside Unity. example/ does the engine's part.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class MonoBehaviour { }

    public class GameObject
    {
        // A new object starts hidden here, as the e-mail panel does in the scene.
        public bool active;

        public void SetActive(bool value) { active = value; }
    }

    public static class Screen
    {
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Console.WriteLine("Screen: " + width + "x" + height + (fullscreen ? " full screen" : " windowed"));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) { calls += call; }

        public void Invoke() { if (calls != null) calls(); }
    }
}

namespace UnityEngine.UI
{
    public class Button
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField
    {
        public string text = "";
    }

    public class Toggle { }
}
