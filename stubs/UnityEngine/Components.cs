// Stand-in for UnityEngine (the engine): renderers, colliders, camera, animator, particles and assets.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Material
    {
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string property, Color c) { colors[property] = c; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Art is blank: a sprite carries only its name.</summary>
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string n) { name = n; }
        /// <summary>
        /// The texture, area, pivot and scale are ignored here; Unity's Sprite.Create makes the
        /// sprite from that part of the texture.
        /// </summary>
        public static Sprite Create(Texture2D tex, Rect r, Vector2 pivot, float pixelsPerUnit) { return new Sprite("texture"); }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int w, int h) { width = w; height = h; }
        /// <summary>
        /// Nothing is decoded and the size stays as it was; Unity's LoadImage reads PNG or JPG
        /// data, resizes the texture and gives false on data it can't read.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            var c = transform.position + Vector3.Scale(center, s);
            var h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) / 2;
            min = c - h;
            max = c + h;
        }
    }

    public struct RaycastHit { }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // Any enabled camera on an active object is taken, not only one tagged MainCamera
                // as in Unity.
                foreach (var c in Engine.AllComponents())
                    if (c is Camera cam && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
                return null;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            // One world unit per pixel, with no projection or zoom, unlike Unity, which maps the
            // point through the camera's projection.
            return new Vector3(p.x - Screen.width / 2f + c.x, p.y - Screen.height / 2f + c.y, p.z + c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
    }

    /// <summary>An animation event: a method name called on the object at a time of the clip.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>Plays its clip while enabled and one of its bools is set; the scene sets the clip.</summary>
    public class Animator : Behaviour
    {
        public float clipLength = 1;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        float playTime = -1;

        public void SetBool(string n, bool v) { bools[n] = v; if (v && playTime < 0) playTime = 0; }

        /// <summary>As in Unity, a deactivated animator goes back to its first state.</summary>
        void OnDisable()
        {
            bools.Clear();
            playTime = -1;
        }

        void Update()
        {
            if (playTime < 0 || playTime >= clipLength) return;
            float before = playTime;
            playTime += Time.deltaTime;
            foreach (var e in events)
                if (e.time > before && e.time <= playTime || before == 0 && e.time == 0) gameObject.SendMessage(e.functionName);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AsyncOperation
    {
        internal string scene;
        internal bool additive;
        bool allow = true;
        internal int allowFrame;
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1 : 0.9f; } }
        public bool allowSceneActivation
        {
            get { return allow; }
            set { if (value && !allow) allowFrame = Engine.frame; allow = value; }
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float s) { seconds = s; }
    }

    /// <summary>No web access here: a request ends at once with no texture.</summary>
    public class WWW : YieldInstruction
    {
        public Texture2D texture;
        public WWW(string url) { }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WP8Player }
    public enum SystemLanguage { English, Portuguese }

    public struct Resolution
    {
        public int width, height;
    }
}
