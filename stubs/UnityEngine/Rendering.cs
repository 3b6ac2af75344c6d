// Stand-in for the Unity engine (not Unity's code): renderers, sprites, textures, camera and screen.
// Nothing is drawn; renderers only hold what they would draw, which the host's `show` prints.
using System;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None, VisibleInsideMask }
    public enum TextureFormat { RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum ScreenOrientation { LandscapeLeft = 3 }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = new Vector2(1f, 1f);
        public SpriteMaskInteraction maskInteraction;
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth, endWidth;
    }

    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        public TextureFormat format { get; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = width; h = height; this.format = format;
            pixels = new Color32[width * height];
        }

        /// <summary>The stand-in's own way to make a readable RGBA texture (the host's blank art).</summary>
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>
        /// In Unity Apply uploads the pixels to the GPU; here it does nothing, as the pixel array
        /// is already the texture's only copy.
        /// </summary>
        public void Apply() { }
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src is not Texture2D s || dst is not Texture2D d || s.w != d.w || s.h != d.h)
                throw new ArgumentException("CopyTexture needs two Texture2D of the same size");
            Array.Copy(s.pixels, d.pixels, s.pixels.Length);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;

        /// <summary>
        /// Pivot and pixelsPerUnit are ignored here, while Unity uses them for the sprite's pivot
        /// and world size; the sprite also takes the texture's name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, name = texture.name };

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Engine.MainCamera();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
        }

        /// <summary>The inverse of ScreenToWorldPoint, for the stand-in's input (z left as given).</summary>
        internal Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
                ((p.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, p.z - c.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 1920 by 1080 here, where Unity reports the real window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }
}
