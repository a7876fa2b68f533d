using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The toast, loaded under the Canvas by UIBaseManger: a message shown for some seconds.
/// </summary>
public class AlertGlobalTipPanel : MonoBehaviour
{
    public static AlertGlobalTipPanel Instance;
    public Text tipText;
    private float hideTime;

    void Awake()
    {
        Instance = this;
    }

    public void ShowTipsMessgae(string message, float seconds)
    {
        tipText.text = message;
        hideTime = Time.time + seconds;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    void Update()
    {
        if (Time.time >= hideTime)
        {
            gameObject.SetActive(false);
        }
    }
}
