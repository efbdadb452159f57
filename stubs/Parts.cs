// Stand-in for Unity's plain parts: renderers, materials, textures, sprites, command buffers,
// animation, audio, immediate-mode GUI labels and 2D trigger colliders. Not Unity; nothing is
// drawn or heard, the state the game reads and writes is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { if (source != null) { color = source.color; mainTexture = source.mainTexture; name = source.name; } }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public byte[] bytes { get; private set; }
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Takes a PNG's size from its header; other data is refused.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity decodes PNG and JPG data into pixels. This stub checks only the "PNG" letters
            // of the signature and reads width and height as big-endian values from the IHDR
            // chunk. JPG data therefore returns false, and no pixels are ever decoded.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            bytes = data;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public enum RenderTextureFormat { ARGB32 }
    public enum RenderTextureReadWrite { Default }

    public class RenderTexture : Texture
    {
        /// <summary>The material of the last Graphics.Blit into this texture.</summary>
        public Material drawnWith { get; internal set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            // Every argument is ignored, so the texture has no size or format. Unity makes a
            // texture of the requested size.
            return new RenderTexture();
        }
        public static void ReleaseTemporary(RenderTexture temp) { temp.destroyed = true; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is copied. Only the material is recorded on dest, for checks to read back.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { dest.drawnWith = mat; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
                throw new ArgumentException("Could not create sprite: the rect lies outside the " + texture.width + "x" + texture.height + " texture.");
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool ownMaterial;
        /// <summary>The renderer's own copy, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public Color startColor = Color.white, endColor = Color.white;
        /// <summary>
        /// Empty, because no trail points are kept here; Unity removes the trail's points.
        /// </summary>
        public void Clear() { }
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        /// <summary>
        /// Only the count is kept and the points themselves are dropped, so no position can be read
        /// back.
        /// </summary>
        public void SetPositions(Vector3[] points) { positionCount = points.Length; }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        [NonSerialized] internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    /// <summary>Legacy Animation: plays clips by name; only the state is kept.</summary>
    public class Animation : Behaviour
    {
        List<AnimationClip> clips = new List<AnimationClip>();
        public string playing;
        public void AddClip(AnimationClip clip, string newName) { clip.name = newName; clips.Add(clip); }
        public AnimationClip GetClip(string clipName) { return clips.FirstOrDefault(c => c.name == clipName); }
        public bool Play(string clipName)
        {
            if (GetClip(clipName) == null) return false;
            // Only the clip name is recorded. Unlike Unity, the clip has no time and never fires
            // its events.
            playing = clipName;
            return true;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    /// <summary>Plays the controller's clips by state name, advancing on scaled time and sending each
    /// clip event's function to the object's scripts when its time is passed.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] AnimationClip current;
        [NonSerialized] float clipTime;

        public void SetFloat(string param, float value) { floats[param] = value; }
        public float GetFloat(string param) { return floats.TryGetValue(param, out var v) ? v : 0f; }
        public void StopRecording() { }

        AnimationClip[] Clips { get { return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0]; } }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var clip = Clips.FirstOrDefault(c => c.name == stateName);
            // An unknown state name is ignored without a message, and the layer argument is never
            // read. Unity logs a warning for a missing state.
            if (clip != null) { current = clip; clipTime = normalizedTime * clip.length; }
        }
        /// <summary>Hash 0 names no state: the current (else the first) state plays from its start.</summary>
        public void Play(int stateNameHash)
        {
            // The hash argument is never read, so every value gets this treatment. Unity looks up
            // the state whose name hash it is.
            current = current ?? Clips.FirstOrDefault();
            clipTime = 0f;
        }
        public void Update(float deltaTime) { Advance(deltaTime); }

        internal override void EngineTick() { Advance(Time.deltaTime); }

        void Advance(float dt)
        {
            if (current == null || dt <= 0) return;
            float before = clipTime;
            // clipTime never wraps at the clip's length. Each event therefore fires at most once
            // per Play, even where Unity would loop the clip.
            clipTime += dt;
            foreach (var e in current.events.ToList())
                if (e.time > before && e.time <= clipTime) EngineHost.SendMessage(gameObject, e.functionName);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        /// <summary>Every clip played, in order (nothing is heard).</summary>
        [NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();
        public void Pause() { }
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    public static class GUILayout
    {
        /// <summary>The labels of the current frame, for the host's screen print.</summary>
        public static readonly List<string> labels = new List<string>();
        public static void Label(string text, GUIStyle style) { labels.Add(text); }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>The nearest body on this object or its parents.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }
        internal virtual float WorldRadius { get { return 0f; } }
        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = transform.position, b = other.transform.position;
            return ((Vector3)(a - b)).magnitude <= WorldRadius + other.WorldRadius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent { BeforeForwardOpaque }

    /// <summary>Keeps the commands it is given; nothing is drawn.</summary>
    public class CommandBuffer
    {
        public readonly List<string> commands = new List<string>();
        public void SetRenderTarget(RenderTexture rt) { commands.Add("SetRenderTarget"); }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) { commands.Add("ClearRenderTarget"); }
        public void DrawRenderer(Renderer renderer, Material material) { commands.Add("DrawRenderer"); }
        public void Clear() { commands.Clear(); }
        public void Release() { commands.Clear(); }
    }
}
