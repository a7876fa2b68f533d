using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// Shows a text as a QR code (ZXing.Net) on this object's RawImage.
/// </summary>
public class QrCodeManger : MonoBehaviour
{
    public static QrCodeManger Instance;

    /// <summary>The text of the QR code shown.</summary>
    public string qrText;

    RawImage qrImage;

    void Awake()
    {
        Instance = this;
        qrImage = gameObject.AddComponent<RawImage>();
    }

    public void InitializeQC(string text)
    {
        qrText = text;
        BitMatrix matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 256, 256);
        qrImage.texture = new Texture2D(matrix.Width, matrix.Height) { name = "QRCode" };
    }
}
