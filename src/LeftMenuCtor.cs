using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the side menu (levels 1-3). It holds its menu data and switches between the
/// normal and the selected look: the mask, the text colour and, for an image title, Image/Image1.
/// </summary>
public class LeftMenuCtor : MonoBehaviour
{
    public ClientMeunData data;
    public Text text;
    public Image image;      // normal title image
    public Image image1;     // selected title image
    public GameObject mask;  // selected background
    public Sprite spriteNo, spriteYes;

    private bool isImageTitle = true;

    /// <summary>Selected state of a level-one button.</summary>
    public bool selectState
    {
        set { ShowLook(value); }
    }

    /// <summary>Selected state of a level-two or level-three button.</summary>
    public bool Level
    {
        set { ShowLook(value); }
    }

    /// <summary>
    /// Makes this a text-only button: the title images are hidden for good.
    /// </summary>
    public void Close()
    {
        isImageTitle = false;
        if (image != null) image.gameObject.SetActive(false);
        if (image1 != null) image1.gameObject.SetActive(false);
    }

    private void ShowLook(bool selected)
    {
        if (mask != null) mask.SetActive(selected);
        if (text != null) text.color = selected ? PCController.textGreenColor : Color.black;
        if (isImageTitle && image != null && image1 != null)
        {
            if (spriteNo != null) image.sprite = spriteNo;
            if (spriteYes != null) image1.sprite = spriteYes;
            image.gameObject.SetActive(!selected);
            image1.gameObject.SetActive(selected);
        }
    }
}
