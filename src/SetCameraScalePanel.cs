using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Zooms the 3D camera in and out (its field of view), shown beside the picture library.
/// </summary>
public class SetCameraScalePanel : UIBase
{
    public Button addBtn;
    public Button subBtn;
    public Text scaleText;

    public override void Init()
    {
        addBtn.onClick.AddListener(() => Zoom(-5f));
        subBtn.onClick.AddListener(() => Zoom(5f));
    }

    public override void Open(string str)
    {
        base.Open(str);
        Zoom(0f);
    }

    private void Zoom(float step)
    {
        Camera camera = GlobalObject.camera3D;
        camera.fieldOfView = Mathf.Clamp(camera.fieldOfView + step, 20f, 90f);
        scaleText.text = string.Format("视角 {0}°", camera.fieldOfView);
    }
}
