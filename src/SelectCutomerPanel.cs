/*
 * Fetches the client list from the server on every Open and rebuilds one clickable row per client
 * when the answer arrives. A clicked row closes the panel, then passes that client to the callback
 * stored by OpenPanel. The callback is kept across reopenings, so a list reopened by Open alone
 * still reports to the last OpenPanel caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the customer's clients from the server; picking one hands it to the opener's callback.
/// The create button leads to CreateDesignCustomerPanel, which reopens this list.
/// </summary>
public class SelectCutomerPanel : UIBase
{
    public Button closeBtn;
    public Button createBtn;
    public GameObject itemPrefab;
    public Transform parent;
    public Text tipText;
    private Action<ClientsResponseData> callBack;

    public override void Init()
    {
        closeBtn.onClick.AddListener(Close);
        createBtn.onClick.AddListener(() => UIBaseManger.GetWindow<CreateDesignCustomerPanel>().Open(string.Empty));
    }

    public void OpenPanel(Action<ClientsResponseData> action)
    {
        callBack = action;
        Open(string.Empty);
    }

    /// <summary>Shows the panel and loads the list again.</summary>
    public override void Open(string str)
    {
        base.Open(str);
        tipText.text = "正在加载...";
        PCController.pcController.personGetClients(ZFTools.GetCustomerID(), ClientsCallBack);
    }

    private void ClientsCallBack(bool state, GetClientsReponseResultData data)
    {
        // Old rows are removed before the error check, so a failed request leaves an empty list
        // showing only the error text.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
        if (!data.IsOperationSuccess)
        {
            tipText.text = data.ErrorMessage;
            return;
        }
        // A successful but empty result shows the no-clients tip; any rows clear it.
        tipText.text = data.Result.Count > 0 ? string.Empty : "暂无客户";
        foreach (ClientsResponseData client in data.Result)
        {
            GameObject item = Instantiate(itemPrefab, parent);
            item.name = client.GUID;
            // Trim drops the joining space when one part is empty, e.g. an empty name leaves just
            // the phone number.
            item.transform.Find("Text").GetComponent<Text>().text = (client.Name + " " + client.PhoneNumber).Trim();
            item.GetComponent<Button>().onClick.AddListener(() =>
            {
                Close();
                callBack(client);
            });
        }
    }
}
