// Stand-in for UnityEngine's built-in components: renderers, Animator, Camera, CanvasGroup, Canvas,
// AudioSource (plays nothing, records what it was asked to play), ParticleSystem, and the asset types
// Sprite and AudioClip (blank placeholders).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        /// <summary>Size of the drawn area in local units (art is missing, so it is set in the prefab).</summary>
        public Vector2 size = Vector2.one;
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        /// <summary>"Trigger>Method": setting that trigger sends the animation event Method to the object.</summary>
        public List<string> Events = new List<string>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        public string LastTrigger { get; private set; }
        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out var b) && b;
        public void SetTrigger(string name)
        {
            LastTrigger = name;
            foreach (var e in Events.ToArray())
            {
                var p = e.Split('>');
                // SendMessage runs the event method at once, inside SetTrigger, whereas Unity
                // fires an animation event only when the playing clip reaches it, frames later.
                if (p[0] == name && gameObject.activeInHierarchy) SendMessage(p[1]);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor = Color.black;
        public static Camera main
        {
            get
            {
                foreach (var g in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
        /// <summary>Orthographic mapping of a 1920x1080 screen.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = orthographicSize / 540f;
            var c = transform.position;
            // The z given is returned unchanged, whereas Unity treats it as the distance in front
            // of the camera. The camera's rotation is also ignored here.
            return new Vector3(c.x + (p.x - 960) * k, c.y + (p.y - 540) * k, p.z);
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Canvas : Behaviour { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { if (clip) Engine.Sounds.Add(clip.name); }
    }

    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public class ParticleSystem : Component
    {
        internal MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public MinMaxGradient startColor { get => _ps._startColor; set => _ps._startColor = value; }
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin, colorMax;
            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
        }
    }
}
