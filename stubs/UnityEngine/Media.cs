// Stand-in for the Unity engine (UnityEngine): animation, audio, cameras, lights, renderers,
// textures, sprites and WWW. Written for this project; plain state, real file and HTTP fetches.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        internal string state;
        public AnimatorUpdateMode updateMode;
        /// <summary>
        /// Only the state name is stored and nothing is animated. Unity's Animator, by contrast,
        /// switches to that state in its controller and plays it.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float spatialBlend;
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f);
        public static Camera main
        {
            get
            {
                foreach (Object o in Runtime.FindAll(typeof(Camera)))
                    if (((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>
        /// Unity's Material has public constructors that build it from a Shader or copy another
        /// Material. This stub has only an internal constructor that takes a name.
        /// </summary>
        internal Material(string name) { objectName = name; }
    }

    public class Renderer : Component
    {
        internal bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }

        // Reads the size from a PNG or JPEG header.
        public bool LoadImage(byte[] data)
        {
            // No pixels are decoded and the data is not kept; only width and height change.
            // Unity's LoadImage decodes the image into the texture.
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, objectName = texture != null ? texture.name : string.Empty };
        }
    }

    // Fetches file:// and http:// addresses for real, on a background task.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        volatile bool done;
        volatile string err;
        float fraction;
        byte[] data;
        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(() => Fetch(cancel.Token));
            Engine.downloads.Add(task);
        }

        async Task Fetch(CancellationToken token)
        {
            try
            {
                Stream source;
                long length;
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    source = File.OpenRead(uri.LocalPath);
                    length = source.Length;
                }
                else if (uri.Scheme == "http" || uri.Scheme == "https")
                {
                    HttpResponseMessage response = await http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, token);
                    if (!response.IsSuccessStatusCode) { err = (int)response.StatusCode + " " + response.ReasonPhrase; return; }
                    length = response.Content.Headers.ContentLength ?? -1;
                    source = await response.Content.ReadAsStreamAsync(token);
                }
                else { err = "Unsupported URL"; return; }
                using (source)
                {
                    var buffer = new MemoryStream();
                    var chunk = new byte[16384];
                    int n;
                    while ((n = await source.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
                    {
                        buffer.Write(chunk, 0, n);
                        if (length > 0) Volatile.Write(ref fraction, (float)buffer.Length / length);
                    }
                    data = buffer.ToArray();
                    Volatile.Write(ref fraction, 1f);
                }
            }
            catch (OperationCanceledException) { err = "Aborted"; }
            catch (Exception ex) { err = ex.Message; }
            finally { done = true; }
        }

        public bool isDone { get { return done; } }
        public float progress { get { return Volatile.Read(ref fraction); } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done && err == null ? data : new byte[0]; } }
        public override bool keepWaiting { get { return !done; } }
        public void Dispose() { cancel.Cancel(); }
    }
}
