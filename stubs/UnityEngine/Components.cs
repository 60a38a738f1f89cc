// Stand-in engine: rendering, camera, animation, audio, particles and assets. Values are kept;
// the camera really maps screen points to rays and back; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(string contents) { name = contents; }
        public Material(Shader shader) { name = shader == null ? "" : shader.name; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string prop, Color c) { props[prop] = c; }
        public Color GetColor(string prop) { object v; return props.TryGetValue(prop, out v) ? (Color)v : Color.white; }
        public void SetTexture(string prop, Texture t) { props[prop] = t; }
        public Texture GetTexture(string prop) { object v; return props.TryGetValue(prop, out v) ? (Texture)v : null; }
        /// <summary>
        /// Does nothing here; Unity sets the texture offset.
        /// </summary>
        public void SetTextureOffset(string prop, Vector2 o) { }
        public bool SetPass(int pass) { return true; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
        /// <summary>
        /// Copies nothing here; Unity reads these screen pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        // a real PNG of this size, all pixels clear
        public byte[] EncodeToPNG() { return Png.Blank(width, height); }
        // takes the image's size from a PNG; false for anything else
        public bool LoadImage(byte[] data)
        {
            // Only a PNG's size is read; Unity also decodes JPG and loads the pixels.
            int w, h;
            if (!Png.Size(data, out w, out h)) return false;
            width = w; height = h;
            return true;
        }
    }

    static class Png
    {
        static readonly uint[] table = new uint[256];
        static Png()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
        }
        static void BE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            BE(s, (uint)data.Length);
            byte[] all = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) all[i] = (byte)type[i];
            Array.Copy(data, 0, all, 4, data.Length);
            s.Write(all, 0, all.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in all) crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            BE(s, crc ^ 0xFFFFFFFF);
        }
        internal static byte[] Blank(int w, int h)
        {
            w = Math.Max(w, 1); h = Math.Max(h, 1);
            var s = new MemoryStream();
            s.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var head = new MemoryStream();
            BE(head, (uint)w); BE(head, (uint)h);
            head.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(s, "IHDR", head.ToArray());
            var raw = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            Chunk(s, "IDAT", raw.ToArray());
            Chunk(s, "IEND", new byte[0]);
            return s.ToArray();
        }
        internal static bool Size(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24 || d[0] != 137 || d[1] != 80 || d[2] != 78 || d[3] != 71) return false;
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored here; Unity cuts the sprite from that rectangle around that
        /// pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture == null ? "" : texture.name }; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] materials { get; set; } = { new Material((Shader)null) };
        public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { materials = new[] { value }; } }
        /// <summary>
        /// The same object as material here; in Unity, material gives this renderer its own copy
        /// and sharedMaterial gives the shared asset.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    // A perspective (or orthographic) camera looking down its forward axis
    public class Camera : Behaviour
    {
        public static Camera current { get; internal set; }
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        /// <summary>
        /// Read-only here and always the whole screen's ratio, e.g. 750 by 1334 gives about 0.562;
        /// Unity also lets it be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float HalfHeightAt(float dist) { return orthographic ? orthographicSize : dist * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = (p.x / Screen.width) * 2 - 1, ny = (p.y / Screen.height) * 2 - 1;
            if (orthographic)
            {
                Vector3 o = transform.position + transform.right * (nx * orthographicSize * aspect) + transform.up * (ny * orthographicSize);
                return new Ray(o, transform.forward);
            }
            float h = HalfHeightAt(1);
            Vector3 dir = transform.TransformDirection(new Vector3(nx * h * aspect, ny * h, 1));
            return new Ray(transform.position, dir);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = (p.x / Screen.width) * 2 - 1, ny = (p.y / Screen.height) * 2 - 1, h = HalfHeightAt(p.z);
            return transform.TransformPoint(Vector3.Scale(new Vector3(nx * h * aspect, ny * h, p.z), Inv(transform.lossyScale)));
        }
        static Vector3 Inv(Vector3 s) { return new Vector3(1 / s.x, 1 / s.y, 1 / s.z); }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 local = transform.InverseTransformDirection(w - transform.position);
            float h = HalfHeightAt(local.z);
            if (Math.Abs(h) < 1e-6f) h = 1e-6f;
            return new Vector3((local.x / (h * aspect) + 1) * 0.5f * Screen.width, (local.y / h + 1) * 0.5f * Screen.height, local.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// A class here; Unity's AnimatorStateInfo is a struct.
    /// </summary>
    public class AnimatorStateInfo
    {
    }
    // An animator controller. Its clips' root motion, as the art sets it: the float parameter whose
    // value moves the root forward (units a second for each unit of it, at scale 1) and the one that
    // turns it (degrees a second for each unit of it), and the bool parameters whose states hold it
    // still; unset, the root stays where it is. The events of the clip it plays (once, while the
    // animator is enabled), as the art sets them
    public class RuntimeAnimatorController : Object
    {
        public string speedParameter, directionParameter;
        public float unitsPerSpeed, degreesPerDirection;
        public string[] stillParameters = new string[0];
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // An event of an animation clip: the method called on the animator's object when the clip's
    // play reaches its time (seconds)
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    // Parameters are stored and read back
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        /// <summary>
        /// Stays true until set again; Unity resets a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool v) { parameters[name] = v; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetFloat(string name, float v) { parameters[name] = v; }
        /// <summary>
        /// damp and dt are ignored and the value is set at once; Unity moves it there gradually.
        /// </summary>
        public void SetFloat(string name, float v, float damp, float dt) { parameters[name] = v; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0; }
        public void SetInteger(string name, int v) { parameters[name] = v; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }
        // one frame of the clip's play: each event whose time it passes is sent to the object
        float played;
        internal void ClipEvents()
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            if (c == null || !isActiveAndEnabled) return;
            float from = played;
            played += Time.deltaTime * speed;
            foreach (AnimationEvent e in c.events)
                if (e.time > from && e.time <= played) gameObject.SendMessage(e.functionName);
        }
        // one frame of root motion: the root turns and moves as the controller's clips would, through
        // its CharacterController when it has one
        internal void RootMotion()
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            if (!applyRootMotion || c == null || !isActiveAndEnabled || Array.Exists(c.stillParameters, GetBool)) return;
            if (c.directionParameter != null) transform.Rotate(0, GetFloat(c.directionParameter) * c.degreesPerDirection * Time.deltaTime, 0, Space.World);
            Vector3 step = c.speedParameter == null ? Vector3.zero : transform.forward * (GetFloat(c.speedParameter) * c.unitsPerSpeed * transform.lossyScale.y * Time.deltaTime);
            if (step == Vector3.zero) return;
            CharacterController cc = GetComponent<CharacterController>();
            if (cc != null && cc.enabled) cc.Move(step); else transform.position += step;
        }
    }

    public class AudioClip : Object
    {
    }

    // What plays is recorded: the clip, whether it is playing, the volume
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        // every clip played with PlayClipAtPoint
        public static readonly List<AudioClip> playedAtPoint = new List<AudioClip>();
        /// <summary>
        /// Only records the clip and ignores the position; Unity plays it from a temporary object
        /// there.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { playedAtPoint.Add(c); }
        /// <summary>
        /// Nothing ever ends a clip here, so isPlaying stays true until Stop or Pause; in Unity a
        /// clip that does not loop stops by itself.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }
    public class AudioListener : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public int maxParticles { get; set; } = 1000;
        /// <summary>
        /// Play and Simulate do nothing here; Unity emits and advances particles.
        /// </summary>
        public void Play() { }
        public void Simulate(float t) { }
    }
}
