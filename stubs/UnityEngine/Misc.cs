// Stand-in for the rest of the Unity engine that the scripts touch, as plain state: AudioSource, Camera,
// Screen, renderers and materials, the legacy particle emitter, Handheld, Application and Debug.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect pixelRect = new Rect(0, 0, Screen.width, Screen.height);

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>The world point at distance z in front of the camera under a screen point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float half = p.z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2), h = Screen.height / 2f;
            var rot = transform.rotation;
            return transform.position + rot * Vector3.forward * p.z
                + rot * Vector3.right * ((p.x - Screen.width / 2f) / h * half) + rot * Vector3.up * ((p.y - h) / h * half);
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public class Material : Object
    {
        public Vector2 textureOffset;
        public void SetTextureOffset(string name, Vector2 offset) => textureOffset = offset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
        public Material[] sharedMaterials { get => materials; set => materials = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>The legacy particle emitter: emit keeps it emitting, Emit counts a burst.</summary>
    public class EllipsoidParticleEmitter : Component
    {
        public bool emit;
        public int particleCount;
        public void Emit(int count) => particleCount += count;
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("(the phone vibrates)");
    }

    public static class Application
    {
        /// <summary>Raised by Quit; the host ends the program.</summary>
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
