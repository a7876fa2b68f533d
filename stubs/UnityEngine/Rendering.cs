// Stand-in for Unity's cameras, renderers, mesh filters and lights. Nothing is drawn.
namespace UnityEngine;

public class Camera : Behaviour
{
    public float fieldOfView = 60, nearClipPlane = 0.3f;
    public RenderTexture targetTexture { get; set; }
    // Nothing is rendered: the target texture stays blank.
    public void Render() { }
}

public class Renderer : Component
{
    public Material material { get; } = new Material();
}
public class MeshRenderer : Renderer { }

public class MeshFilter : Component
{
    public Mesh mesh { get; } = new Mesh();
}

public class Light : Behaviour
{
    public float intensity = 1;
}
