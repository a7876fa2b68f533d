/*
 * A single persistent overlay that shows a cancel button; pressing it asks CUserInterface to
 * cancel the AI room and hides the panel. Start hides it at launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class AiRoomCancelPanel:MonoBehaviour
{
    public Button cancelBtn;
    public static AiRoomCancelPanel Instance;
    void OnEnable()
    {
        CheckInit();
    }
    void Awake()
    {
        CheckInit();
    }
    private void Start()
    {
        Close();
        DontDestroyOnLoad(gameObject);
    }

    private void CheckInit()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if(Instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    public void Open()
    {
        cancelBtn.gameObject.SetActive(true);
        // Clearing the listeners first stops repeated Open calls from stacking cancel handlers.
        cancelBtn.onClick.RemoveAllListeners();
        cancelBtn.onClick.AddListener(()=>
        {
            CUserInterface.userInterface.fnCancelAiRoom();
            Close();
        });
        gameObject.SetActive(true);
    }

    public void Close()
    {
        cancelBtn.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
