/*
 * Collects a customer's name, phone and type, and creates the customer on the server. On success
 * it resets the form and reopens SelectCutomerPanel so the list is queried again. The confirm
 * button stays disabled from submission until CreateCallBack runs, which blocks repeat
 * submissions.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateDesignCustomerPanel : UIBase
{
    public Button closeBtn;
    public Button ConfirmBtn;
    public Dropdown CustomerTypeList;
    public InputField NameInput;
    public InputField PhoneInput;
    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });

        ConfirmBtn.onClick.AddListener(ClickCallBack);
    }

    private void ClickCallBack()
    {
        // Only the name is required; the phone may be empty.
        if (string.IsNullOrEmpty(NameInput.text))
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("客户称谓不能为空", 5);
            return;
        }

        ConfirmBtn.interactable = false;
       
        ClientData sets = new ClientData();
        // The new customer's GUID is generated on the client as a lowercase string.
        sets.GUID = System.Guid.NewGuid().ToString().ToLower().Trim();
        sets.Name = NameInput.text;
        // Category takes the dropdown's visible caption text, not its index.
        sets.Category = CustomerTypeList.captionText.text;
        sets.PhoneNumber = PhoneInput.text;
        PCController.pcController.personCreateCustomer(ZFTools.GetCustomerID(), sets, CreateCallBack);
    }

    ClientsResponseData SetData(string guid, string name, string phoneNumber)
    {
        return new ClientsResponseData
        {
            GUID = guid,
            Name = name,
            PhoneNumber = phoneNumber,
        };
    }

    void CreateCallBack(bool state, CreateCustomResponseData data)
    {
        if (data.IsOperationSuccess)
        {
            NameInput.text = null;
            PhoneInput.text = null;
            CustomerTypeList.value = 0;
            ZFTools.AlertTips("创建成功", 1f);
            //调用选择客户一次查询数据
            UIBaseManger.GetWindow<SelectCutomerPanel>().Open(string.Empty);
            Close();
        }
        else
        {
            ZFTools.AlertTips(data.ErrorMessage, 1f);
        }
        // Re-enabling runs on both outcomes, so a failed create can be retried.
        ConfirmBtn.interactable = true;
    }

    public override void Close()
    {
        // Close also clears the form, so cancelling discards whatever was typed.
        base.Close();
        NameInput.text = null;
        PhoneInput.text = null;
        CustomerTypeList.value = 0;
    }

}
