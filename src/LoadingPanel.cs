using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading overlay, loaded under the Canvas by UIBaseManger. It shows a wait message until
/// closeLoading.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public static LoadingPanel loadingPanel;
    public Text tipText;

    void Awake()
    {
        loadingPanel = this;
    }

    public void openLoading(string message = "正在加载，请稍候...")
    {
        tipText.text = message;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void closeLoading()
    {
        gameObject.SetActive(false);
    }
}
