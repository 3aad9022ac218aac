// Stand-in for Unity: the engine's components. Nothing is drawn or played: what would be seen is
// listed by the example's `show`, and what would be heard is printed as a `sound CLIP` line.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Unity's Camera.main returns the first enabled camera tagged MainCamera. This stub
            // ignores tags and returns the camera on the first active object that has one, so the
            // game scenes' camera object "Game" counts too.
            get
            {
                foreach (GameObject go in Engine.Objects())
                    if (go.activeInHierarchy && go.GetComponent<Camera>() != null)
                        return go.GetComponent<Camera>();
                return null;
            }
        }

        public int pixelHeight { get { return Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        float UnitsPerPixel { get { return orthographicSize * 2 / pixelHeight; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, c.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (p.y - c.y) / UnitsPerPixel + pixelHeight / 2f, p.z - c.z);
        }
    }

    public class Sprite : Object
    {
        /// <summary>Width and height in world units.</summary>
        public Vector2 size = new Vector2(1, 1);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = sprite == null ? Vector2.zero : sprite.size;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Animator : Behaviour
    {
        internal readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>();
        public void SetInteger(string name, int value) { values[name] = value; }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public bool isKinematic;
        public float mass = 1;
        public Vector2 velocity;
        public float angularVelocity;
        internal bool sleeping;

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            sleeping = false;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
        }

        public void Sleep()
        {
            sleeping = true;
            velocity = Vector2.zero;
            angularVelocity = 0;
        }

        public void WakeUp() { sleeping = false; }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public void Play() { Sound(clip); }

        /// <summary>
        /// Stop does nothing in this stub, whereas Unity stops the clip that is playing.
        /// </summary>
        public void Stop() { }

        public void PlayOneShot(AudioClip clip) { Sound(clip); }
        /// <summary>
        /// volumeScale is ignored in this stub, whereas Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { Sound(clip); }

        void Sound(AudioClip clip)
        {
            if (volume > 0 && clip != null)
                Engine.Print("sound " + clip.name);
        }
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Mask : Behaviour { }

    public class GraphicRaycaster : Behaviour { }
}
