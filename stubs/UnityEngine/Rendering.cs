// Stand-in for Unity's engine (UnityEngine): sprites, renderers, audio and gizmos (nothing is drawn).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Rect
    {
        public float width { get; }
        public float height { get; }

        /// <summary>
        /// Unity's Rect also has x and y and settable sizes; this one keeps only a fixed width and
        /// height.
        /// </summary>
        public Rect(float width, float height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite
    {
        public Rect rect { get; }

        public Sprite(Rect rect)
        {
            this.rect = rect;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
        }

        public float GetAlpha() => alpha;
    }

    public sealed class AudioClip
    {
        public string name { get; }

        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;

        /// <summary>
        /// This only prints the clip's name, while Unity plays the clip using this source's volume
        /// and pitch.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("[sound] " + clip.name);
        }
    }

    // No renderer: gizmos only keep their colour.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
