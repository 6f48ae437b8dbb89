// Stand-in for the Unity engine, which can't be had here: only the members that src/ and example/
// call, enough for the scripts to run in a console host that plays the engine's part.
using System;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class CreateAssetMenu : Attribute
    {
        public string menuName;
    }

    public class ScriptableObject { }

    public class Texture2D { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###})";
    }

    // Angles in degrees, applied about z, then x, then y.
    public struct Quaternion
    {
        internal N.Quaternion q;
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180) };
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
    }

    public class Transform
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.Euler(0, 0, 0);
        public Vector3 forward => Turned(new N.Vector3(0, 0, 1));
        public Vector3 up => Turned(new N.Vector3(0, 1, 0));

        Vector3 Turned(N.Vector3 v)
        {
            v = N.Vector3.Transform(v, localRotation.q);
            return new Vector3(v.X, v.Y, v.Z);
        }
    }

    public class GameObject
    {
        public readonly Transform transform = new Transform();
        readonly List<Component> components = new List<Component>();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)components.Find(c => c is T);

        // Calls the named method, public or not, on every component that has it.
        public void SendMessage(string methodName, params object[] args)
        {
            // A method no component has is skipped silently here, whereas Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (var c in components)
                c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component { }

    public class Collider : Component { }

    // A body of mass 1 whose rotation is its transform's.
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        Vector3 force;
        public Quaternion rotation => transform.localRotation;
        public void AddForce(Vector3 f) => force += f;
        public Vector3 GetAccumulatedForce() => force;
        public void MoveRotation(Quaternion r) => transform.localRotation = r;

        // The physics step: the accumulated force becomes velocity, velocity moves the transform.
        public void Step(float dt)
        {
            // No gravity is applied, unlike a Unity Rigidbody, which uses gravity by default.
            velocity += force * dt;
            transform.localPosition += velocity * dt;
            force = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { W, A, S, D }

    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 everywhere, whereas Unity's deltaTime inside Update is the frame's time.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }
}
