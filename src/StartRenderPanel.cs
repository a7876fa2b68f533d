using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Last step of a cloud render in normal mode: shows the chosen type, starts the render through
/// CUserInterface, and polls the server for the render's progress until it is done.
/// </summary>
public class StartRenderPanel : UIBase
{
    public Button startBtn;
    public Button closeBtn;
    public Text typeText;
    /// <summary>Export image type of the render, read by the request builder in CHouse3D.</summary>
    public int imageType;
    /// <summary>GUID of the render's entry in the design's pictures.</summary>
    public string tempGUID;

    public override void Init()
    {
        startBtn.onClick.AddListener(() =>
        {
            Close();
            UIBaseManger.Instance.Open();
            CUserInterface.userInterface.fnStartCloudRender();
        });
        closeBtn.onClick.AddListener(() =>
        {
            // Leaves the render (or panorama) setting that RenderImageTypePanel turned on.
            if (imageType == 3)
            {
                CSencesController.Instance.fnSetCurCloudPanorama("0");
            }
            else
            {
                CUserInterface.userInterface.fnSetCloudRenderStatus("0");
            }
            Close();
            UIBaseManger.Instance.Open();
        });
    }

    public void SetImageType(int type)
    {
        imageType = type;
    }

    public override void Open(string str)
    {
        base.Open(str);
        typeText.text = imageType == 3 ? "全景图渲染" : "效果图渲染";
    }

    /// <summary>
    /// Polls the render's status (on the Canvas, as this panel is hidden) until it is finished.
    /// </summary>
    public void starGetRenderingStatus(int renderTaskID, int progress)
    {
        RoomStyleAndType.Instance.IsRender = true;
        UIBaseManger.Instance.StartCoroutine(GetRenderingStatus(renderTaskID, tempGUID, progress));
    }

    private IEnumerator GetRenderingStatus(int renderTaskID, string guid, int progress)
    {
        bool finished = false;
        string message = "渲染完成";
        while (!finished)
        {
            bool answered = false;
            PCController.pcController.personGetRenderingStatus(renderTaskID, (state, data) =>
            {
                answered = true;
                if (!data.IsOperationSuccess)
                {
                    // The render is given up; the alert says why.
                    finished = true;
                    message = data.ErrorMessage;
                    return;
                }
                progress = data.Result.Progress;
                finished = data.Result.IsFinished;
                SolutionTextureDto picture = ShareMethods.currentProgramData.solutionTextures.Find(p => p.gUID == guid);
                if (picture != null)
                {
                    picture.CloudRenderProgress = progress;
                    if (finished)
                    {
                        picture.ImageUrl = data.Result.ImageURL;
                        picture.SmallImageUrl = data.Result.SmallImageURL;
                    }
                }
            });
            while (!answered)
            {
                yield return null;
            }
            // About a second between two requests.
            for (int i = 0; !finished && i < 50; i++)
            {
                yield return null;
            }
        }
        RoomStyleAndType.Instance.IsRender = false;
        PCController.pcController.showAlertMessage(message, 3f);
    }
}
