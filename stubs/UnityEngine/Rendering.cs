// Stand-in for Unity's cameras, renderers, mesh filters and lights. Nothing is drawn.
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour
{
    public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
    public RenderTexture targetTexture { get; set; }
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
    // Nothing is rendered: the target texture stays blank.
    public void Render() { }
}

public class Renderer : Component
{
    Material _material;
    public bool enabled { get; set; } = true;
    public Material material { get => _material ??= new Material(); set => _material = value; }
}
public class MeshRenderer : Renderer { }

public class MeshFilter : Component
{
    Mesh _mesh;
    public Mesh mesh { get => _mesh ??= new Mesh(); set => _mesh = value; }
}

public class Light : Behaviour
{
    public Color color = Color.white;
    public float intensity = 1, range = 10;
}
