/*
 * When the panel opens, it collects the GUIDs of the open design's Type 3 pictures that have an
 * image URL and writes a tour link from them. If there are none, a message is shown instead of a
 * link.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the krpano navigation link of the open design (its panoramas as the tour's scenes) and
/// shows it.
/// </summary>
public class GenerateKrPanoNavUrlPanel : UIBase
{
    public Text urlText;
    public Button closeBtn;

    public override void Init()
    {
        closeBtn.onClick.AddListener(Close);
    }

    public override void Open(string str)
    {
        base.Open(str);
        HouseLayoutSolutionDto design = ShareMethods.currentProgramData;
        List<string> scenes = new List<string>();
        foreach (SolutionTextureDto picture in design.solutionTextures)
        {
            if (picture.Type == 3 && !string.IsNullOrEmpty(picture.ImageUrl))
            {
                scenes.Add(picture.gUID);
            }
        }
        if (scenes.Count == 0)
        {
            urlText.text = "当前方案暂无全景图，请先渲染全景图";
            return;
        }
        // The trailing slash is trimmed so the path joins with a single slash, and the scene GUIDs
        // are joined with commas, e.g. a and b give scenes=a,b.
        urlText.text = string.Format("{0}/krpano/tour.html?solution={1}&scenes={2}",
            PCController.Settings.ServerUrl.TrimEnd('/'), design.gUID, string.Join(",", scenes));
    }
}
