// Stand-in for UnityEngine's animation, audio, particle, renderer, material, camera and render-setting types: they keep time and state; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode;
        public float length { get; private set; }

        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AnimationState
    {
        public readonly AnimationClip clip;
        public readonly string name;
        public float speed = 1f, time;
        public bool enabled;
        public WrapMode wrapMode;

        internal AnimationState(AnimationClip clip, string name, WrapMode wrapMode) { this.clip = clip; this.name = name; this.wrapMode = wrapMode; }

        public float length { get { return clip != null ? clip.length : 0f; } }

        internal AnimationState Copy(Func<Object, Object> remap)
        {
            return new AnimationState((AnimationClip)remap(clip), name, wrapMode) { speed = speed, time = time, enabled = enabled };
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        List<AnimationState> states = new List<AnimationState>();
        WrapMode wrap;

        public WrapMode wrapMode
        {
            get { return wrap; }
            set { wrap = value; foreach (AnimationState s in states) s.wrapMode = value; }
        }

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
        public bool isPlaying { get { return states.Exists(s => s.enabled); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(clip, newName, clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrap));
            if (this.clip == null) this.clip = clip;
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        public bool Play()
        {
            AnimationState s = states.Find(x => clip != null && ReferenceEquals(x.clip, clip));
            return s != null && Play(s.name);
        }

        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState o in states)
                if (o != s) { o.enabled = false; o.time = 0f; }
            s.enabled = true;
            return true;
        }

        /// <summary>
        /// CrossFade switches at once, exactly like Play(name), and ignores fadeLength. Unity
        /// instead blends the weights of the old and new states over the fade time, so there the
        /// outgoing state keeps playing briefly.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }

        public void Rewind(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.time = 0f;
        }

        /// <summary>
        /// Sample does nothing in this stub. In Unity it applies the current time of the enabled
        /// states to the animated objects at once.
        /// </summary>
        public void Sample() { }

        public void Stop()
        {
            foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) { s.enabled = false; s.time = 0f; }
        }

        internal override void EngineTick(float dt)
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                WrapMode w = s.wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong) continue;
                if (s.speed >= 0f ? s.time < s.length : s.time > 0f) continue;
                if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
                else { s.enabled = false; s.time = 0f; }
            }
        }

        internal override void CopyStateFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyStateFrom(original, remap);
            states = ((Animation)original).states.ConvertAll(s => s.Copy(remap));
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f, pitch = 1f, time;
        bool playing, paused;
        List<float> shots = new List<float>();

        public bool isPlaying { get { return playing && !paused || shots.Count > 0; } }

        public void Play()
        {
            if (!paused) time = 0f;
            paused = false;
            playing = clip != null;
        }

        public void Pause() { paused = playing; }

        public void Stop()
        {
            playing = paused = false;
            time = 0f;
            shots.Clear();
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null && clip.length > 0f) shots.Add(clip.length);
        }

        internal override void EngineTick(float dt)
        {
            float step = dt * Math.Abs(pitch);
            for (int i = shots.Count - 1; i >= 0; i--)
                if ((shots[i] -= step) <= 0f) shots.RemoveAt(i);
            if (!playing || paused || clip == null) return;
            time += step;
            if (time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length;
            else { playing = false; time = 0f; }
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true, loop = true, playOnAwake = true;
        public float duration = 5f;
        bool playing, started;
        float age, fade;

        bool Emitting { get { return enableEmission && (playing || !started && playOnAwake); } }

        public void Play() { started = playing = true; age = 0f; }
        public void Stop() { started = true; playing = false; }

        public bool IsAlive(bool withChildren)
        {
            if (Emitting || fade > 0f) return true;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                    if (p != this && (p.Emitting || p.fade > 0f)) return true;
            return false;
        }

        internal override void EngineTick(float dt)
        {
            if (!started) { started = true; playing = playOnAwake; }
            if (!Emitting) { fade -= dt; return; }
            fade = duration;
            age += dt;
            if (!loop && age >= duration) playing = false;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material own;

        public Material material
        {
            get
            {
                if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, own)) sharedMaterial = own = new Material(sharedMaterial);
                return sharedMaterial;
            }
            set { sharedMaterial = own = value; }
        }

        internal override void CopyStateFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyStateFrom(original, remap);
            own = null;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Find returns a new Shader carrying whatever name it is given, so it never yields null.
        /// Unity returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float farClipPlane = 1000f;
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogStartDistance, fogEndDistance = 300f;
    }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
