// Stand-in for Unity UI's graphics: Graphic, Text, Image, RawImage.
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Graphic : UIBehaviour
{
    public Color color = Color.white;
    public RectTransform rectTransform => (RectTransform)transform;
}

public class MaskableGraphic : Graphic { }

public class Text : MaskableGraphic
{
    string _text = "";
    public string text { get => _text; set => _text = value ?? ""; }
    public int fontSize = 14;
}

public class Image : MaskableGraphic
{
    public Sprite sprite;
}

public class RawImage : MaskableGraphic
{
    public Texture texture;
}
