/*
 * Caches the sprite array's length at Init; Open only calls the base, and Update does nothing.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class RenderTipImagePanel : UIBase
{
    public Sprite[] sprite;
    public Image tipImage;
    private int spriteLength;
    public float animSpeed = 10f;

    public override void Init()
    {
        spriteLength = sprite.Length;
    }
    public override void Open(string str)
    {
        base.Open(str);
       
    }

    public override void Update()
    {
       
    }

}
