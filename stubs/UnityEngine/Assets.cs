// Stand-in for Unity's asset types: textures, sprites, text assets, meshes, materials.
namespace UnityEngine;

public class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}

// Pixels are not decoded: a texture knows its size from the PNG/JPEG header.
public class Texture2D : Texture
{
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    public bool LoadImage(byte[] bytes)
    {
        if (!Png.TryReadSize(bytes, out int w, out int h)) return false;
        width = w; height = h;
        return true;
    }
    public byte[] EncodeToPNG() => Png.Blank(width, height);
}

public class RenderTexture : Texture
{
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
