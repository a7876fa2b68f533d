/*
 * Wires two child buttons found by hierarchy path: one confirms the group add with an empty
 * argument, the other sends "1" to fnOpenOrCloseAddGroup, and both then close the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CombinePanel : UIBase
{
    private Button completBtn;
    private Button desBtn;
    public override void Init()
    {
        completBtn = transform.Find("bottom/completeBtn").GetComponent<Button>();
        completBtn.onClick.AddListener(()=> {
            CSencesController.Instance.fnAddGroupOK(string.Empty);
            Close();
        });

        desBtn = transform.Find("top/desBtn").GetComponent<Button>();
        desBtn.onClick.AddListener(() => {
            CSencesController.Instance.fnOpenOrCloseAddGroup("1");
            Close();
        });
    }

}
