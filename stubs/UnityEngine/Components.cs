// A stand-in for Unity's components, not Unity itself: physics, animation, sound, player prefs, the screen and UI,
// with only the members that the game, the example host and the tests call.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    // A box of the given size about its object's position.
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;

        // Force over one fixed step of 0.02 s, on a mass of 1.
        public void AddForce(Vector3 force) => velocity += force * 0.02f;
    }

    // Playing a state calls the method of that name on the object, as the game's animation events do.
    public class Animator : Component
    {
        public Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public string state;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;

        public void Play(string stateName)
        {
            state = stateName;
            gameObject.SendMessage(stateName);
        }
    }

    public class AudioClip : Object
    {
        public string name;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class Canvas : Component
    {
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;

        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}
