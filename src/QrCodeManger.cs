/*
 * Encodes a text as a 256 by 256 QR matrix with ZXing and paints it, one texture pixel per matrix
 * cell, into a new texture. The texture is shown on the RawImage that Awake adds, so InitializeQC
 * works only after Awake has run.
 */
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

    RawImage qrImage;

    void Awake()
    {
        Instance = this;
        qrImage = gameObject.AddComponent<RawImage>();
    }

    public void InitializeQC(string text)
    {
        BitMatrix matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 256, 256);
        Color32[] pixels = new Color32[matrix.Width * matrix.Height];
        for (int y = 0; y < matrix.Height; y++)
        {
            for (int x = 0; x < matrix.Width; x++)
            {
                // Set cells become black (0) and empty ones white (255), always fully opaque.
                byte v = matrix[x, y] ? (byte)0 : (byte)255;
                pixels[y * matrix.Width + x] = new Color32(v, v, v, 255);
            }
        }
        Texture2D tex = new Texture2D(matrix.Width, matrix.Height) { name = "QRCode" };
        tex.SetPixels32(pixels);
        tex.Apply();
        qrImage.texture = tex;
    }
}
