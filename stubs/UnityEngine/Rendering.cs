// Stand-in for the Unity engine (UnityEngine): Camera, renderers, materials, textures, lights, particles, Animator (state only, nothing is drawn).
using System;
using System.Collections.Generic;
using BigGustave;

namespace UnityEngine
{
    /// A perspective (or orthographic) camera over the whole Screen.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5f;

        /// Half the view's height and width at a depth of one (perspective) or in world units (orthographic).
        Vector2 HalfExtent
        {
            get
            {
                float H = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                return new Vector2(H * Screen.width / Screen.height, H);
            }
        }

        /// Screen pixels (x, y) and the depth in world units along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 Position)
        {
            Vector3 Local = Quaternion.Inverse(transform.rotation) * (Position - transform.position);
            Vector2 Half = HalfExtent;
            float Scale = orthographic ? 1f : Local.z;
            return new Vector3((Local.x / (Half.x * Scale) + 1f) * 0.5f * Screen.width, (Local.y / (Half.y * Scale) + 1f) * 0.5f * Screen.height, Local.z);
        }

        /// <summary>
        /// Private in this stub, though Unity's Camera.ScreenToWorldPoint is public; here only
        /// ScreenPointToRay uses it.
        /// </summary>
        Vector3 ScreenToWorldPoint(Vector3 Position)
        {
            Vector2 Half = HalfExtent;
            float Scale = orthographic ? 1f : Position.z;
            var Local = new Vector3((Position.x / Screen.width * 2f - 1f) * Half.x * Scale, (Position.y / Screen.height * 2f - 1f) * Half.y * Scale, Position.z);
            return transform.position + transform.rotation * Local;
        }

        /// A ray from the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 Position)
        {
            Vector3 Near = ScreenToWorldPoint(new Vector3(Position.x, Position.y, nearClipPlane));
            Vector3 Far = ScreenToWorldPoint(new Vector3(Position.x, Position.y, nearClipPlane + 1f));
            return new Ray(Near, Far - Near);
        }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field in this stub, so reading it gives the shared Material itself; Unity's
        /// Renderer.material makes a copy for this renderer and returns that.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture { }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    /// Pixels are kept row by row from the bottom, as in Unity.
    public class Texture2D : Texture
    {
        Color[] Pixels;

        public Texture2D(int Width, int Height) : this(Width, Height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// Format and MipChain are ignored. Every texture keeps full Color pixels with alpha, and
        /// EncodeToPNG always writes RGBA, whereas a Unity RGB24 texture has no alpha channel.
        /// </summary>
        public Texture2D(int Width, int Height, TextureFormat Format, bool MipChain)
        {
            Resize(Width, Height);
        }

        public void SetPixel(int X, int Y, Color C) { if(X >= 0 && Y >= 0 && X < width && Y < height) Pixels[Y * width + X] = C; }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public void SetPixels(Color[] Colors) { Array.Copy(Colors, Pixels, Pixels.Length); }
        /// <summary>
        /// Empty in this stub, because pixels are read straight from the array. In Unity, changes
        /// reach the drawn texture only after Apply.
        /// </summary>
        public void Apply() { }

        public bool Resize(int Width, int Height)
        {
            width = Width;
            height = Height;
            Pixels = new Color[Width * Height];
            return true;
        }

        /// Reads the stand-in's frame, which is blank (black).
        public void ReadPixels(Rect Source, int DestX, int DestY)
        {
            for(int y = 0; y < (int)Source.height; y++)
                for(int x = 0; x < (int)Source.width; x++)
                    SetPixel(DestX + x, DestY + y, new Color(0f, 0f, 0f));
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder Builder = PngBuilder.Create(width, height, true);
            for(int y = 0; y < height; y++)
                for(int x = 0; x < width; x++)
                {
                    Color C = Pixels[y * width + x];
                    Builder.SetPixel(new Pixel(ToByte(C.r), ToByte(C.g), ToByte(C.b), ToByte(C.a), false), x, height - 1 - y);
                }
            return Builder.Save();
        }

        static byte ToByte(float V) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(V) * 255f); }

        public bool LoadImage(byte[] Data)
        {
            Png Image;
            try
            {
                Image = Png.Open(Data);
            }
            catch(Exception)
            {
                return false;
            }
            Resize(Image.Width, Image.Height);
            for(int y = 0; y < height; y++)
                for(int x = 0; x < width; x++)
                {
                    Pixel P = Image.GetPixel(x, height - 1 - y);
                    Pixels[y * width + x] = new Color(P.R / 255f, P.G / 255f, P.B / 255f, P.A / 255f);
                }
            return true;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// Keeps its play state and settings; no particle exists.
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float Constant) { constant = Constant; }
        }

        public struct MainModule
        {
            internal ParticleSystem System;
            public MinMaxCurve startSpeed { get { return System.StartSpeed; } set { System.StartSpeed = value; } }
            public int maxParticles { get { return System.MaxParticles; } set { System.MaxParticles = value; } }
        }

        public struct EmissionModule
        {
            internal ParticleSystem System;
            public bool enabled { get { return System.EmissionEnabled; } set { System.EmissionEnabled = value; } }
        }

        internal MinMaxCurve StartSpeed = new MinMaxCurve(5f);
        internal int MaxParticles = 1000;
        internal bool EmissionEnabled = true;
        bool Playing;
        public MainModule main { get { return new MainModule { System = this }; } }
        public EmissionModule emission { get { return new EmissionModule { System = this }; } }
        public bool isPlaying { get { return Playing; } }

        /// Plays or stops this system only (children are not reached).
        public void Play(bool WithChildren = true) { Playing = true; }

        public void Stop(bool WithChildren = true) { Playing = false; }

        public void Emit(int Amount) { }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public float normalizedTime;
    }

    /// Plays named states of a set length (StateLength seconds); normalizedTime runs with game time.
    public class Animator : Behaviour
    {
        /// Seconds one pass of any state takes in the stand-in.
        public float StateLength = 1f;
        public bool linearVelocityBlending;
        readonly Dictionary<int, (string Name, float Start)> States = new Dictionary<int, (string, float)>();

        /// <summary>
        /// Uses string.GetHashCode, so shortNameHash values differ from those of Unity's public
        /// Animator.StringToHash. On runtimes that randomize string hashes, they also differ
        /// between runs.
        /// </summary>
        static int StringToHash(string Name) { return Name == null ? 0 : Name.GetHashCode(); }

        public void Play(string State, int Layer = -1, float NormalizedTime = 0f)
        {
            if(Layer < 0)
                Layer = 0;
            States[Layer] = (State, Time.time - NormalizedTime * StateLength);
        }

        /// <summary>
        /// Switches state at once in this stub, ignoring Duration, where Unity blends into the new
        /// state over it.
        /// </summary>
        public void CrossFade(string State, float Duration, int Layer = -1, float NormalizedTime = 0f) { Play(State, Layer, NormalizedTime); }

        public void Stop() { States.Clear(); }

        /// Parameters and layer weights change nothing here.
        public void SetFloat(string Name, float Value) { }
        public void SetLayerWeight(int Layer, float Weight) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int Layer)
        {
            if(!States.TryGetValue(Layer, out var S))
                return new AnimatorStateInfo();
            return new AnimatorStateInfo { shortNameHash = StringToHash(S.Name), normalizedTime = (Time.time - S.Start) / StateLength };
        }
    }
}
