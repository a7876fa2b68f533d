using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// 生成文本的二维码（ZXing.Net），作为 Texture2D 显示在 RawImage 上。
/// </summary>
public class QrCodeManger : MonoBehaviour
{
    public static QrCodeManger Instance;

    /// <summary>显示二维码的 RawImage；未指定时用本物体上的。</summary>
    public RawImage qrImage;
    public int size = 256;
    /// <summary>最近一次二维码的文本与模块（黑为 true）。</summary>
    public string qrText;
    public BitMatrix qrMatrix;

    void Awake()
    {
        Instance = this;
        if (qrImage == null)
        {
            qrImage = GetComponent<RawImage>();
        }
        if (qrImage == null)
        {
            qrImage = gameObject.AddComponent<RawImage>();
        }
    }

    public void InitializeQC(string text)
    {
        qrText = text;
        qrMatrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, size, size);
        Texture2D tex = new Texture2D(qrMatrix.Width, qrMatrix.Height);
        tex.name = "QRCode";
        qrImage.texture = tex;
        qrImage.gameObject.SetActive(true);
    }
}
