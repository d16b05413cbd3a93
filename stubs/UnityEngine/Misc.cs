// Stand-in for the Unity engine's camera, lights, renderers, particles, gizmos and script attributes
// (UnityEngine). Nothing is drawn: each keeps what the scripts set.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The fixed screen of this stand-in, in pixels.</summary>
        const float ScreenWidth = 1920, ScreenHeight = 1080;

        public float orthographicSize = 5;

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        float unitsPerPixel => 2 * orthographicSize / ScreenHeight;

        /// <summary>Orthographic: the screen's centre is the camera's position; z is the depth from the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + new Vector3((position.x - ScreenWidth / 2) * unitsPerPixel, (position.y - ScreenHeight / 2) * unitsPerPixel, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(offset.x / unitsPerPixel + ScreenWidth / 2, offset.y / unitsPerPixel + ScreenHeight / 2, offset.z);
        }
    }

    public class Light : Behaviour
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1;
        public Color startColor = Color.white;

        public void Play() { }
        public void Stop() { }
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class HideInInspector : Attribute
    {
    }
}
