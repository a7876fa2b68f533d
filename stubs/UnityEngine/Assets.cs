// Stand-in for Unity's asset types: textures, sprites, text assets, meshes, materials.
using System.Linq;

namespace UnityEngine;

public class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}

// Loaded images are not decoded: a texture knows their size from the PNG/JPEG header. It keeps the
// pixels it is given (rows from the bottom, as in Unity); none given are white.
public class Texture2D : Texture
{
    Color32[] pixels;
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    public bool LoadImage(byte[] bytes)
    {
        if (!Png.TryReadSize(bytes, out int w, out int h)) return false;
        width = w; height = h; pixels = null;
        return true;
    }
    public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
    public Color32[] GetPixels32()
    {
        if (pixels == null) { pixels = new Color32[width * height]; System.Array.Fill(pixels, new Color32(255, 255, 255, 255)); }
        return (Color32[])pixels.Clone();
    }
    // The camera stand-in draws nothing, so the rectangle read from RenderTexture.active is blank.
    public void ReadPixels(Rect source, int destX, int destY)
    {
        Color32[] read = GetPixels32();
        for (int y = destY; y < destY + (int)source.height && y < height; y++)
            for (int x = destX; x < destX + (int)source.width && x < width; x++)
                read[y * width + x] = new Color32(255, 255, 255, 255);
        pixels = read;
    }
    // Nothing to upload: the pixels set are the texture's at once.
    public void Apply() { }
    public byte[] EncodeToPNG() => Png.Encode(width, height, pixels?.SelectMany(c => new[] { c.r, c.g, c.b }).ToArray());
}

public class RenderTexture : Texture
{
    public static RenderTexture active { get; set; }
    public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
}

public class Sprite : Object
{
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
}

public class TextAsset : Object
{
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
}

public class Mesh : Object
{
    public Vector3[] vertices = new Vector3[0];
    public int[] triangles = new int[0];
}

public class Material : Object
{
    public Texture mainTexture { get; set; }
}
