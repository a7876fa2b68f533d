// Stand-in for Unity UI's graphics: Graphic, Text, Image, RawImage.
namespace UnityEngine.UI;

public class Graphic : MonoBehaviour
{
    public Color color = Color.white;
}

public class Text : Graphic
{
    string _text = "";
    public string text { get => _text; set => _text = value ?? ""; }
    public int fontSize = 14;
}

public class Image : Graphic
{
    public Sprite sprite;
}

public class RawImage : Graphic
{
    public Texture texture;
}
